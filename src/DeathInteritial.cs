/*
 * Keeps one interstitial ad object alive across scenes and shows an ad when the player dies, at
 * most once every 120 seconds. On each level load it removes the scene's copy of the object,
 * recreates and loads the ad, and subscribes to the player's death. Closing an ad replaces it with
 * a fresh, unloaded one.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class DeathInteritial : MonoBehaviour
{
    const float timeMinDifference = 120f;

    private InterstitialAd interstitial;

    private void OnLevelWasLoaded()
    {
        GameObject activeADSObject = GameObject.Find("Interisital");
        // Start renames the kept object with an "_Active" suffix, so Find matches only the fresh
        // copy from the new scene, which is destroyed.
        if (activeADSObject != null && activeADSObject != gameObject)
            Destroy(activeADSObject);

        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd("YOUR_AD_UNIT_ID");

        interstitial.AdClosing += DestroyInterstitial;

        interstitial.LoadAd(new AdRequest.Builder().Build());
        if (PlayerController.playerController != null)
        {
            PlayerController.OnPlayerDeath PlayerdeathCallback = delegate
            {
                ShowInterstitial(this, EventArgs.Empty);
            };

            PlayerController.playerController.onPlayerDeath += PlayerdeathCallback;
        }
    }

    void Start()
    {
        gameObject.name = name + "_Active";
        DontDestroyOnLoad(gameObject);
    }

    float showInterstitialLastTime = 0f;
    private void ShowInterstitial(object sender, EventArgs args)
    {
        Debug.Log("Time for ads :" + (Time.time - timeMinDifference));
        
        // If no ad is ready, a load is requested and AdLoaded calls this method again. Removing
        // the handler before adding it keeps a single subscription.
        if (!interstitial.IsLoaded())
        {
            interstitial.LoadAd(new AdRequest.Builder().Build());
            interstitial.AdLoaded -= ShowInterstitial;
            interstitial.AdLoaded += ShowInterstitial;
        }
		else if (showInterstitialLastTime <= Time.time - timeMinDifference)
        {
            // Reached only when the last show was at least 120 seconds ago. With a show at 100, a
            // death at 200 fails 100 <= 80, but one at 220 passes. The first ad needs Time.time of
            // at least 120.
            interstitial.AdLoaded -= ShowInterstitial;
            interstitial.Show();
            showInterstitialLastTime = Time.time;
            Debug.Log("ads show!");
        }
    }

    private void DestroyInterstitial(object Sender, EventArgs e)
    {
        interstitial.Destroy();
        // A destroyed ad can't load again: the next death loads a new one.
        interstitial = new InterstitialAd("YOUR_AD_UNIT_ID");
        // Re-adding the close handler lets the next closed ad be replaced the same way.
        interstitial.AdClosing += DestroyInterstitial;
    }

}
