using System;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
    /// <summary>Runs a game in the player (a process of its own, as the README runs it) in a temporary data folder.</summary>
    public sealed class PlayerRun : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        public PlayerRun()
        {
            Directory.CreateDirectory(DataDir);
        }

        /// <summary>Plays the input lines; returns what the player printed, one `screen` a section.</summary>
        public string Play(string mainScript, string input)
        {
            var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" {mainScript}")
            {
                WorkingDirectory = DataDir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.Environment["PROGRAM_DATA_DIR"] = DataDir;
            using (Process p = Process.Start(psi))
            {
                p.ErrorDataReceived += (s, e) => { };
                p.BeginErrorReadLine();
                p.StandardInput.Write(input.Replace("\r", ""));
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>The screens printed, in order.</summary>
        public string[] Screens(string mainScript, string input) =>
            Play(mainScript, input).Split("--\n");

        /// <summary>The screens of a run in a temporary data folder of its own.</summary>
        public static string[] ScreensOf(string mainScript, string input)
        {
            using (var run = new PlayerRun())
                return run.Screens(mainScript, input);
        }

        public void Dispose()
        {
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
