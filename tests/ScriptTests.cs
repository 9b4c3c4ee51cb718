/*
 * Drives single components directly and checks them against values traced by hand. Frame commands
 * sent through Host.Run advance the engine, and the test then reads the results straight from the
 * components. The exit dialog test changes the resolution, a static flag and Console.Out, and puts
 * all three back in a finally block so later tests start from the usual state.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// In-process tests of the scripts nothing in the game starts, and of screens a run can't set; they share the engine's static state.
public class ScriptTests
{
    /// <summary>
    /// Each call feeds the host one script line, so frames add up across calls within a test.
    /// </summary>
    static void Frames(int pCount) { Host.Run(new StringReader("frames " + pCount)); }

    [Fact]
    public void PictureVideoPlayerShowsItsThreeLogosFortyFramesEachInTurn()
    {
        PictureVideoPlayer player = PictureVideoPlayer.Instance;
        // The frame counts add up to 46, 50, 94, 98, 142 and 146. Each pair therefore samples one
        // logo just before and just after a change, and the last pair shows the third logo giving
        // way to the first again.
        string[] shown = new[] { 46, 4, 44, 4, 44, 4 }.Select(n => { Frames(n); return player.GetCurrentPicture().name; }).ToArray();
        Assert.Equal(new[] { "alrotia_cube", "gglogo", "gglogo", "hbfacelogo", "hbfacelogo", "alrotia_cube" }, shown);
    }

    [Fact]
    public void MeshEditorHandleMergesDuplicatedVerticesByWorldPositionAndMovesThemTogether()
    {
        GameObject go = new GameObject("Edited");
        go.transform.position = new Vector3(1, 2, 3);
        go.transform.localScale = new Vector3(2, 2, 2);
        // Indices 0 and 2, and 1 and 3, share a local position. With position (1, 2, 3) and scale
        // 2 they map to (1, 2, 3) and (3, 2, 3), and up maps to (1, 4, 3).
        Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.zero, Vector3.right, Vector3.up } };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        MeshEditorHandle handle = go.AddComponent<MeshEditorHandle>();

        Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(3, 2, 3), new Vector3(1, 4, 3) }, handle.GetMergedVertices().ToArray());
        // In local space the new point is ((5 - 1) / 2, 0, 0) = (2, 0, 0). It is written to both
        // indices 1 and 3, while 0, 2 and 4 stay where they are.
        handle.SetMergedVertex(new Vector3(3, 2, 3), new Vector3(5, 2, 3));
        Assert.Equal(new[] { Vector3.zero, new Vector3(2, 0, 0), Vector3.zero, new Vector3(2, 0, 0), Vector3.up }, mesh.vertices);
        // The merged list is sorted here because its order after an edit is not asserted.
        Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(5, 2, 3), new Vector3(1, 4, 3) }, handle.GetMergedVertices().OrderBy(v => v.y).ThenBy(v => v.x).ToArray());

        // Moved away and back, the keys are the first position's again.
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;
        Vector3[] atOrigin = { Vector3.zero, new Vector3(2, 0, 0), Vector3.up };
        Assert.Equal(atOrigin, handle.GetMergedVertices().ToArray());
        go.transform.position = new Vector3(5, 0, 0);
        // The result is dropped; the call only lets the handle see the shifted transform before it
        // returns to the origin.
        handle.GetMergedVertices();
        go.transform.position = Vector3.zero;
        Assert.Equal(atOrigin, handle.GetMergedVertices().ToArray());
    }

    [Fact]
    public void ExitDialogPromotionOnAWideScreenShrinksTheImageSoTheButtonsKeepHeightInsideTheArea()
    {
        Screen.SetResolution(2400, 400, true);
        GUIExit.LevelWasFinished = true;
        GameObject go = new GameObject("Exit");
        GUIExit exit = go.AddComponent<GUIExit>();
        Frames(1);
        // The field is set through reflection after the first frame has run, so the next frame
        // draws the dialog with the promotion on.
        typeof(GUIExit).GetField("m_isMadFBAd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(exit, true);
        TextWriter console = System.Console.Out;
        StringWriter printed = new StringWriter();
        // The screen command prints to Console.Out, so its output is captured here and the console
        // is restored in finally along with the other shared state.
        System.Console.SetOut(printed);
        try { Host.Run(new StringReader("frames 1\nscreen")); }
        finally { System.Console.SetOut(console); Object.Destroy(go); GUIExit.LevelWasFinished = false; Screen.SetResolution(800, 480, true); }

        // The area is (480, 80, 1440, 240): a label of 72, the image, then the buttons.
        Assert.Contains("Button \"\" (480, 152, 864, 108) style=MadAlrotiaingAdBtn", printed.ToString());
        // The image starts at 80 + 72 = 152 and is 8 times as wide as it is high. The Exit button
        // follows at 152 + 108 = 260 and is a third of the area wide, 480.
        Assert.Contains("Button \"Exit\" (960, 260, 480, 36)", printed.ToString());
    }

    [Fact]
    public void UtilityAlgebraStepsTowardATargetWithoutOvershootAndMeasuresToASegment()
    {
        // With an explicit time the step is 4 * 0.5 = 2 toward the target in either direction.
        // From 9, that step of 2 stops at 10 instead of 11.
        Assert.Equal(2f, UtilityAlgebra.SmoothFloat(0, 10, 4, 0.5f));
        Assert.Equal(-2f, UtilityAlgebra.SmoothFloat(0, -10, 4, 0.5f));
        Assert.Equal(10f, UtilityAlgebra.SmoothFloat(9, 10, 4, 0.5f));
        Frames(1);
        // Without a time argument the step uses the last frame's time, so a frame is run first; a
        // speed of 30 moves exactly 1 here.
        Assert.Equal(1f, UtilityAlgebra.SmoothFloat(0, 10, 30), 4);
        // The same frame time turns 150 into a step of 5, half the length of (0, 6, 8). A target
        // only 1 away is reached exactly.
        Assert.True(UtilityAlgebra.SmoothVector(Vector3.zero, new Vector3(0, 6, 8), 150) == new Vector3(0, 3, 4));
        Assert.True(UtilityAlgebra.SmoothVector(Vector3.zero, new Vector3(0, 0.6f, 0.8f), 150) == new Vector3(0, 0.6f, 0.8f));

        // The segment runs from (1, 0, 5) by (2, 0, 0) to (3, 0, 5), and (2, 1, 5) lies 1 above
        // its middle. Points past either end, at x 4 or x 0, give zero.
        Assert.Equal(new Vector3(0, 1, 0), UtilityAlgebra.GetVectorToLine(new Vector3(2, 1, 5), new Vector3(1, 0, 5), new Vector3(2, 0, 0)));
        Assert.Equal(Vector3.zero, UtilityAlgebra.GetVectorToLine(new Vector3(4, 1, 5), new Vector3(1, 0, 5), new Vector3(2, 0, 0)));
        Assert.Equal(Vector3.zero, UtilityAlgebra.GetVectorToLine(new Vector3(0, 1, 5), new Vector3(1, 0, 5), new Vector3(2, 0, 0)));
    }
}
