/*
 * Plays scripted sessions through GameRun, from the menu into a level, and checks the game's text
 * output. That output includes screen dumps of drawn labels, buttons and textures, object lists,
 * inspected member values, gizmos and log lines. The helpers at the top build input scripts and
 * cut the output into pieces. Screens and Values return results in the order the commands ran, so
 * the assertions index them by command position. Screen rectangles are measured on the 800x480
 * screen that the run reports.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SystemTests
{
    /// <summary>
    /// A menu click that switches steering to tilt, as the layout test shows by the missing arrow
    /// pad.
    /// </summary>
    const string TILT = "click 633 190";
    const string PLAYER = "inspect Player";

    // A debug code: each digit is that many taps in its corner (top-left, top-right, bottom-right, bottom-left).
    static string Code(string pDigits)
    {
        // The corner points of the 800x480 screen, in the order the digits use; at most four
        // digits fit.
        string[] corners = { "10 10", "790 10", "790 470", "10 470" };
        // Each character minus '0' gives its tap count, so '0' adds no taps and "11" taps only the
        // first two corners, once each.
        return string.Join("\n", pDigits.SelectMany((d, i) => Enumerable.Repeat("touch " + corners[i], d - '0')));
    }

    static string[] Screens(string pOutput)
    {
        // Drops the text before the first screen dump and cuts each dump at the next command
        // prompt, so element i holds the output of the i-th screen command.
        return pOutput.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
    }

    // The values an `inspect` printed for a member, in order.
    static string[] Values(string pOutput, string pMember)
    {
        // Members are matched as lines indented by two spaces, so every inspect adds one value per
        // member, in command order.
        return Regex.Matches(pOutput, "\n  " + pMember + " = (.*)").Select(m => m.Groups[1].Value).ToArray();
    }

    static float Num(string pText, int pIndex = 0)
    {
        // Takes component pIndex of a printed vector such as "(0.8, 0.0, 0.6)", or a plain number
        // at index 0. Parsing uses the invariant culture so the dot reads as the decimal point in
        // any locale.
        return float.Parse(pText.Trim('(', ')').Split(", ")[pIndex], CultureInfo.InvariantCulture);
    }

    [Fact]
    public void DebugCornerCodeWithinTwentySecondsShowsTheOverlayAndRunsItsFiveCommands()
    {
        GameRun run = new GameRun();
        // Nineteen seconds in, the 1111 code still opens the overlay; the later codes run in a
        // different order from the one the listing shows.
        string output = run.Play(GameRun.MENU, "wait 19", Code("1111"), "screen",
            Code("1119"), Code("2118"), Code("3117"), Code("5115"), Code("4116"), GameRun.LEVEL, "objects", "screen");
        Assert.Contains("Label \"DEBUG:\\n", Screens(output)[0]);
        // The showCommands listing pairs each corner code with its command name.
        Assert.Contains("log: \n1*1*1*9*->code_showCommands\n2*1*1*8*->code_combineMeshes\n3*1*1*7*->code_printResolution\n"
            + "4*1*1*6*->code_useHalfResolution\n5*1*1*5*->code_unlockAllLevels\n", output);
        Assert.Contains("log: 1\n\n800x480\n", output);
        // unlockAllLevels raised the stored count to 16.
        Assert.Equal("16", run.Pref("UnlockedLevelCount"));
        // The overlay stays in the level, where the houses are no longer combined.
        Assert.Contains("Label \"DEBUG:\\n- 30 FPS\\n- 400x240\\n- MESH COMBINING DISABLED\\n", Screens(output)[1]);
        // House1 keeps its own MeshFilter and MeshRenderer here, unlike the combined level start
        // checked further down.
        Assert.Contains("  House1 tag=Untagged pos=(-14.0, 2.0, 20.0) [Transform, MeshFilter, MeshRenderer]", output);
        Assert.DoesNotContain("_CombMesh", output);
    }

    [Fact]
    public void DebugCornerCodeIsRefusedAfterTwentySeconds()
    {
        // At 20 seconds the same code neither draws the overlay nor creates a GUIDebug object.
        string output = new GameRun().Play(GameRun.MENU, "wait 20", Code("1111"), "frames 2", "screen", "objects");
        Assert.DoesNotContain("DEBUG:", output);
        Assert.DoesNotContain("GUIDebug", output);
    }

    [Fact]
    public void DebugCodesNeedTheCornerOrderAndATouchAtTheCentreResetsThem()
    {
        // The first four taps start at the top-right instead of the top-left, so no overlay
        // follows. The centre tap after "11" clears that progress, so "0019" on its own does not
        // complete 1119.
        string output = new GameRun().Play(GameRun.MENU, "touch 790 10", "touch 10 10", "touch 790 470", "touch 10 470", "frames 2", "screen",
            Code("1111"), "frames 2", "screen", Code("11"), "touch 400 240", Code("0019"), "frames 2");
        Assert.DoesNotContain("DEBUG:", Screens(output)[0]);
        Assert.Contains("DEBUG:", Screens(output)[1]);
        Assert.Contains("log: reset", output);
        Assert.DoesNotContain("code_showCommands", output);
    }

    [Fact]
    public void KongregateUserFromThePageIsKeptAcrossALevelLoad()
    {
        // The loaded message carries the id, name and token separated by bars.
        string output = new GameRun().Play(GameRun.MENU, "send KongregateAPI OnKongregateAPILoaded 7|bob|tok", GameRun.LEVEL,
            "inspect KongregateAPI", "send KongregateAPI OnKongregateUserSignedIn 8|ann|t2", "inspect KongregateAPI");
        Assert.Contains("level: 13", output);
        // Both inspects come after the level load. The first value shows the page user survived
        // the load, and the second shows that a sign-in replaces it.
        Assert.Equal(new[] { "bob", "ann" }, Values(output, "UserName"));
        Assert.Equal(new[] { "7", "8" }, Values(output, "UserId"));
        Assert.Equal(new[] { "tok", "t2" }, Values(output, "GameAuthToken"));
        Assert.Equal(new[] { "True", "True" }, Values(output, "IsKongregate"));
    }

    [Fact]
    public void TouchJoystickSteersFromItsPadKeepsAFingerPastItsEdgeAndRecentres()
    {
        // The pad is at (58, 254, 168, 168); 236 is past its right edge but within the finger's hold margin.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "touch 209 338 10", "screen", PLAYER,
            "touch 400 338 10", PLAYER, "touch 236 338 10", PLAYER);
        // The knob is 63.8 wide and centred on (142, 338), the centre of the pad.
        Assert.Contains("DrawTexture Joystick (110.1, 306.1, 63.8, 63.8)", Screens(output)[0]);
        // The touch at 400 lies beyond the hold margin and leaves the direction as it was. The one
        // at 236 is 10 past the pad's right edge at 226 and still steers.
        Assert.Equal(new[] { "(0.8, 0.0, 0.6)", "(0.8, 0.0, 0.6)", "(0.9, 0.0, -0.4)" }, Values(output, "BordDirection"));
        // Joystick steering changes the board direction without any frame rotation.
        Assert.All(Values(output, "FrameRotY"), v => Assert.Equal("0", v));
    }

    [Fact]
    public void TiltSensitivityScalesTheTurnFromTheCalibratedReading()
    {
        // The reading held when Continue is clicked is the calibrated one. A flat reading five
        // frames later then gives a turn measured from it.
        string calibrate = "tilt 0.2 0 -1\nclick Continue\nwait 1\ntilt 0 0 -1\nframes 5\n" + PLAYER;
        // Between the two passes, key R and the click at (471, 262) lead to the second sensitivity
        // before the same calibration runs again.
        string output = new GameRun().Play(GameRun.MENU, TILT, GameRun.LEVEL, calibrate, "key R", "wait 1", "click 471 262", calibrate);
        float[] turns = Values(output, "FrameRotY").Select(v => Num(v)).ToArray();
        // Sensitivity 0.5 needs a tilt of 0.27 for a full turn, and squares the part of it; near 1 it needs half.
        Assert.InRange(turns[0], -3.6f, -3.4f);
        // The second turn is close to twice the first.
        Assert.InRange(turns[1], -6.7f, -6.6f);
    }

    [Fact]
    public void KeysSteerPushBrakeSlideAndJump()
    {
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold D 9", PLAYER, "hold LeftArrow 9", PLAYER,
            "hold W 30", PLAYER, "hold S 8", PLAYER, "hold D+LeftControl 15", PLAYER, "hold Space 1", PLAYER);
        // Nine frames of D turn the board to (0.9, 0, 0.5), and LeftArrow for the same count turns
        // it back to straight ahead.
        Assert.Equal(new[] { "(0.9, 0.0, 0.5)", "(0.0, 0.0, 1.0)" }, Values(output, "BordDirection").Take(2));
        string[] velocity = Values(output, "Velocity");
        // Thirty held W steps reach 6 along z, and eight of S brake that to 3.9.
        Assert.Equal("(0.0, 0.0, 6.0)", velocity[2]);
        Assert.Equal("(0.0, 0.0, 3.9)", velocity[3]);
        // Sliding keeps much of the old course across the turned board.
        Assert.InRange(Num(velocity[4], 2), 1.5f, 2.5f);
        // A single Space press leaves the ground with an upward speed between 3 and 5.
        Assert.Equal("Air", Values(output, "State")[5]);
        Assert.InRange(Num(velocity[5], 1), 3f, 5f);
    }

    [Fact]
    public void HudButtonsAndPadFollowTheJoystickSideAndTheTiltLayout()
    {
        // Returns to the menu between levels, so each screen comes from a fresh level with the
        // changed setting.
        string back = "click Main Menu\nwait 1";
        string[] screens = Screens(new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "screen", back, "click 328 188", GameRun.LEVEL, "screen",
            back, TILT, GameRun.LEVEL, "screen"));
        // Buttons sit 10 from the screen edges: 653.2 + 136.8 = 790 and 333.2 + 136.8 = 470.
        // Swapping sides moves the pad to 800 - 58 - 168 = 574.
        string[][] expected =
        {
            new[] { "JumpBtn (653.2, 333.2, 136.8, 136.8)", "SlideBtn (653.2, 158.4, 136.8, 136.8)", "ArrowPad (58, 254, 168, 168)" },
            new[] { "JumpBtn (10, 333.2, 136.8, 136.8)", "SlideBtn (10, 158.4, 136.8, 136.8)", "ArrowPad (574, 254, 168, 168)" },
            new[] { "JumpBtn (653.2, 205.9, 136.8, 136.8)", "SlideBtn (10, 205.9, 136.8, 136.8)" },
        };
        // Row i is checked against the i-th screen: the default, after the side click at (328,
        // 188), and with tilt.
        for (int i = 0; i < 3; i++) Assert.All(expected[i], e => Assert.Contains("DrawTexture " + e, screens[i]));
        Assert.DoesNotContain("ArrowPad", screens[2]);
    }

    [Fact]
    public void SlidesAreNamedAndScoredByTheirTurnAndEndWhenTheTurnReverses()
    {
        // Each flat step waits a second before its screen, so the slide has ended and its label is
        // shown.
        string right = "tilt 0.5 0 -1", left = "tilt -0.5 0 -1", flat = "tilt 0 0 -1\nwait 1\nscreen";
        string[] screens = Screens(new GameRun().Play(GameRun.MENU, TILT, GameRun.LEVEL, "click Continue", "wait 1",
            right, "frames 14", flat, right, "frames 30", left, "frames 6", flat, right, "frames 45", flat));
        // A short right tilt only drops in, thirty frames make a 180, and after the left reversal
        // forty-five frames make a 360.
        string[][] expected = { new[] { "DROP IN!", "SCORE: 0" }, new[] { "180 Slide", "SCORE: 500" }, new[] { "360 Slide", "SCORE: 1250" } };
        for (int i = 0; i < 3; i++) Assert.All(expected[i], e => Assert.Contains("Label \"" + e + "\"", screens[i]));
    }

    [Fact]
    public void FinishShowsTheTimeLeftAndAddsFiveTimesTheScoreForTheTimeSaved()
    {
        // Holding RightArrow and then UpArrow rides the level to the finish in about 11 of the 60
        // seconds.
        string[] screens = Screens(new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold RightArrow 54", "hold UpArrow 240", "screen", "wait 3", "screen"));
        Assert.Contains("Label \"TIME LEFT: 00:49\"", screens[0]);
        // A 360 slide (899) and 10 to 11 of the 60 seconds used: the bonus is (1 - t/60) * 5 * 899.
        int bonus = int.Parse(Regex.Match(screens[1], "TIME BONUS: (\\d+)").Groups[1].Value);
        // Eleven seconds give (1 - 11/60) * 5 * 899 = 3670.9 and ten seconds give 3745.8, hence
        // the range.
        Assert.InRange(bonus, 3670, 3746);
        // The final score adds the bonus to the slide's 899.
        Assert.Contains("Label \"SCORE: " + (899 + bonus) + "\"", screens[1]);
    }

    [Fact]
    public void LevelStartCombinesHousesByMaterialRemovesThePedestrianAndPrintsWaypointGizmos()
    {
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "objects", "select Waypoints");
        // The houses' children keep only their Transform, and two _CombMesh children, one per
        // material, hold the meshes; Rocks follows in the list.
        Assert.Contains("Houses tag=Untagged pos=(0.0, 0.0, 0.0) [Transform, CombineChildMeshes]\n  House1 tag=Untagged pos=(-14.0, 2.0, 20.0) [Transform]\n"
            + "  House2 tag=Untagged pos=(-14.0, 2.0, 40.0) [Transform]\n  Tree tag=Untagged pos=(-12.0, 3.0, 60.0) [Transform]\n"
            + string.Concat(Enumerable.Repeat("  _CombMesh tag=Untagged pos=(0.0, 0.0, 0.0) [Transform, MeshFilter, MeshRenderer]\n", 2))
            + "Rocks", output);
        // The leading newline limits the check to a top-level Pedestrian entry.
        Assert.DoesNotContain("\nPedestrian tag", output);
        string green = " RGBA(0.000, 1.000, 0.000, 1.000)\n";
        // Each of the three waypoints, at z -5, 55 and 115, draws a green sphere of radius 0.75
        // and a ray along +z.
        Assert.Contains(string.Concat(new[] { -5, 55, 115 }.Select(z => "gizmo: sphere (-6.0, 0.8, " + z + ".0) r=0.75" + green
            + "gizmo: ray (-6.0, 0.8, " + z + ".0) dir=(0.0, 0.0, 1.0)" + green)), output);
    }

    [Fact]
    public void BenchIsKeptAtHighQualityAndRemovedAtMediumAndLow()
    {
        // Goes back to the menu, picks the quality row at y {0} in the settings and reloads the
        // level before listing objects.
        string quality = "click Main Menu\nwait 1\nclick Setting\nclick 47 {0}\nwait 1\nclick Back to menu\n" + GameRun.LEVEL + "\nobjects";
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "objects", string.Format(quality, 165), string.Format(quality, 295));
        // The lists are the default, then y 165, then y 295, in that order.
        string[] lists = output.Split("> objects\n").Skip(1).ToArray();
        Assert.DoesNotContain("Bench", lists[0]);
        Assert.Contains("Bench tag=Untagged pos=(-9.0, 0.2, 30.0) [Transform, MeshFilter, MeshRenderer]", lists[1]);
        Assert.DoesNotContain("Bench", lists[2]);
    }

    [Fact]
    public void CarRunsAlongItsWaypointsAndJumpsBackToTheFirstAtTheLast()
    {
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "select Car", "wait 5", "select Car", "wait 5", "select Car", "wait 2", "select Car");
        // Radius 0.5 picks out the car's gizmo from the waypoints' 0.75.
        string[] positions = Regex.Matches(output, @"gizmo: sphere (\(.*?\)) r=0.5").Select(m => m.Groups[1].Value).ToArray();
        // The car gains 50 along z every 5 seconds. Two more seconds would carry it past the last
        // waypoint at 115, so it is back near the start instead.
        Assert.Equal(new[] { "(-6.0, 0.8, 3.3)", "(-6.0, 0.8, 53.3)", "(-6.0, 0.8, 103.3)", "(-6.0, 0.8, 3.0)" }, positions);
    }

    [Fact]
    public void WaterSplashIsRemovedAfterItsTimeToLive()
    {
        // Riding right and then forward lands the board in water, and the lists follow at 1, 3 and
        // 5 seconds after that.
        string output = new GameRun().Play(GameRun.MENU, GameRun.LEVEL, "hold D 14", "hold W 75", "wait 1", "objects",
            "wait 2", "objects", "wait 2", "objects");
        string[] lists = output.Split("> objects\n").Skip(1).ToArray();
        Assert.Contains("WaterSplash(Clone)", lists[0]);
        Assert.Contains("WaterSplash(Clone)", lists[1]);
        // The splash disappears between 3 and 5 seconds after the ride.
        Assert.DoesNotContain("WaterSplash(Clone)", lists[2]);
    }
}
