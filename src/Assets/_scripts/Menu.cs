/*
 * Pause menu actions for a level. It toggles the menu canvas and loads scenes. When a scored level
 * is left, it keeps the lowest attempt count under the Level key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject CanvasMenu;

    [SerializeField]
    private GameObject CanvasLevels;

    [SerializeField]
    private Ball Ball;

    [SerializeField]
    private string Level;

    private void UpdateScore() {
        // Moveable is false only after a basket, so an unfinished level saves nothing.
        if (Ball.Moveable) {
            return;
        }
        // An empty string means there is no record yet, so the first count is stored. A lower
        // count then replaces it: stored 7 and attempts 5 gives 5.
        if (PlayerPrefs.GetString(Level) == "") {
            PlayerPrefs.SetString(Level, Ball.Attempts.ToString());
        }
        if (Ball.Attempts < int.Parse(PlayerPrefs.GetString(Level))) {
            PlayerPrefs.SetString(Level, Ball.Attempts.ToString());
        }
        PlayerPrefs.Save();
    }

    public void ToggleMenu() {
        CanvasMenu.SetActive(!CanvasMenu.activeSelf);
    }

    public void Resume() {
        ToggleMenu();
    }

    public void Restart() {
        // LoadScene takes effect on a later frame, so UpdateScore still reads this scene's Ball.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        UpdateScore();
    }

    public void OpenLevels() {
        SceneManager.LoadScene(1);
        UpdateScore();
    }

    public void Exit() {
        SceneManager.LoadScene(0);
        UpdateScore();
    }
}
