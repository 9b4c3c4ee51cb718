/*
 * Runs level 13 through GameRun and checks the text it prints: the timer and restart, tilt
 * calibration, slide scoring, crashes into the car and the water, finishing, score lists and level
 * unlocking. Each test hands Play the GameRun.MENU and GameRun.LEVEL scripts and then its own
 * commands. Play returns one log in which each command shows as a "> command" line followed by
 * what it printed. After cuts out one command's lines, Has matches them by prefix and Pos reads a
 * position from them. Tests that reuse one GameRun, or write its PrefsFile first, depend on saved
 * prefs carrying over between runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
    // From level 13's start: a 360 slide leaves the board facing ahead, then push into the finish.
    const string SLIDE_TO_FINISH = "hold RightArrow 54\nhold UpArrow 240\nwait 3";
    /// <summary>
    /// The exact log line for the crash sound: it is matched as a whole line against After's array,
    /// or as a substring of the whole log.
    /// </summary>
    const string CRASH = "sound: 37215__Sample_Author__Ba_da_dum";

    // The lines printed by the nth (from 0) command, up to the next command.
    static string[] After(string pOutput, string pCommand, int pNth = 0)
    {
        // Only exact "> " + command lines count, and ElementAt throws if the command was seen
        // fewer than pNth+1 times; e.g. "> screen\nA\n\n> wait 1\nB" with "screen" gives ["A"],
        // because blank lines are dropped and "> wait 1" stops the take.
        string[] lines = pOutput.Split('\n');
        int start = Enumerable.Range(0, lines.Length).Where(i => lines[i] == "> " + pCommand).ElementAt(pNth) + 1;
        return lines.Skip(start).TakeWhile(l => !l.StartsWith("> ")).Where(l => l != "").ToArray();
    }

    /// <summary>
    /// TrimStart lets indented object-tree lines match, and a trailing space in pStart ("Player ")
    /// keeps longer names such as "DeadPlayer(Clone)" or "PlayerX" from matching.
    /// </summary>
    static bool Has(string[] pLines, string pStart) { return pLines.Any(l => l.TrimStart().StartsWith(pStart)); }

    static float[] Pos(string pLine)
    {
        // Three non-space tokens are read with the invariant culture, so "pos=(1.5, -3.2, 7.0)"
        // gives [1.5, -3.2, 7]; a line without this pattern leaves the groups empty and
        // float.Parse throws.
        Match m = Regex.Match(pLine, @"pos=\((\S+), (\S+), (\S+)\)");
        return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void TheTimerRunsOutToATimeOutAndTheLevelRestartsByKeyAndButton()
    {
        // Screens are taken at the start, after 30 s and after 60 s; then R restarts, and Restart
        // and Main Menu are clicked.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "screen", "wait 30", "screen", "wait 30", "screen",
            "key R", "frames 2", "screen", "click Restart", "wait 1", "click Main Menu", "wait 1");
        // A fresh level shows 00:59 in green.
        Assert.Contains("Label \"00:59\" (355, 5, 90, 35) text=RGBA(0, 1, 0, 1)", After(output, "screen", 0));
        Assert.True(Has(After(output, "screen", 0), "Label \"DROP IN!\""));
        // After 30 s the timer reads 00:29 in yellow.
        Assert.Contains("Label \"00:29\" (355, 5, 90, 35) text=RGBA(1, 0.9, 0, 1)", After(output, "screen", 1));
        string[] timeOut = After(output, "screen", 2);
        // When time is up, the timer reads -00:00 in red and Time Out is shown.
        Assert.Contains("Label \"-00:00\" (355, 5, 90, 35) text=RGBA(1, 0, 0, 1)", timeOut);
        Assert.True(Has(timeOut, "Label \"Time Out\""));
        // The R key reloads level 13 and prints nothing else.
        Assert.Equal(new[] { "level: 13" }, After(output, "key R"));
        Assert.True(Has(After(output, "screen", 3), "Label \"00:59\""));
        Assert.False(Has(After(output, "screen", 3), "Label \"Time Out\""));
        // GameRun.LEVEL holds one "wait 1" of its own, so index 1 is the wait after Restart and
        // index 2 the wait after Main Menu.
        Assert.Contains("level: 13", After(output, "wait 1", 1));
        // The main menu is reported as level 0.
        Assert.Equal("level: 0", After(output, "wait 1", 2).Last());
    }

    [Fact]
    public void TiltControlsStartALevelPausedUntilContinueCalibratesTheTilt()
    {
        GameRun run = new GameRun();
        // Written in the key=i:value form that PlayerPrefs reads; 0 selects tilt instead of
        // buttons before the first run starts.
        File.WriteAllText(run.PrefsFile, "is_button_controls=i:0\n");
        // The first tilt is the one held when Continue is clicked; the second one leans to the
        // side and steers.
        string output = run.Play(GameRun.MENU, GameRun.LEVEL, "wait 3", "screen", "inspect Player",
            "tilt 0.4 -0.3 -0.85", "click Continue", "wait 2", "screen", "inspect Player",
            "tilt 0.9 -0.3 -0.3", "frames 30", "inspect Player");
        string[] paused = After(output, "screen", 0);
        Assert.True(Has(paused, "Label \"CONTINUE WHEN READY\""));
        Assert.True(Has(paused, "Label \"00:59\""));
        // While the level waits for Continue, the player has no gravity and the timer holds at
        // 00:59.
        Assert.Contains("  useGravity = False", After(output, "inspect Player", 0));
        string[] going = After(output, "screen", 1);
        Assert.False(Has(going, "Label \"CONTINUE WHEN READY\""));
        Assert.False(Has(going, "Label \"00:59\""));
        Assert.Contains("  useGravity = True", After(output, "inspect Player", 1));
        // The tilt held at Continue is level: it steers nothing; a tilt to the side steers.
        Assert.Contains("  BordDirection = (0.0, 0.0, 1.0)", After(output, "inspect Player", 1));
        Assert.DoesNotContain("  BordDirection = (0.0, 0.0, 1.0)", After(output, "inspect Player", 2));
    }

    [Fact]
    public void ATurnHeldAboutASecondScoresASlideCountedUpOnTheHud()
    {
        // Holding RightArrow for 30 frames turns far enough to score a slide; one frame later the
        // score is still counting up.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold RightArrow 30", "frames 1", "screen", "wait 1", "screen");
        string[] counting = After(output, "screen", 0);
        Assert.True(Has(counting, "Label \"180 Slide\""));
        int shown = int.Parse(Regex.Match(string.Join("\n", counting), "SCORE: (\\d+)").Groups[1].Value);
        // Only part of the 500 points is shown at first; the HUD reaches the full score within a
        // second.
        Assert.InRange(shown, 1, 499);
        // 200 degrees turned, 2.5 points a degree.
        Assert.True(Has(After(output, "screen", 1), "Label \"SCORE: 500\""));
        // The Score sound plays more than once as the shown score counts up.
        Assert.True(GameRun.Count(output, "sound: Score") >= 2);
    }

    [Fact]
    public void RidingIntoTheCarMakesARagdollWithTheCrashSoundInSlowMotion()
    {
        // Turn left, push to the car's lane at x=-6, stop and wait for the car to come round.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold LeftArrow 14", "hold UpArrow 31", "hold DownArrow 30",
            "wait 9.5", "screen", "objects", "wait 2", "screen");
        // The crash sound is printed within the 9.5 s wait, before the first screen dump.
        Assert.Contains(CRASH, After(output, "wait 9.5"));
        string[] objects = After(output, "objects");
        // The player object is replaced by a DeadPlayer(Clone) ragdoll.
        Assert.True(Has(objects, "DeadPlayer(Clone) "));
        Assert.False(Has(objects, "Player "));
        // The slow-motion screen mask is drawn right after the crash and is gone two seconds
        // later.
        Assert.True(Has(After(output, "screen", 0), "DrawTexture ScreenMaskSlomotion"));
        Assert.False(Has(After(output, "screen", 1), "DrawTexture ScreenMaskSlomotion"));
    }

    [Fact]
    public void RidingIntoTheWaterSplashesAndTheRagdollFloatsUnderTheSnow()
    {
        // Turning right and pushing forward for 40 frames reaches the water.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold RightArrow 14", "hold UpArrow 40", "wait 3", "objects",
            "wait 10", "objects");
        Assert.Contains(CRASH, output);
        // The splash sound plays exactly once, and its effect object is present three seconds in.
        Assert.Equal(1, GameRun.Count(output, "sound: WaterSplash"));
        Assert.True(Has(After(output, "objects", 0), "WaterSplash(Clone) "));
        string[] objects = After(output, "objects", 1).Select(l => l.TrimStart()).ToArray();
        Assert.False(Has(objects, "Player "));
        int dead = Array.FindIndex(objects, l => l.StartsWith("DeadPlayer(Clone) "));
        // The hips are read from the line just after DeadPlayer(Clone), since children follow
        // their parent in the list, which the next assert confirms; Single throws unless exactly
        // one Snow line exists.
        float[] hips = Pos(objects[dead + 1]), snow = Pos(objects.Single(l => l.StartsWith("Snow ")));
        Assert.StartsWith("Male_Hips ", objects[dead + 1]);
        // Lifted, not sunk: the water's surface is at y=-3.
        Assert.InRange(hips[1], -5f, -2f);
        // Snow stays 100 units above the hips and within 13 units sideways; e.g. hips (2, -3, 5)
        // and snow (5, 97, 9) give dy 100 and a horizontal distance of sqrt(9 + 16) = 5.
        Assert.InRange(snow[1] - hips[1], 99.8f, 100.2f);
        Assert.InRange(Math.Sqrt(Math.Pow(snow[0] - hips[0], 2) + Math.Pow(snow[2] - hips[2], 2)), 0, 13);
    }

    [Fact]
    public void FinishingALevelOpensTheNextAndShowsTheLevelEndAndTheScoreList()
    {
        GameRun run = new GameRun();
        // SLIDE_TO_FINISH is one argument holding several newline-separated commands, and each of
        // them is logged as its own command.
        string output = run.Play(GameRun.MENU, GameRun.LEVEL, SLIDE_TO_FINISH, "screen", "click OK", "frames 2", "screen",
            "click Continue", "frames 3", "screen", "click Back", "frames 3", "screen", "click Main Menu", "wait 1");
        Assert.Contains("sound: LevelFinished", output);
        // The unlock dialog comes first, and the level-end screen appears only after OK is
        // clicked.
        Assert.True(Has(After(output, "screen", 0), "Label \"New Level Unlocked!\""));
        string[] end = After(output, "screen", 1);
        Assert.False(Has(end, "Label \"New Level Unlocked!\""));
        Assert.True(Has(end, "Label \"LEVEL FINISHED\""));
        Assert.True(Has(end, "Label \"TIME BONUS: "));
        Assert.True(Has(end, "Label \"BEST TRICK: 360 Slide (899)\""));
        // The level-end score is taken so that the high-score list can be checked to show the same
        // number.
        string score = Regex.Match(string.Join("\n", end), "Label \"SCORE: (\\d+)\"").Groups[1].Value;
        string[] list = After(output, "screen", 2);
        Assert.True(Has(list, "Label \"HIGH SCORES\""));
        Assert.True(Has(list, "Label \"1. " + score + "  <- NEW\""));
        // An unused slot in the list is shown as "-".
        Assert.True(Has(list, "Label \"2. -\""));
        Assert.False(Has(After(output, "screen", 3), "Label \"HIGH SCORES\""));
        Assert.Equal("level: 0", After(output, "wait 1", 1).Last());
        // No ad is shown while fewer than all sixteen levels are open.
        Assert.DoesNotContain("interstitial ad shown", output);
        Assert.Equal("1", run.Pref("IsLevelDone13"));
        // A first start opens three levels, so finishing level 13 for the first time raises the
        // count to 4.
        Assert.Equal("4", run.Pref("UnlockedLevelCount"));
    }

    [Fact]
    public void ASlideUnderWayAtTheFinishIsScored()
    {
        // A 40-frame right turn with LeftControl held is still under way when the board reaches
        // the finish, and it still counts as the best trick.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold UpArrow 214", "hold RightArrow+LeftControl 40", "wait 3", "screen");
        Assert.True(Has(After(output, "screen"), "Label \"BEST TRICK: 180 Slide ("));
    }

    [Fact]
    public void ScoresAreListedBestFirstKeptAcrossRunsAndPerLevel()
    {
        GameRun run = new GameRun();
        // A straight ride does no trick, so the level end shows no best trick and 0 is listed as
        // the new score.
        string first = run.Play(GameRun.MENU, GameRun.LEVEL, "hold UpArrow 240", "wait 3", "screen", "click Continue", "frames 3", "screen");
        Assert.False(Has(After(first, "screen", 0), "Label \"BEST TRICK"));
        Assert.True(Has(After(first, "screen", 1), "Label \"1. 0  <- NEW\""));

        // The same GameRun keeps the first run's prefs, so level 13 is already done and its finish
        // opens no new level; preview_8 then loads another level, which is finished as well.
        string second = run.Play(GameRun.MENU, GameRun.LEVEL, SLIDE_TO_FINISH, "screen", "click Continue", "frames 3", "screen",
            "click Back", "frames 2", "click Main Menu", "wait 1", "click preview_8", "wait 1", "hold UpArrow 240", "wait 3",
            "click Continue", "frames 3", "screen");
        Assert.False(Has(After(second, "screen", 0), "Label \"New Level Unlocked!\""));
        string[] list = After(second, "screen", 1);
        // The new nonzero score goes above the older 0, and only the new entry is marked.
        Assert.Matches("Label \"1\\. [1-9]\\d*  <- NEW\"", string.Join("\n", list));
        Assert.True(Has(list, "Label \"2. 0\""));
        Assert.Contains("level: 2", second);
        string[] other = After(second, "screen", 2);
        // The other level has its own list, holding only its own score.
        Assert.True(Has(other, "Label \"1. 0  <- NEW\""));
        Assert.True(Has(other, "Label \"2. -\""));
        Assert.Equal("1", run.Pref("IsLevelDone13"));
        // Only the first finish of a level opens a new one, so after finishing level 13 again and
        // level 2 for the first time the count goes from 4 to 5.
        Assert.Equal("5", run.Pref("UnlockedLevelCount"));
    }

    [Fact]
    public void WithAllSixteenOpenAFinishOpensNoMoreAndMainMenuShowsTheAd()
    {
        GameRun run = new GameRun();
        // All sixteen levels are open before the run, so finishing a level opens nothing new.
        File.WriteAllText(run.PrefsFile, "UnlockedLevelCount=i:16\n");
        string output = run.Play(GameRun.MENU, GameRun.LEVEL, "click Main Menu", "wait 1", GameRun.LEVEL, "hold UpArrow 240", "wait 3",
            "screen", "click Continue", "frames 3", "click Back", "frames 3", "click Main Menu", "wait 1");
        Assert.True(Has(After(output, "screen"), "Label \"LEVEL FINISHED\""));
        Assert.False(Has(After(output, "screen"), "Label \"New Level Unlocked!\""));
        // Only one of the two returns to the Main Menu shows the interstitial ad.
        Assert.Equal(1, GameRun.Count(output, "log: AdsManager: interstitial ad shown"));
        // Each GameRun.LEVEL brings one "wait 1", so indexes 0 to 3 are LEVEL, the explicit wait,
        // LEVEL again and the last explicit wait.
        Assert.Equal("level: 0", After(output, "wait 1", 3).Last());
        Assert.Equal("16", run.Pref("UnlockedLevelCount"));
        Assert.Equal("1", run.Pref("IsLevelDone13"));
    }
}
