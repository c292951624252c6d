/*
 * Shows a banner ad at the bottom centre: it initialises the Advertisement service with the game
 * id, then checks every half second until the placement is ready and shows it.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class AdDisplay : MonoBehaviour
{
    public string gameId = "YOUR_GAME_ID";
    public string placementId = "banner";
    bool testMode = false;

    void Start() {
        Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
        Advertisement.Initialize(gameId, testMode);
        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        while (!Advertisement.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Banner.Show(placementId);
    }
}
