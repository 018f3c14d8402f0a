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

    /// <summary>
    /// A host run (-host 0 -noui and hostArgs: it serves on a free port of 127.0.0.1) and a client
    /// run fed the lines given, where {PORT} stands for the host's port. The host runs frames (a
    /// wait 0.1 line each tenth of a second) until the client ends, then quits. Returns what each
    /// printed; a run that outlasts its bound is killed and the test fails.
    /// </summary>
    public static (List<string> host, List<string> client) Hosted(string hostArgs, string clientArgs, params string[] clientInput)
    {
        var hostLines = new List<string>();
        var hosting = new System.Threading.ManualResetEventSlim();
        using (Process host = Start("-host 0 -noui " + hostArgs))
        {
            try
            {
                host.OutputDataReceived += (s, e) => {
                    if (e.Data == null) return;
                    lock (hostLines) hostLines.Add(e.Data);
                    if (e.Data.StartsWith("log: Hosting ")) hosting.Set();
                };
                host.BeginOutputReadLine();
                if (!hosting.Wait(30000)) throw new System.TimeoutException("The host did not start: " + string.Join("\n", hostLines));
                string port;
                lock (hostLines) port = hostLines.First(l => l.StartsWith("log: Hosting ")).Split(':').Last();
                using (Process client = Start(clientArgs))
                {
                    client.StandardInput.Write(string.Join("\n", clientInput).Replace("{PORT}", port) + "\nquit\n");
                    client.StandardInput.Close();
                    var output = client.StandardOutput.ReadToEndAsync();
                    var clock = Stopwatch.StartNew();
                    while (!client.WaitForExit(100))
                    {
                        host.StandardInput.WriteLine("wait 0.1");
                        if (clock.Elapsed.TotalSeconds > 90) { client.Kill(); throw new System.TimeoutException("The client did not end"); }
                    }
                    host.StandardInput.WriteLine("wait 0.5"); // it hears the client leave
                    host.StandardInput.WriteLine("quit");
                    host.StandardInput.Close();
                    if (!host.WaitForExit(30000)) throw new System.TimeoutException("The host did not quit");
                    host.WaitForExit();
                    lock (hostLines)
                        return (hostLines.ToList(), output.Result.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList());
                }
            }
            finally
            {
                if (!host.HasExited) host.Kill();
            }
        }
    }

    /// <summary>
    /// Two runs with those arguments: the first is fed its lines, then, once it has printed, the
    /// second runs its lines while the first runs frames (a wait 0.1 line each tenth of a second);
    /// then the first quits. Returns what each printed.
    /// </summary>
    public static (List<string> first, List<string> second) Beside(string args, string[] firstInput, params string[] secondInput)
    {
        using (Process first = Start(args))
        {
            first.StandardInput.WriteLine(string.Join("\n", firstInput));
            var firstLines = new List<string> { first.StandardOutput.ReadLine() };
            var second = System.Threading.Tasks.Task.Run(() => Lines(args, secondInput));
            while (!second.Wait(100))
                first.StandardInput.WriteLine("wait 0.1");
            first.StandardInput.Write("wait 0.5\nquit\n");
            first.StandardInput.Close();
            firstLines.AddRange(first.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0));
            first.WaitForExit();
            return (firstLines, second.Result);
        }
    }

    static Process Start(string args, string workDir = null)
    {
        string dir = Path.GetDirectoryName(typeof(GameRun).Assembly.Location);
        return Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Game.dll") + "\" " + args) {
            RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = workDir ?? Directory.CreateTempSubdirectory("game").FullName,
        });
    }

    /// <summary>A port of 127.0.0.1 where nothing listens (it was free a moment ago).</summary>
    public static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static List<string> Lines(string args, params string[] input)
    {
        return LinesIn(Directory.CreateTempSubdirectory("game").FullName, args, input);
    }

    /// <summary>As Lines, in that working folder (where the game keeps its saves).</summary>
    public static List<string> LinesIn(string workDir, string args, params string[] input)
    {
        using (Process p = Start(args, workDir))
        {
            p.StandardInput.Write(string.Join("\n", input) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
        }
    }
}
