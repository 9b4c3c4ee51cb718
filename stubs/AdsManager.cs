// Stand-in for the ad service (an outside SDK the game calls): it shows no ads, it only logs that one was asked for.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public bool WasInterstitialAdShown;

    void Awake()
    {
        // Kept across level loads; a second one, from the menu loaded again, removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("AdsManager: interstitial ad shown");
        WasInterstitialAdShown = true;
    }
}
