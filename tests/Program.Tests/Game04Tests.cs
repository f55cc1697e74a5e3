/*
 * Runs Game04MainScript end to end through PlayerRun with scripted input (wait, key, click, place,
 * screen) and asserts on the captured screen texts. Each screen command gives one array element,
 * and one more element holds what follows the last screen, which is where the quit line appears.
 * The constants Round, Plates and End are joined into longer scripts.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    public class Game04Tests
    {
        private const string Main = "Game04MainScript";
        // 라운드 시작: 준비 페이지에서 S, StandBy 2초
        private const string Round = "wait 0.1\nkey Return\nwait 3\n";
        /// <summary>
        /// Each plate is 100 square with its center at (x + 50, 150), so the click at (50, 1800)
        /// used below lands on none of them.
        /// </summary>
        private const string Plates = "place TargetPlate_1Point 100 100 100 100\nplace TargetPlate_7Point 300 100 100 100\n" +
                                      "place TargetPlate_11Point 500 100 100 100\nplace Boar 700 100 100 100\n";
        // 라운드를 SM으로 끝내고 결과 페이지까지
        private const string End = "key LeftAlt LeftControl\nwait 1.5\n";

        private static string[] Screens(string input) => PlayerRun.ScreensOf(Main, input);

        [Fact]
        public void StartShowsTheReadyPageAndQuitsAfterFiveIdleMinutes()
        {
            // No quit at 299.1 s but one by 301.1 s brackets the idle timeout.
            string[] s = Screens("wait 0.1\nscreen\nwait 299\nscreen\nwait 2\n");
            Assert.Contains("on ShooterPanel/TwoBtn\n", s[0]);
            Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[0]);
            Assert.DoesNotContain("quit", s[1]);
            Assert.EndsWith("quit\n", s[2]);
        }

        [Fact]
        public void ARoundScoresEachPlateItsPointsCountsMissesAndEndsAtTheBulletLimit()
        {
            // StandBy 중의 클릭은 무시; 1 + 7 + 11점, 동물(Boar)은 깜빡일 뿐, 빈 곳은 miss
            string[] s = Screens("wait 0.1\nkey Return\nclick 50 1800\nscreen\nwait 3\n" + Plates +
                                 "click 150 150\nclick 350 150\nclick 550 150\nclick 750 150\nclick 50 1800\nscreen\n" +
                                 "click 50 1800\nclick 50 1800\nclick 50 1800\nclick 50 1800\nscreen\nclick 50 1800\nwait 1.5\nscreen\n");
            Assert.Contains("on NotifyPanel", s[0]);
            Assert.Contains("BulletCountUI: 10   /   10", s[0]);
            // Five shots after StandBy leave 5 of 10, so the Boar spends a bullet, while 19 = 1 +
            // 7 + 11 shows it scores nothing.
            Assert.Contains("BulletCountUI: 5   /   10", s[1]);
            Assert.Contains("ScoreCountUI/Child 0: 19\n", s[1]);
            Assert.Contains("BulletCountUI: 1   /   10", s[2]);
            Assert.DoesNotContain("on GameResult", s[2]);
            // The six misses are the empty clicks after StandBy (1 + 4 + 1); neither the Boar nor
            // the StandBy click counts.
            Assert.Contains("GameResult/Text Object: 13\n", s[3]); // 19 - 6 misses x nPanelty(1)
        }

        [Fact]
        public void ARoundEndsAtTheTimeLimitOnSMOnClearAndQuitsOnCP()
        {
            // Round spans 3.1 s; the result is still hidden 57 s later and shows within 5 s more.
            string[] timeout = Screens(Round + "wait 57\nscreen\nwait 5\nscreen\n");
            Assert.DoesNotContain("on GameResult", timeout[0]);
            Assert.Contains("GameResult/Text Object: 0\n", timeout[1]);

            Assert.Contains("GameResult/Text Object: 0\n", Screens(Round + End + "screen\n")[0]);

            // S: 메뉴, S: Clear
            string[] clear = Screens(Round + "key Return\nscreen\nkey Return\nwait 1.5\nscreen\n");
            Assert.Contains("Clear Button/Clear Select Image", clear[0]);
            Assert.Contains("GameResult/Text Object: 0\n", clear[1]);

            // From the menu, RightArrow leaves Clear and Return there quits.
            Assert.EndsWith("quit\n", Screens(Round + "key Return\nkey RightArrow\nkey Return\nwait 1\n")[0]);
        }

        [Fact]
        public void TheResultPageReviewsTheTargetOnBackAndReturnsOnBackAgainAndHomeQuits()
        {
            string[] s = Screens(Round + Plates + "click 550 150\n" + End + "screen\nkey LeftArrow\nkey Return\nwait 0.1\nscreen\n" +
                                 "key Return\nwait 0.1\nscreen\nkey RightArrow\nkey RightArrow\nkey Return\nwait 1\n");
            Assert.Contains("GameResult/Text Object: 11\n", s[0]);
            // Back hides the result and shows the ShootPanel's own three buttons; Return there
            // comes back with Child 0 selected, so two RightArrows and Return quit.
            Assert.Contains("on PlayerUI/ShootPanel/ThreeBtn/Child 0/Child 0", s[1]);
            Assert.DoesNotContain("on GameResult", s[1]);
            Assert.Contains("on GameResult/ThreeBtn/Child 0/Child 0", s[2]);
            Assert.DoesNotContain("on PlayerUI/ShootPanel", s[2]);
            Assert.EndsWith("quit\n", s[3]);
        }

        [Fact]
        public void PlayingAgainShowsThreeButtonsWhoseBackShowsTheLastResult()
        {
            string[] s = Screens(Round + Plates + "click 350 150\n" + End + "key Return\nwait 0.1\nscreen\n" +
                                 "key LeftArrow\nkey Return\nwait 0.1\nscreen\n");
            // Return on the result opens a ready page that now has three buttons, with Child 1
            // selected.
            Assert.Contains("on ShooterPanel/ThreeBtn\n", s[0]);
            Assert.Contains("on ShooterPanel/ThreeBtn/Child 1/Child 0", s[0]);
            Assert.DoesNotContain("on GameResult", s[0]);
            Assert.Contains("GameResult/Text Object: 7\n", s[1]);
            Assert.DoesNotContain("on ShooterPanel", s[1]);
        }

        [Fact]
        public void SavedSettingsCountingHitsEndTheRoundAtTheHitLimitCountingEachHitOnce()
        {
            using (var run = new PlayerRun())
            {
                Directory.CreateDirectory(Path.Combine(run.DataDir, "Output"));
                string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "setting_game4"));
                // Both patterns allow whitespace and rewrite only the first array element, so the
                // shipped file must begin nLimitBulletCount with 10 and bIsToBulletUsed with true,
                // or the copy keeps the shipped values.
                string saved = Regex.Replace(shipped, "\"nLimitBulletCount\"\\s*:\\s*\\[\\s*10", "\"nLimitBulletCount\":[2");
                File.WriteAllText(Path.Combine(run.DataDir, "Output", "setting_game4"),
                    Regex.Replace(saved, "\"bIsToBulletUsed\"\\s*:\\s*\\[\\s*true", "\"bIsToBulletUsed\":[false"));
                string[] s = run.Screens(Main, Round + Plates + "click 350 150\nclick 50 1800\nclick 50 1800\nscreen\n" +
                                               "click 550 150\nwait 1.5\nscreen\n");
                // One hit and two misses leave 1 of 2, so with bIsToBulletUsed false only the hit
                // spent a bullet.
                Assert.Contains("BulletCountUI: 1   /   2", s[0]);
                Assert.DoesNotContain("on NotifyPanel", s[0]);
                Assert.Contains("GameResult/Text Object: 16\n", s[1]); // 7 + 11 - 2 misses
            }
        }
    }
}
