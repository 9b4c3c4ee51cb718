/*
 * Opens Android market pages: one to rate this game, one listing the publisher's games and one for
 * another game. Rating also stores DontRate as 1.
 */
using UnityEngine;

public static class UtilityPlatform
{
    public static void RateBtn()
    {
        // The flag is saved before control leaves for the store.
        PlayerPrefs.SetInt("DontRate", 1);
        Application.OpenURL("market://details?id=com.LorroNix.FreebordTheGame");
    }

    public static void MoreGamesBtn()
    {
        Application.OpenURL("market://search?q=pub:Jon Sample");
    }

    public static void GetMadFreebordingBtn()
    {
        Application.OpenURL("market://details?id=com.LorroNix.MadFreebordingFree");
    }
}
