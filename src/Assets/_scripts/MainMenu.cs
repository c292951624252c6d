/*
 * Hides the banner ad and loads the scene with build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour
{
    public void Play() {
        Advertisement.Banner.Hide();
        SceneManager.LoadScene(1);
    }
}
