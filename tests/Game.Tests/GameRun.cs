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
    public static List<string> Lines(string args, params string[] input)
    {
        string dir = Path.GetDirectoryName(typeof(GameRun).Assembly.Location);
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Game.dll") + "\" " + args) {
            RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Directory.CreateTempSubdirectory("game").FullName,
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
