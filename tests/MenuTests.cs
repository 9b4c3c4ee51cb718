/*
 * Drives the main menu through GameRun and checks its screen dumps, prefs and store links. The
 * tests cover first-start defaults, picking and loading levels, settings for quality, resolution,
 * volume, tilt and joystick, credits, the exit dialog and the rating prompt. Between cuts the log
 * between two markers, while GameRun.LastScreen and GameRun.Count read the last screen dump and
 * count matching lines. Several tests reuse one GameRun or seed its PrefsFile, so what one run
 * saves is what the next starts with. Coordinate clicks land inside rectangles the dumps print, as
 * the worked numbers below show.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    // From the menu: ride level 13 into the finish, close its dialogs and go back to the Main Menu.
    const string FINISH_TO_MENU = GameRun.LEVEL + "\nhold UpArrow 300\nclick OK\nclick Continue\nclick Back\nclick Main Menu\nwait 1";

    static string Between(string pOutput, string pFrom, string pTo)
    {
        // Ordinal search avoids culture rules; e.g. Between("a>X<b", ">", "<") gives "X", and if
        // pTo is absent after pFrom the negative length makes Substring throw.
        int start = pOutput.IndexOf(pFrom, StringComparison.Ordinal) + pFrom.Length;
        return pOutput.Substring(start, pOutput.IndexOf(pTo, start, StringComparison.Ordinal) - start);
    }

    [Fact]
    public void FirstStartSetsMediumQualityAndOpensTheFirstThreeLevels()
    {
        string output = new GameRun().Play(GameRun.MENU, "screen", "click Setting", "screen");
        Assert.Equal(2, GameRun.Count(output, "level: 0"));
        // On a first start Medium quality is selected.
        Assert.Contains("Label \"Medium\" (75.2, 203.2, 100, 26) style=ToggleLabelSelected", GameRun.LastScreen(output));

        string[] main = Between(output, "> screen\n", "> click Setting").Split('\n');
        // Border textures are also named preview_..., so they are left out, leaving one line per
        // level.
        string[] previews = main.Where(l => l.StartsWith("DrawTexture preview_") && !l.StartsWith("DrawTexture preview_border")).ToArray();
        Assert.Equal(16, previews.Length);
        Assert.All(previews.Take(3), l => Assert.DoesNotContain("disabled", l));
        Assert.All(previews.Skip(3), l => Assert.Contains("disabled", l));
        // A lock is drawn over each of the 13 closed levels.
        Assert.Equal(13, main.Count(l => l.StartsWith("DrawTexture Lock") && l.Contains("disabled")));
        // Invisible enabled buttons sit only over the three open levels and take the clicks.
        Assert.Equal(3, main.Count(l => l.StartsWith("Button \"\"") && l.Contains("color=RGBA(0, 0, 0, 0)") && !l.Contains("disabled")));
    }

    [Fact]
    public void PickingAnOpenLevelShowsLoadingThenLoadsIt()
    {
        string output = new GameRun().Play(GameRun.MENU, "click preview_L2R_LandingAssistance", "wait 1",
            "click preview_EasygoingAvenue", "screen", "wait 1");
        // Clicking a closed level neither loads it nor shows LOADING.
        Assert.DoesNotContain("level: 12", output);
        Assert.DoesNotContain("LOADING", Between(output, "> click preview_L2R", "> click preview_Easy"));
        // Clicking an open level first shows a full-screen 800x480 LOADING label; level 13 loads
        // only during the following wait.
        Assert.Contains("Label \"...LOADING...\" (0, 0, 800, 480)", Between(output, "> screen\n", "> wait 1\n"));
        Assert.DoesNotContain("level: 13", Between(output, "> click preview_Easy", "> wait 1\n"));
        Assert.Contains("level: 13", output.Substring(output.LastIndexOf("> wait 1")));
    }

    [Fact]
    public void SettingsQualityResolutionAndVolume()
    {
        GameRun run = new GameRun();
        // The slider spans x 20 to 700, so a click at 156 sets (156 - 20) / 680 = 0.2; 40 290
        // selects Low.
        string output = run.Play(GameRun.MENU, "click Setting", "click 156 360", "click 40 290", "frames 10", "screen", "inspect Main Camera");
        string[] screen = GameRun.LastScreen(output);
        // The volume is applied to the camera's AudioListener and not only shown on the slider.
        Assert.Contains("AudioListener:\n  volume = 0.2\n", output);
        Assert.Equal(3, GameRun.Count(output, "level: 0"));
        Assert.Contains("Label \"Low\" (75.2, 268.4, 100, 26) style=ToggleLabelSelected", screen);
        Assert.Contains("Label \"Medium\" (75.2, 203.2, 100, 26) style=ToggleLabelNormal", screen);
        Assert.Contains("HorizontalSlider \"\" (20, 333.6, 680, 55.2) value=0.20", screen);

        output = run.Play(GameRun.MENU, "click Setting", "click 420 230", "screen");
        screen = GameRun.LastScreen(output);
        Assert.Equal(1, GameRun.Count(output, "level: 0"));
        // Low quality from the first run is still selected, now drawn at the smaller layout's
        // coordinates.
        Assert.Contains("Label \"Low\" (62.4, 231.8, 100, 26) style=ToggleLabelSelected", screen);
        // The first dumped element is a Box the size of the new 667x400 resolution.
        Assert.Equal("Box \"\" (0, 0, 667, 400)", screen[0]);
        Assert.Contains("Label \"667x400\" (377.9, 177.4, 100, 26) style=ToggleLabelSelected", screen);
        Assert.Contains("Label \"800x480\" (377.9, 123, 100, 26) style=ToggleLabelNormal", screen);
        Assert.Equal("2", run.Pref("Res"));

        output = run.Play(GameRun.MENU, "screen");
        // A fresh run starts at the saved resolution.
        Assert.Equal("Box \"\" (0, 0, 667, 400)", GameRun.LastScreen(output)[0]);
    }

    [Fact]
    public void TiltChoiceAndSensitivityAreKeptAndTouchSwitchesBack()
    {
        GameRun run = new GameRun();
        // The sensitivity slider runs from x 592.7 over 177.3, so a click at 734.5 gives 141.8 /
        // 177.3 ≈ 0.80.
        run.Play(GameRun.MENU, "click 600 200", "click 734.5 225");
        Assert.Equal("0", run.Pref("is_button_controls"));
        // Only two decimals are compared, which absorbs the rounding of the clicked position.
        Assert.Equal(0.8f, float.Parse(run.Pref("AccSensivity"), System.Globalization.CultureInfo.InvariantCulture), 2);

        string output = run.Play(GameRun.MENU, "screen", "click 400 110", "screen");
        string[] tilt = Between(output, "> screen\n", "> click 400 110").Split('\n');
        Assert.Contains("Label \"Tilt Controls\" (592.7, 107, 177.3, 18) style=TutorialHeader", tilt);
        Assert.Contains("HorizontalSlider \"\" (592.7, 182.8, 177.3, 55.2) value=0.80", tilt);
        string[] touch = GameRun.LastScreen(output);
        Assert.Contains("Label \"Touch Controls\" (175, 107, 177.3, 18) style=TutorialHeader", touch);
        // The sensitivity slider appears only with tilt controls.
        Assert.DoesNotContain(touch, l => l.StartsWith("Label \"Sensivity\""));
        Assert.Equal("1", run.Pref("is_button_controls"));
    }

    [Fact]
    public void JoystickSizeAndSideAreKeptAndShownForTwoSeconds()
    {
        GameRun run = new GameRun();
        // The ArrowPad preview is dumped before the size click, after it, at 1.8 s, at 2.1 s and
        // after the side click.
        string output = run.Play(GameRun.MENU, "screen", "click 219.3 235", "screen", "wait 1.8", "screen",
            "wait 0.3", "screen", "click 328 188", "screen");
        // Splitting on "> screen\n" and skipping the text before the first dump, each dump is cut
        // at the next "\n> " command line.
        string[][] screens = output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0].Split('\n')).ToArray();
        Assert.DoesNotContain(screens[0], l => l.StartsWith("DrawTexture ArrowPad"));
        // The left-side pad sits 58 px from the left; the right-side pad's x of 614 is 800 - 58 -
        // 128.
        Assert.Contains("DrawTexture ArrowPad (58, 294, 128, 128)", screens[1]);
        Assert.Contains("DrawTexture ArrowPad (58, 294, 128, 128)", screens[2]);
        // The pad is shown for two seconds after a change: it is still there at 1.8 s and gone by
        // 2.1 s.
        Assert.DoesNotContain(screens[3], l => l.StartsWith("DrawTexture ArrowPad"));
        Assert.Contains("DrawTexture ArrowPad (614, 294, 128, 128)", screens[4]);
        Assert.Equal(0.25f, float.Parse(run.Pref("JoySize"), System.Globalization.CultureInfo.InvariantCulture), 2);
        Assert.Equal("0", run.Pref("JoyPos"));
    }

    [Fact]
    public void CreditsAndBackAndMoreGamesOpensTheStore()
    {
        string output = new GameRun().Play(GameRun.MENU, "click Credits", "screen", "click Back to menu", "click More Games");
        Assert.Contains("Label \"Freebord The Game, developed by: Paul Fenner\"", Between(output, "> screen\n", "> click Back"));
        Assert.DoesNotContain("no control", output);
        // Only the part of the log after "More Games" is searched, so the store search is opened
        // by that click.
        Assert.Contains("open: market://search?q=pub:Jon Sample", output.Substring(output.IndexOf("> click More Games")));
    }

    [Fact]
    public void ExitDialogInTheMenuClosesOnBackAndQuitsTenFramesAfterExit()
    {
        string output = new GameRun().Play(GameRun.MENU, "key Escape", "frames 1", "screen", "click Back To Game", "screen",
            "key Escape", "frames 1", "click Exit", "frames 7", "frames 1");
        string dialog = Between(output, "> screen\n", "> click Back");
        Assert.Contains("Label \"EXIT GAME?\"", dialog);
        // No Rate button is shown while no level has been finished.
        Assert.DoesNotContain("Rate", dialog);
        Assert.DoesNotContain("EXIT GAME?", Between(output, "> click Back", "> key Escape"));
        // The log ends in "quit", so the quit happens in the last frame stepped, not in the seven
        // before it.
        Assert.EndsWith("> frames 7\n> frames 1\nquit\n", output);
    }

    [Fact]
    public void ExitDialogAfterAFinishedLevelOffersRatingOrTheFollowUpGame()
    {
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "key Escape", "frames 1", "screen", "click Back To Game",
            "hold UpArrow 300", "key Escape", "frames 1", "screen", "click 200 300");
        string before = Between(output, "> screen\n", "> click Back");
        Assert.Contains("Label \"EXIT GAME?\"", before);
        Assert.DoesNotContain("Rate", before);
        Assert.DoesNotContain("Mad", before);

        string[] after = GameRun.LastScreen(output);
        // After a finish the dialog offers either Rate or the follow-up game; 200 300 lies inside
        // the Rate rectangle (x 160 to 320, y 268.8 to 355.2), and each branch opens its own store
        // page.
        if (after.Contains("Button \"Rate\" (160, 268.8, 160, 86.4)"))
            Assert.EndsWith("> click 200 300\nopen: market://details?id=com.LorroNix.FreebordTheGame\n", output);
        else
        {
            Assert.Contains(after, l => l.StartsWith("Label \"Want to try Mad Alrotiaing"));
            Assert.EndsWith("> click 200 300\nopen: market://details?id=com.LorroNix.MadFreebordingFree\n", output);
        }
    }

    [Fact]
    public void RatingPromptRateOpensTheStoreOnlyWithMoreThanFiveOpenAndNotAgain()
    {
        GameRun run = new GameRun();
        // From 4, finishing makes 5 open levels, which is not more than five, so no prompt is
        // shown.
        File.WriteAllText(run.PrefsFile, "UnlockedLevelCount=i:4\n");
        Assert.DoesNotContain("Rate This Game", run.Play(GameRun.MENU, FINISH_TO_MENU, "screen"));
        Assert.Equal("5", run.Pref("UnlockedLevelCount"));

        // From 6, the finish makes 7 open levels, so the prompt appears back in the menu.
        File.WriteAllText(run.PrefsFile, "UnlockedLevelCount=i:6\n");
        string output = run.Play(GameRun.MENU, FINISH_TO_MENU, "screen", "click Rate");
        Assert.Contains("Label \"Rate This Game\" (160, 96, 480, 86.4) style=TutorialHeader", GameRun.LastScreen(output));
        Assert.EndsWith("> click Rate\nopen: market://details?id=com.LorroNix.FreebordTheGame\n", output);
        // DontRate is saved as 1 once Rate is clicked, so the prompt is not shown after the next
        // finish.
        Assert.Equal("1", run.Pref("DontRate"));

        Assert.DoesNotContain("Rate This Game", run.Play(GameRun.MENU, FINISH_TO_MENU, "screen"));
    }

    [Fact]
    public void RatingPromptRemindMeLaterClosesAndAsksNextGameNoThanksIsKept()
    {
        GameRun run = new GameRun();
        File.WriteAllText(run.PrefsFile, "UnlockedLevelCount=i:6\n");
        string output = run.Play(GameRun.MENU, FINISH_TO_MENU, "screen", "click Remind me later", "screen");
        Assert.Contains("Button \"Remind me later\" (320, 268.8, 160, 86.4)", Between(output, "> screen\n", "> click Remind"));
        Assert.DoesNotContain("Rate This Game", string.Join("\n", GameRun.LastScreen(output)));
        // Remind me later saves nothing, and a missing pref is read as null, so the next finish
        // asks again.
        Assert.Null(run.Pref("DontRate"));

        output = run.Play(GameRun.MENU, FINISH_TO_MENU, "screen", "click No, thanks", "screen");
        Assert.Contains("Label \"Rate This Game\"", Between(output, "> screen\n", "> click No"));
        Assert.DoesNotContain("Rate This Game", string.Join("\n", GameRun.LastScreen(output)));
        // No, thanks opens no store page but still saves DontRate.
        Assert.DoesNotContain("open:", output);
        Assert.Equal("1", run.Pref("DontRate"));
    }
}
