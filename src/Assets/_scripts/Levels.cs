/*
 * Level select screen. It shows the saved score for key "0" and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Levels : MonoBehaviour
{
    [SerializeField]
    private Text Score0;

    void Start()
    {
        // Creates the key as an empty string, so the label is blank until a score is saved.
        if (!PlayerPrefs.HasKey("0")) {
            PlayerPrefs.SetString("0", "");
        }
        Score0.text = PlayerPrefs.GetString("0", "");
    }

    public void Return() {
        SceneManager.LoadScene(0);
    }
    
    public void SelectLevel(int id) {
        SceneManager.LoadScene(id);
    }
}
