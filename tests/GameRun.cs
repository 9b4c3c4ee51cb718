using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Starts the game as the README does: the example program as a child process, fed its commands on standard input.
/// Each GameRun has its own PlayerPrefs file, kept across its runs (a restart keeps the player's progress).
/// </summary>
public sealed class GameRun
{
    /// <summary>
    /// The menu's first start sets the quality and reloads the menu.
    /// </summary>
    public const string MENU = "frames 10";
    /// <summary>
    /// From the menu, the first level preview (level 13), loaded and settled.
    /// </summary>
    public const string LEVEL = "click preview_EasygoingAvenue\nwait 1";

    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    /// <summary>
    /// Runs the game with the commands, one a line, and returns what it printed; no run may print an exception.
    /// </summary>
    public string Play(params string[] pCommands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["PLAYERPREFS_FILE"] = PrefsFile;
        using (Process process = Process.Start(info))
        {
            Task<string> output = process.StandardOutput.ReadToEndAsync();
            Task<string> errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", pCommands) + "\n");
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(60000), "the game did not end");
            string printed = output.Result + errors.Result;
            Assert.DoesNotContain("exception:", printed);
            return printed;
        }
    }

    /// <summary>
    /// A value kept in the PlayerPrefs file, or null.
    /// </summary>
    public string Pref(string pKey)
    {
        if (!File.Exists(PrefsFile)) return null;
        string line = File.ReadAllLines(PrefsFile).FirstOrDefault(l => l.StartsWith(pKey + "="));
        return line == null ? null : line.Substring(line.IndexOf(':') + 1);
    }

    /// <summary>
    /// The lines of the last `screen` in the output.
    /// </summary>
    public static string[] LastScreen(string pOutput)
    {
        string[] lines = pOutput.Split('\n');
        int start = Array.LastIndexOf(lines, "> screen") + 1;
        return lines.Skip(start).TakeWhile(l => !l.StartsWith("> ")).ToArray();
    }

    /// <summary>
    /// How often a text occurs in the output.
    /// </summary>
    public static int Count(string pText, string pPart) { return Regex.Matches(pText, Regex.Escape(pPart)).Count; }
}
