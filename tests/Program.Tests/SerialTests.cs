/*
 * Runs game main scripts against a simulated serial board: socat links two pseudo-terminal pairs,
 * the player's config is rewritten to open the game ends, and tests write board lines into board0
 * or read board1 while stepping frames through standard input. Board lines are read on another
 * thread, so tests poll screens until the expected text appears. The last test calls FMath's
 * non-public ClickDebug and MathFour by reflection and checks that sensor counts map back to the
 * screen point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Same collection as GameMainTests, so xUnit never runs these in parallel with those tests.
    /// </summary>
    [Collection("engine")]
    public class SerialTests
    {
        // (150, 150)의 네 센서 카운트 (FMath.ClickDebug가 계산하는 대로)
        private const string ShotAt150x150 = "shot 0 2836 3276 1312";

        /// <summary>The board on socat's pseudo-terminal pairs (DataDir/game0 ↔ board0, game1 ↔ board1), and a player
        /// driven a few commands at a time, whose config names the ports.</summary>
        private sealed class Board : IDisposable
        {
            /// <summary>
            /// Holds the pseudo-terminal links and the rewritten config; it is disposed only after
            /// every process has stopped.
            /// </summary>
            private readonly PlayerRun run = new PlayerRun();
            private readonly List<Process> socat = new List<Process>();
            private readonly Process player;
            /// <summary>
            /// Filled from the error-reading thread, hence the lock; the Game07 test searches it.
            /// </summary>
            public readonly StringBuilder Errors = new StringBuilder();

            /// <summary>
            /// firstPort, when given, replaces the port 0 path in the config, while port 1 always
            /// stays on game1.
            /// </summary>
            public Board(string mainScript, string firstPort = null)
            {
                // Pair i links DataDir/game{i}, which the player opens, to DataDir/board{i}, which
                // the tests use.
                for (int i = 0; i < 2; i++)
                    socat.Add(Process.Start("socat", $"pty,raw,echo=0,link={End("game", i)} pty,raw,echo=0,link={End("board", i)}"));
                // Polls up to 100 times, 50 ms apart (about 5 s), for both board links; it moves
                // on even if they never appear.
                for (int n = 0; n < 100 && !(File.Exists(End("board", 0)) && File.Exists(End("board", 1))); n++) Thread.Sleep(50);

                string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "config"));
                // Only the exact text "COM3", "COM4" is replaced; a shipped config without it is
                // copied unchanged.
                File.WriteAllText(Path.Combine(run.DataDir, "config"),
                    shipped.Replace("\"COM3\", \"COM4\"", $"\"{firstPort ?? End("game", 0)}\", \"{End("game", 1)}\""));

                var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" {mainScript}")
                {
                    WorkingDirectory = run.DataDir, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                };
                psi.Environment["PROGRAM_DATA_DIR"] = run.DataDir;
                player = Process.Start(psi);
                player.ErrorDataReceived += (s, e) => { lock (Errors) Errors.AppendLine(e.Data); };
                player.BeginErrorReadLine();
            }

            /// <summary>
            /// Builds a link path, e.g. End("board", 1) gives DataDir/board1.
            /// </summary>
            public string End(string end, int port) => Path.Combine(run.DataDir, end + port);

            /// <summary>A line from the board on port 0.</summary>
            public void Send(string line)
            {
                // The link is opened for each line, and the line is written in ASCII with a
                // newline added.
                using (var board = new FileStream(End("board", 0), FileMode.Open, FileAccess.Write))
                    board.Write(Encoding.ASCII.GetBytes(line + "\n"));
            }

            /// <summary>Runs the commands, then prints the screen.</summary>
            public string Screen(string commands)
            {
                player.StandardInput.Write(commands + "screen\n");
                player.StandardInput.Flush();
                var screen = new StringBuilder();
                for (string line; (line = player.StandardOutput.ReadLine()) != null && line != "--";) screen.Append(line).Append('\n');
                return screen.ToString();
            }

            /// <summary>Runs frames until the screen shows the text (the board's lines arrive on a thread of their own).</summary>
            public string Until(string text)
            {
                string screen = "";
                // Up to 250 polls, each a 0.02 s frame plus a 20 ms sleep; the last screen is
                // returned even if the text never showed, and the caller's assert reports it.
                for (int n = 0; n < 250 && !screen.Contains(text); n++, Thread.Sleep(20)) screen = Screen("wait 0.02\n");
                return screen;
            }

            public void Dispose()
            {
                // Closing input lets the player finish its script and exit before the links it
                // uses are killed.
                player.StandardInput.Close();
                player.WaitForExit();
                player.Dispose();
                foreach (Process p in socat)
                {
                    p.Kill();
                    p.WaitForExit();
                    p.Dispose();
                }
                run.Dispose();
            }
        }

        [Fact]
        public void AShotFromTheBoardHitsItsPointWithABulletMarkAndScores()
        {
            using (var board = new Board("Game06MainScript"))
            {
                // The 6×6 target at 147,147 covers the point 150,150, which is where the board's
                // counts land.
                board.Screen("wait 0.1\nkey Return\nwait 3\nplace TargetPlate_10Point 147 147 6 6\n");
                board.Send(ShotAt150x150);
                string s = board.Until("Count Text: 1");
                Assert.Contains("PlayerUI/ShootPanel/BulletList/Bullet(Clone)/Count Text: 1\n", s); // show true: a bullet mark
                // One bullet out of ten has been spent.
                Assert.Contains("BulletCountUI: 9   /   10", s);
                // SM ends the round, and the result shows the 10 points the shot scored.
                Assert.Contains("GameResult/Text Object: 10\n", board.Screen("key LeftAlt LeftControl\nwait 1.5\n"));
            }
        }

        [Fact]
        public void ABoardShotOnGame04sTwoRingShowsTheBlueIcon()
        {
            using (var board = new Board("Game04MainScript"))
            {
                board.Screen("wait 0.1\nkey Return\nwait 3\nplace TargetPlate_2Point 147 147 6 6\n");
                board.Send(ShotAt150x150);
                // Waits for whichever icon appears, so the next asserts can check its color.
                string s = board.Until(" Icon\n");
                Assert.Contains("HIT/Blue Icon\n", s);
                Assert.DoesNotContain("Red Icon", s);
            }
        }

        [Fact]
        public void KeysFromTheBoardDriveThePages()
        {
            using (var board = new Board("Game06MainScript"))
            {
                Assert.Contains("on ShooterPanel/TwoBtn\n", board.Screen("wait 0.1\n"));
                board.Send("key S");
                Assert.Contains("on NotifyPanel", board.Until("on NotifyPanel"));
                board.Screen("wait 3\n");
                // The board sends SM by itself; with no shot fired, the result is 0.
                board.Send("key SM");
                Assert.Contains("GameResult/Text Object: 0\n", board.Until("on GameResult"));
            }
        }

        [Fact]
        public async Task Game07sRoundStartSendsRToPortOneEvenWhenPortZeroCannotBeOpened()
        {
            // Port 0 points at a path that cannot be opened, so only the board1 link is live.
            using (var board = new Board("Game07MainScript", "/nonexistent/port"))
            using (var port1 = new StreamReader(new FileStream(board.End("board", 1), FileMode.Open, FileAccess.Read)))
            {
                // The read starts before the round, so any early write to port 1 would complete
                // it.
                Task<string> line = port1.ReadLineAsync();
                board.Screen("wait 0.1\nkey Return\nwait 2\n");
                // Two seconds after Return the round is still in stand-by, and after a further 300
                // ms the read is still pending.
                await Task.Delay(300);
                Assert.False(line.IsCompleted); // StandBy: nothing sent yet
                board.Screen("wait 2\n");
                // After 2 more seconds the round has started, and "R" must arrive within 5 s.
                Assert.Equal("R", await line.WaitAsync(TimeSpan.FromSeconds(5)));
                Assert.DoesNotContain("nonexistent", board.Errors.ToString()); // no board on port 0: quietly
            }
        }

        [Fact]
        public void MathFourTurnsClickDebugsCountsBackIntoThePointAsXAndMinusY()
        {
            using var run = new PlayerRun();
            // FMath reads its settings from this data folder rather than from the user's
            // documents.
            MHFileManager.DocumentsPath = run.DataDir; // the shipped config
            FMath math = SingletonA<FMath>.Instance;
            // Both methods are non-public, so they are reached by reflection on this instance.
            MethodInfo clickDebug = typeof(FMath).GetMethod("ClickDebug", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo mathFour = typeof(FMath).GetMethod("MathFour", BindingFlags.Instance | BindingFlags.NonPublic);
            // ClickDebug: 화면의 점 → 네 카운트 → MathFour; {x, -y}에 Screen.height를 더하면 다시 그 점 (몇 픽셀 안)
            foreach (double[] p in new[] { new double[] { 0, 0 }, new double[] { 150, 150 }, new double[] { 540, 960 }, new double[] { 1080, 1920 }, new double[] { 100, 1800 } })
            {
                double[] xy = (double[])clickDebug.Invoke(math, new object[] { p });
                Assert.InRange(xy[0], p[0] - 3, p[0] + 3);
                // The y that comes back is negative; e.g. for 150,150 it is near -1770, and adding
                // 1920 gives 150 within 3 pixels.
                Assert.InRange(xy[1] + 1920, p[1] - 3, p[1] + 3);
            }
            // The same four counts that ShotAt150x150 sends, so the board test's point lies within
            // 3 pixels of 150,150.
            double[] shot = (double[])mathFour.Invoke(math, new object[] { new double[] { 0, 2836, 3276, 1312 } });
            Assert.InRange(shot[0], 147, 153);
            Assert.InRange(shot[1] + 1920, 147, 153);
        }
    }
}
