/*
 * Drives the player process with scripted input (keys, waits, clicks and place commands) and
 * checks the printed screens for the main game script: the ready page, name entry, rounds,
 * failures, the result page and the ranking file. Whole scripts go through PlayerRun, which splits
 * the output into "--" sections. Rounds shuffle the blocks, so tests that aim shots keep one
 * process open in Live, read the letters from one screen and click the matching blocks on the
 * next. The ranking is checked by decrypting Output/rank103 in the run's data folder with
 * LibAES256.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DorteRixEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Shares the "engine" collection with SerialTests, so xUnit runs the tests of both classes one
    /// after another, never in parallel.
    /// </summary>
    [Collection("engine")]
    public class GameMainTests
    {
        /// <summary>
        /// Passed as the player's command-line argument, so every run here starts the same main
        /// script.
        /// </summary>
        private const string Main = "GameMainScript";
        // 라운드 시작: 준비 페이지의 Agree에서 S, StandBy 2초
        private const string Round = "wait 0.1\nkey Return\nwait 3\n";
        // SM로 라운드를 끝내고 결과 페이지까지
        private const string SM = "key LeftAlt LeftControl\nwait 3.5\n";
        // 12개 블럭을 한 줄로 놓기 (씬이 하는 일)
        private static readonly string Placed = string.Concat(Enumerable.Range(0, 12).Select(i => $"place PlayerUI/ShootPanel/Target/PrefabBlock_{i} {i * 80} 100 60 60\n"));
        /// <summary>
        /// Path prefix of the result page's top-bar texts; tests append a text name and its value,
        /// e.g. "Hit Text: 9".
        /// </summary>
        private const string Top = "GameResult/Top Bar Image/Text Root/";
        /// <summary>
        /// Each ranking row shows its rank on this line and its name on its "/Child 0" line; Rows
        /// reads both.
        /// </summary>
        private const string Row = "GameResult/Rank Root/RankUserUnit Prefab(Clone)";
        /// <summary>
        /// The name field falls back to one of these words, so a default name is matched by pattern
        /// rather than by value.
        /// </summary>
        private const string CallSign = @"Dummy Text: (ALPHA|BRAVO|CHARLIE|DELTA|ECHO|FOXTROT|GOLF|HOTEL|INDIA|JULIET|KILO|LIMA|MIKE|NOVEMBER|OSCAR|PAPA|QUEBEC|ROMEO|SIERRA|TANGO|UNIFORM|VICTOR|WHISKEY|X-RAY|YANKEE|ZULU)";

        /// <summary>
        /// Turns space-separated letters into key lines, e.g. "U S" gives "key UpArrow\nkey
        /// Return\n"; a letter outside the six throws KeyNotFoundException.
        /// </summary>
        private static string Keys(string keys) =>
            string.Concat(keys.Split(' ').Select(k => "key " + new Dictionary<string, string> { ["U"] = "UpArrow", ["D"] = "DownArrow", ["L"] = "LeftArrow", ["R"] = "RightArrow", ["S"] = "Return", ["M"] = "LeftControl" }[k] + "\n"));

        /// <summary>
        /// Strips rich-text tags so patterns see only the text, e.g.
        /// "G&lt;color=#BFFF55&gt;O&lt;/color&gt;" becomes "GO".
        /// </summary>
        private static string Plain(string screen) => Regex.Replace(screen, "<[^>]+>", "");

        /// <summary>
        /// Clicks inside block i as Placed lays it out (x from i*80 to i*80+60, y from 100 to 160);
        /// e.g. block 2 gives "click 190 130".
        /// </summary>
        private static string Shot(int block) => $"click {block * 80 + 30} 130\n";

        // 블럭이 보이는 글자 (char_00 = A .. char_25 = Z, char_26 = *) → 블럭 번호
        private static Dictionary<char, int> Blocks(string screen) =>
            Regex.Matches(screen, @"PrefabBlock_(\d+)/Char Image: \[char_(\d+)\]")
                .ToDictionary(m => m.Groups[2].Value == "26" ? '*' : (char)('A' + int.Parse(m.Groups[2].Value)), m => int.Parse(m.Groups[1].Value));

        // 라운드를 시작해 보이는 대로 *GUNPOWER를 쏜다 (miss: 미션 밖 블럭을 쏠 횟수); 결과 페이지를 돌려준다
        private static string Win(Live live, string start = Round, int miss = 0)
        {
            // The screen taken right after the start input shows the shuffled letter for each
            // block of the new round.
            Dictionary<char, int> b = Blocks(live.Screen(start));
            // The first block number without a letter serves as the miss target; First throws if
            // every one of the 12 blocks shows a letter.
            int other = Enumerable.Range(0, 12).First(i => !b.ContainsValue(i));
            // Placed has to come first so that the clicks land on laid-out blocks; misses go
            // before the letters, and the 7-second wait reaches the result page.
            return live.Screen(Placed + string.Concat(Enumerable.Repeat(Shot(other), miss)) + string.Concat("*GUNPOWER".Select(c => Shot(b[c]))) + "wait 7\n");
        }

        /// <summary>
        /// Joins each row's rank and name with a trailing space, e.g. "1 KILO "; with no rows the
        /// result is "".
        /// </summary>
        private static string Rows(string screen) =>
            string.Concat(screen.Split('\n').Where(l => l.StartsWith(Row + ": ") || l.StartsWith(Row + "/Child 0: ")).Select(l => l.Substring(l.IndexOf(": ") + 2) + " "));

        /// <summary>
        /// Covers the first start: it shows the ready page, it quits when left idle, and it builds
        /// the ranking whether the file is missing or unreadable.
        /// </summary>
        [Fact]
        public void StartShowsTheReadyPageAndMakesTheRankingWhenMissingOrUnreadable()
        {
            using (var run = new PlayerRun())
            {
                // Two explicit screens give sections 0 and 1; everything printed after the second,
                // through the 301-second wait, forms section 2.
                string[] s = run.Screens(Main, "wait 0.1\nscreen\nkey UpArrow\nscreen\nwait 301\n");
                Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[0]);
                Assert.Matches(CallSign, Plain(s[0]));
                Assert.Contains("on ShooterPanel/Select Key Image", s[1]); // 다이얼
                Assert.EndsWith("quit\n", s[2]);
                string rank = Path.Combine(run.DataDir, "Output", "rank103");
                // Whitespace is removed so that only the JSON content is compared, not its layout.
                Assert.Equal("{\"idx\":0,\"solo\":[],\"top\":[]}", Regex.Replace(Singleton<LibAES256>.Instance.Read(rank), @"\s", ""));
                // Overwrites the encrypted file with plain text, so the next start has to cope
                // with a file it cannot read.
                File.WriteAllText(rank, "not a ranking");
                run.Play(Main, "wait 0.1\n");
                Assert.Contains("\"solo\": []", Singleton<LibAES256>.Instance.Read(rank));
            }
        }

        /// <summary>
        /// Covers name entry: dial keys pick letters, 9 deletes, 11 adds a space, the name stops at
        /// eight letters, and the cube restores a default name.
        /// </summary>
        [Fact]
        public void NameEntryByDialKeysBackspaceSpaceAndTheCube()
        {
            // Agree에서 U: 다이얼 10, L: 9 (지우기); U U: 3 (GHI), R R: 5 (MNO), D D: 11 (띄우기); M은 글자, S는 확정
            string[] s = Screens("wait 0.1\n" + Keys("U L S S S S S S S S") + "screen\n" + Keys("U U M R R M M M D D S") + "screen\n" +
                                 Keys("L L S") + "screen\n" + Keys("U M S M S M S M S M S M S M") + "screen\n" +
                                 Keys("U U U") + "screen\n" + Keys("S") + "screen\n" + Keys("D D D D R D S") + "wait 0.1\nscreen\n");
            // After the deletes, the field prints no Dummy Text line at all.
            Assert.DoesNotContain("Dummy Text", s[0]);
            // The colored span marks the current cursor position, which here is the space after
            // "GO".
            Assert.Contains("Dummy Text: GO<color=#BFFF55> </color>\n", s[1]);
            Assert.Contains("Dummy Text: G<color=#BFFF55>O</color>\n", s[2]);
            Assert.Contains("Dummy Text: GOPPPPPP\n", s[3]); // 여덟 글자까지
            // Three UpArrow presses from the last dial step move the selection onto the cube.
            Assert.Contains("on ShooterPanel/Cube Image/Cube Select Image", s[4]);
            // Confirming the cube puts a default call-sign name back into the field.
            Assert.Matches(CallSign, Plain(s[5]));
            // The final keys leave the ready page and start the round, so both the shoot panel and
            // the stand-by notice are on.
            Assert.Contains("on PlayerUI/ShootPanel", s[6]);
            Assert.Contains("on NotifyPanel", s[6]);
        }

        /// <summary>
        /// Covers a won round: the stand-by notice, the bullet count, one miss, and the result
        /// page's time, penalty and rank.
        /// </summary>
        [Fact]
        public void ARoundOfTheLettersInOrderCompletesTheMission()
        {
            using (var run = new PlayerRun())
            using (var live = new Live(run))
            {
                // A tenth of a second after Return, the stand-by notice and its box timer are
                // showing.
                string standBy = live.Screen("wait 0.1\nkey Return\nwait 0.1\n");
                Assert.Contains("on NotifyPanel", standBy);
                Assert.Contains("on BoxTimerText", standBy);
                // At 3 seconds after Return the stand-by is over and the round shows 20 bullets.
                string round = live.Screen("wait 2.9\n");
                Assert.DoesNotContain("on NotifyPanel", round);
                Assert.Contains("PlayerUI/ShootPanel/ShootCountUI/Text: 20\n", round);
                Dictionary<char, int> b = Blocks(round);
                // The nine distinct letters of "*GUNPOWER", sorted, confirm which blocks carry
                // mission letters.
                Assert.Equal("*EGNOPRUW", string.Concat(b.Keys.OrderBy(c => c)));
                int other = Enumerable.Range(0, 12).First(i => !b.ContainsValue(i));
                // 미션 밖 블럭 하나 (miss), 그리고 *GUNPOWER
                string end = live.Screen(Placed + Shot(b['*']) + Shot(other) + string.Concat("GUNPOWER".Select(c => Shot(b[c]))) + "wait 0.1\n");
                Assert.Contains("ShootCountUI/Text: 10\n", end);
                Assert.Contains("on NotifyPanel", end);
                Assert.Contains($"PrefabBlock_{b['R']}/Block Image: [block_00]", end);
                // Reads the five timer digits as hundredths; e.g. digits 0,1,2,3,4 give 1234,
                // times 10 gives 12340 ms.
                int ms = int.Parse(string.Concat(Enumerable.Range(0, 5).Select(i => Regex.Match(end, $"TimerCount/Child {i}: (\\d)").Groups[1].Value))) * 10;
                string result = live.Screen("wait 7\n");
                // One miss adds 3000 ms; e.g. 12340 + 3000 = 15340 ms, printed as "15.34".
                Assert.Contains(Top + $"Time Text: {(ms + 3000) * 0.001f:F2}\n", result); // 시간 + miss x nPanelty
                Assert.Contains(Top + "Hit Text: 9\n", result);
                Assert.Contains(Top + "Miss Text: 1\n", result);
                Assert.Contains(Top + "Total Text: 10\n", result);
                Assert.Contains(Top + "Penalty Text: + 3.00\n", result);
                Assert.Contains(Top + "Rank Text: 1\n", result);
            }
        }

        /// <summary>
        /// Covers the ranking: the solo tab lists every run, the top tab keeps each name's best,
        /// failed rounds are left out, and the ranking is reread on the next start.
        /// </summary>
        [Fact]
        public void TheResultRanksSoloAndBestPerNameLeavesFailsOutAndKeepsTheRankingEncrypted()
        {
            using (var run = new PlayerRun())
            {
                string name;
                using (var live = new Live(run))
                {
                    // Takes the player's name from the first row instead of fixing it, because the
                    // default name varies.
                    string first = Win(live);
                    name = Regex.Match(first, Regex.Escape(Row) + "/Child 0: (.+)").Groups[1].Value;
                    // S on the result page leads back to the ready page, and Round starts the next
                    // round from there.
                    string second = Win(live, Keys("S") + Round);
                    Assert.Equal($"1 {name} 2 {name} ", Rows(second));
                    // Rank 1 or 2, depending on whether the second time beat the first.
                    Assert.Matches(Top + "Rank Text: [12]\n", second);
                    // DownArrow switches to the top tab, which holds one row per name.
                    string top = live.Screen(Keys("D"));
                    Assert.Contains("on GameResult/Rank Background/TabBackground//Child 1/Child 1", top);
                    Assert.Equal($"1 {name} ", Rows(top)); // 이름마다 가장 좋은 기록
                    // 실패한 라운드는 순위에 들지 않는다
                    string failed = live.Screen(Keys("U S") + Round + SM);
                    Assert.Contains(Top + "Rank Text: -\n", failed);
                    Assert.Equal($"1 {name} 2 {name} ", Rows(failed));
                    // R S on the result page quits the player, which ends the run so the file can
                    // be read.
                    Assert.EndsWith("quit\n", live.End(Keys("R S") + "wait 1\n"));
                }
                string rank = Path.Combine(run.DataDir, "Output", "rank103");
                // The file as read from disk does not hold the name as plain text.
                Assert.DoesNotContain(name, File.ReadAllText(rank));
                using (var live = new Live(run))
                {
                    // 다음 시작에서 다시 읽는다; 빈 이름은 GUEST로 순위에 든다
                    string guest = Win(live, "wait 0.1\n" + Keys("U L S S S S S S S S R D S") + "wait 3\n");
                    // The guest's time can fall before, between or after the two earlier times, so
                    // all three orders are accepted.
                    Assert.Matches($"^(1 {name} 2 {name} 3 GUEST|1 {name} 2 GUEST 3 {name}|1 GUEST 2 {name} 3 {name}) $", Rows(guest));
                }
            }
        }

        /// <summary>
        /// Covers the reset prompt on the result page: Close keeps the seeded ranking, Ok clears
        /// both the rows and the file.
        /// </summary>
        [Fact]
        public void BackAsksToResetTheRankingOkClearsItAndCloseKeepsIt()
        {
            using (var run = new PlayerRun())
            {
                // Seeds a ranking with one KILO record in both lists before the player starts, so
                // the rows have something to clear.
                string rank = Path.Combine(run.DataDir, "Output", "rank103");
                Directory.CreateDirectory(Path.GetDirectoryName(rank));
                string rec = "{\"name\":\"KILO\",\"time\":5000,\"hit\":9,\"miss\":0,\"penalty\":3000,\"bullet\":9,\"index\":1}";
                Singleton<LibAES256>.Instance.Write(rank, "{\"idx\":1,\"solo\":[" + rec + "],\"top\":[" + rec + "]}");
                // Three sections: the prompt, the page after Close, and the page after Ok.
                string[] s = run.Screens(Main, Round + SM + Keys("L S") + "screen\n" + Keys("R S") + "screen\n" +
                                               Keys("S S") + "screen\n");
                Assert.Contains("NoticeUIPanel/Short Notice/Short InfoText: WOULD YOU LIKE TO RESET THE RANKING?", s[0]);
                Assert.DoesNotContain("on GameResult\n", s[0]);
                Assert.Equal("1 KILO ", Rows(s[1])); // Close
                Assert.DoesNotContain("on NoticeUIPanel\n", s[1]);
                Assert.Equal("", Rows(s[2])); // Ok
                Assert.Contains("on GameResult\n", s[2]);
                Assert.Contains("\"solo\": []", Singleton<LibAES256>.Instance.Read(rank));
            }
        }

        /// <summary>
        /// Covers the play-again buttons: S on the result page shows the three buttons, back
        /// returns to the last result, home quits.
        /// </summary>
        [Fact]
        public void PlayAgainShowsThreeButtonsWhoseBackShowsTheLastResultAndHomeQuits()
        {
            string[] s = Screens(Round + SM + Keys("S") + "wait 0.1\nscreen\n" + Keys("L S") + "wait 0.1\nscreen\n" +
                                 Keys("R S") + "wait 1\n");
            Assert.Contains("on ShooterPanel/ThreeBtn\n", s[0]);
            Assert.Contains("on ShooterPanel/ThreeBtn/Child 1/Child 0", s[0]);
            Assert.DoesNotContain("on GameResult\n", s[0]);
            Assert.Contains("on GameResult\n", s[1]);
            Assert.DoesNotContain("on ShooterPanel\n", s[1]);
            Assert.EndsWith("quit\n", s[2]);
        }

        /// <summary>
        /// Covers each way a round fails (a wrong letter, no bullets left, the time limit, the
        /// menu's Clear, SM) and CP quitting, all in one player session.
        /// </summary>
        [Fact]
        public void AWrongLetterNoBulletsLeftTheTimeLimitClearAndSMFailTheRoundAndCPQuits()
        {
            // From the result page, two Returns start the next round, and 3 seconds covers its
            // stand-by.
            const string again = "key Return\nkey Return\nwait 3\n";
            using (var run = new PlayerRun())
            using (var live = new Live(run))
            {
                Dictionary<char, int> b = Blocks(live.Screen(Round));
                // U comes right after *, out of order, so the round fails and the hit count shows
                // "-".
                Assert.Contains(Top + "Hit Text: -\n", live.Screen(Placed + Shot(b['*']) + Shot(b['U']) + "wait 6.5\n"));
                // 1000,1800 lies off the row Placed lays out (the last block ends at x 940, y
                // 160), so the 20 clicks only spend bullets.
                string noBullets = again + string.Concat(Enumerable.Repeat("click 1000 1800\n", 20)) + "wait 0.1\n";
                Assert.Contains("ShootCountUI/Text: 0\n", live.Screen(noBullets));
                Assert.Contains(Top + "Hit Text: -\n", live.Screen("wait 3.5\n"));
                // Waiting out 100 seconds runs the timer to its limit, so the first digit reads 1.
                string timeOut = live.Screen(again + "wait 100\n");
                Assert.Contains("TimerCount/Child 0: 1\n", timeOut); // 100.00
                Assert.Contains("on NotifyPanel", timeOut);
                Assert.Contains(Top + "Hit Text: -\n", live.Screen("wait 3.5\n"));
                Assert.Contains(Top + "Hit Text: -\n", live.Screen(again + Keys("S S") + "wait 3.5\n")); // 메뉴의 Clear
                Assert.Contains(Top + "Hit Text: -\n", live.Screen(again + SM));
                Assert.EndsWith("quit\n", live.End(again + Keys("S R S") + "wait 1\n")); // 메뉴의 CP
            }
        }

        /// <summary>
        /// Covers a round that ends on a failure: a wrong letter on the last bullet, or SM right
        /// after a wrong letter, brings up the result page once and without the notice.
        /// </summary>
        [Fact]
        public void ARoundFailedByTheLastBulletOnAWrongLetterOrBySMAfterOneEndsOnce()
        {
            using (var run = new PlayerRun())
            using (var live = new Live(run))
            {
                // 마지막 탄이 틀린 글자: 결과 페이지가 알림 없이 키를 받는다
                Dictionary<char, int> b = Blocks(live.Screen(Round));
                // Nineteen off-target clicks spend all but one bullet; the twentieth hits the
                // wrong letter.
                string last = live.Screen(Placed + string.Concat(Enumerable.Repeat("click 1000 1800\n", 19)) + Shot(b['U']) + "wait 6.5\n");
                Assert.Contains("on GameResult\n", last);
                Assert.DoesNotContain("on NotifyPanel", last);
                // 틀린 글자 바로 뒤의 SM
                b = Blocks(live.Screen("key Return\nkey Return\nwait 3\n"));
                string sm = live.Screen(Shot(b['U']) + "key LeftAlt LeftControl\nwait 6.5\n");
                Assert.Contains("on GameResult\n", sm);
                Assert.DoesNotContain("on NotifyPanel", sm);
                // The result page still takes keys: S goes on to the shooter panel.
                Assert.Contains("on ShooterPanel\n", live.Screen(Keys("S") + "wait 0.1\n"));
            }
        }

        /// <summary>
        /// Each call gets a fresh data folder, so these tests start with no ranking.
        /// </summary>
        private static string[] Screens(string input) => PlayerRun.ScreensOf(Main, input);

        /// <summary>The player run live: the blocks are shuffled every round, so the shots follow what `screen` shows.</summary>
        private sealed class Live : IDisposable
        {
            /// <summary>
            /// Kept running across Screen calls so that rounds, the name and the ranking carry over
            /// between screens.
            /// </summary>
            private readonly Process process;

            /// <summary>
            /// Same start as PlayerRun.Play; it uses the run's DataDir, so a second Live on the
            /// same run sees the first one's ranking.
            /// </summary>
            public Live(PlayerRun run)
            {
                var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" {Main}")
                {
                    WorkingDirectory = run.DataDir,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                psi.Environment["PROGRAM_DATA_DIR"] = run.DataDir;
                process = Process.Start(psi);
                // Standard error is read and discarded, so a full error pipe cannot stall the
                // player.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
            }

            /// <summary>Plays the input, then prints the screen and returns it.</summary>
            public string Screen(string input)
            {
                // The trailing "screen" makes the player print a section ending with "--", which
                // the loop below waits for.
                process.StandardInput.Write(input + "screen\n");
                process.StandardInput.Flush();
                var sb = new StringBuilder();
                string line;
                // Stops at the "--" line or at end of output; if the player exits first, this
                // returns only what it printed.
                while ((line = process.StandardOutput.ReadLine()) != null && line != "--")
                    sb.Append(line).Append('\n');
                return sb.ToString();
            }

            /// <summary>Plays the input to its end; returns what the player printed.</summary>
            public string End(string input)
            {
                // Closing input ends the script; reading all output before WaitForExit keeps a
                // full output pipe from blocking the exit.
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                string rest = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return rest;
            }

            public void Dispose()
            {
                // Kills the player when a test stops before End.
                if (!process.HasExited) process.Kill();
                process.Dispose();
            }
        }
    }
}
