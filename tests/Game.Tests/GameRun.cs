using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the program as `dotnet run` does, in a fresh working folder (where it saves its settings),
/// feeding it typed lines; returns what it printed.
/// </summary>
public static class GameRun
{
    /// <summary>The game scene after the UI page's handshake (CSReady, Initialize) and the player's landing, then the lines given.</summary>
    public static List<string> Game(params string[] input)
    {
        return Lines("", new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 0.5" }.Concat(input).ToArray());
    }

    /// <summary>The local player's position as the chat's /pos answers it, the last time it was asked.</summary>
    public static float[] Position(List<string> lines)
    {
        string line = lines.Last(l => l.StartsWith("ui: ReceiveChatLine \"Position: "));
        string[] xy = line.Substring(line.IndexOf(": ", 4) + 2).TrimEnd('"').Split(", ");
        return new[] { float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture) };
    }

    public const string Pos = "ui ReceiveChatLine \"/pos\"";

    public static List<string> Lines(string args, params string[] input)
    {
        return LinesIn(Directory.CreateTempSubdirectory("game").FullName, args, input);
    }

    /// <summary>As Lines, in that working folder (where the game keeps its saves).</summary>
    public static List<string> LinesIn(string workDir, string args, params string[] input)
    {
        string dir = Path.GetDirectoryName(typeof(GameRun).Assembly.Location);
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Game.dll") + "\" " + args) {
            RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = workDir,
        };
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(string.Join("\n", input) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
        }
    }
}
