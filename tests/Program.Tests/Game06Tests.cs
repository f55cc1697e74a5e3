/*
 * Runs Game06MainScript through PlayerRun with scripted input and checks the captured screens, and
 * in one test runs the engine in-process to read the recorded level. Misses cost one point each,
 * as 10 - 9 = 1 shows, and the 1Point plate counts as a miss. One test saves a changed copy of the
 * shipped settings under Output before playing.
 */
using System.IO;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// xUnit runs this collection with parallelization disabled, so its tests do not overlap others
    /// while one of them sets the static MHFileManager.DocumentsPath and reads static
    /// Game06DataUtil data.
    /// </summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    [Collection("engine")]
    public class Game06Tests
    {
        private const string Main = "Game06MainScript";
        // 라운드 시작: 준비 페이지에서 S, StandBy 2초
        private const string Round = "wait 0.1\nkey Return\nwait 3\n";
        /// <summary>
        /// Plates are 100 square with centers at (x + 50, 150), from the 10-point plate at x 100 to
        /// the 1-point plate at x 900.
        /// </summary>
        private const string Plates = "place TargetPlate_10Point 100 100 100 100\nplace TargetPlate_9Point 300 100 100 100\n" +
                                      "place TargetPlate_8Point 500 100 100 100\nplace TargetPlate_7Point 700 100 100 100\n" +
                                      "place TargetPlate_1Point 900 100 100 100\n";

        private static string[] Screens(string input) => PlayerRun.ScreensOf(Main, input);

        [Fact]
        public void StartShowsTheReadyPageWithAgreeSelectedAndQuitsAfterFiveIdleMinutes()
        {
            string[] s = Screens("wait 0.1\nscreen\nwait 299\nscreen\nwait 2\n");
            Assert.Contains("on ShooterPanel/TwoBtn\n", s[0]);
            Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[0]);
            Assert.DoesNotContain("quit", s[1]);
            Assert.EndsWith("quit\n", s[2]);
        }

        [Fact]
        public void KeypadMovesTheSelectionStartsOnAgreeAndQuitsOnTheOther()
        {
            // RightArrow moves off Agree to Child 0 and LeftArrow comes back; Return on Agree then
            // starts StandBy with all ten bullets.
            string[] s = Screens("wait 0.1\nkey RightArrow\nscreen\nkey LeftArrow\nscreen\nkey Return\nwait 0.1\nscreen\n");
            Assert.Contains("on ShooterPanel/TwoBtn/Child 0/Child 0", s[0]);
            Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[1]);
            Assert.Contains("on NotifyPanel", s[2]);
            Assert.Contains("PlayerUI/ShootPanel/BulletCountUI: 10   /   10", s[2]);

            // From the start LeftArrow also reaches the other button, and Return there quits.
            Assert.EndsWith("quit\n", Screens("wait 0.1\nkey LeftArrow\nkey Return\nwait 1\n")[0]);
        }

        [Fact]
        public void ARoundScoresPlatesCountsMissesAndEndsAtTheBulletLimit()
        {
            // 10점, 인질(miss), 빈 곳(miss): 10 - 2 x nPanelty(1) = 8
            string[] s = Screens(Round + Plates + "click 150 150\nclick 950 150\nclick 50 1800\nscreen\n" +
                                 "click 50 1800\nclick 50 1800\nclick 50 1800\nclick 50 1800\nclick 50 1800\nclick 50 1800\nscreen\n" +
                                 "click 50 1800\nwait 1.5\nscreen\n");
            // The 10 plate, the 1Point plate and an empty spot spend three bullets, leaving 7 of
            // 10.
            Assert.Contains("BulletCountUI: 7   /   10", s[0]);
            Assert.Contains("BulletCountUI: 1   /   10", s[1]);
            Assert.DoesNotContain("on GameResult", s[1]);
            // The nine misses are the 1Point plate and eight empty clicks (1 + 6 + 1).
            Assert.Contains("GameResult/Text Object: 1\n", s[2]); // 10 - 9 misses
        }

        [Fact]
        public void EachPlateScoresItsTargetPoint()
        {
            // 10 + 9 + 8 + 7 (nTargetPoint [0], [1], [3], [2]) 그리고 SM으로 끝
            string[] s = Screens(Round + Plates + "click 150 150\nclick 350 150\nclick 550 150\nclick 750 150\n" +
                                 "key LeftAlt LeftControl\nwait 1.5\nscreen\n");
            // Four hits and no misses: 10 + 9 + 8 + 7 = 34.
            Assert.Contains("GameResult/Text Object: 34\n", s[0]);
        }

        [Fact]
        public void ARoundEndsAtTheTimeLimitOnClearAndQuitsOnCP()
        {
            string[] timeout = Screens(Round + "wait 57\nscreen\nwait 5\nscreen\n");
            Assert.DoesNotContain("on GameResult", timeout[0]);
            Assert.Contains("on GameResult", timeout[1]);

            // S: 메뉴, S: Clear
            string[] clear = Screens(Round + "key Return\nscreen\nkey Return\nwait 1.5\nscreen\n");
            // Return during a round opens the menu with Clear selected; Return on Clear ends the
            // round at 0.
            Assert.Contains("Clear Button/Clear Select Image", clear[0]);
            Assert.Contains("GameResult/Text Object: 0\n", clear[1]);

            Assert.EndsWith("quit\n", Screens(Round + "key Return\nkey RightArrow\nkey Return\nwait 1\n")[0]);
        }

        [Fact]
        public void TheResultPagePlaysAgainWithThreeButtonsWhoseBackShowsTheLastResultAndHomeQuits()
        {
            // After a round ends at 0, Return shows the three-button ready page; Back there shows
            // that result again, and RightArrow with Return quits.
            string[] s = Screens(Round + "key LeftAlt LeftControl\nwait 1.5\nkey Return\nwait 0.1\nscreen\n" +
                                 "key LeftArrow\nkey Return\nwait 0.1\nscreen\nkey RightArrow\nkey Return\nwait 1\n");
            Assert.Contains("on ShooterPanel/ThreeBtn\n", s[0]);
            Assert.Contains("on ShooterPanel/ThreeBtn/Child 1/Child 0", s[0]);
            Assert.Contains("GameResult/Text Object: 0\n", s[1]);
            Assert.DoesNotContain("on ShooterPanel", s[1]);
            Assert.EndsWith("quit\n", s[2]);
        }

        [Fact]
        public void TheLevelIsTheFirstGradeWhoseLevelPointTheScoreReaches()
        {
            // 엔진 안에서 직접: 34점 (100, 97, ... 13 중 첫 번째로 넘는 것은 [22] = 34)
            using (var run = new PlayerRun())
            {
                // Player.Run is called directly, so DocumentsPath must point at this run's folder
                // first; its output goes to a StringWriter that is never read.
                MHFileManager.DocumentsPath = run.DataDir;
                StandIn.Player.Run(Main, new StringReader(Round + Plates + "click 150 150\nclick 350 150\nclick 550 150\nclick 750 150\n" +
                    "key LeftAlt LeftControl\nwait 1.5\n"), new StringWriter());
                // 34 first reaches the grade table at index 22, so [0][0] holds level 23, one past
                // that index, and [0][5] holds the score.
                Assert.Equal(new[] { 23f, 34f }, new[] { Game06DataUtil.m_listPushData[0][0], Game06DataUtil.m_listPushData[0][5] });
            }
        }

        [Fact]
        public void SavedSettingsAreReadBeforeTheShippedOnes()
        {
            using (var run = new PlayerRun())
            {
                Directory.CreateDirectory(Path.Combine(run.DataDir, "Output"));
                string shipped = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", "setting_game6"));
                File.WriteAllText(Path.Combine(run.DataDir, "Output", "setting_game6"),
                    System.Text.RegularExpressions.Regex.Replace(shipped, "\"nLimitBulletCount\"\\s*:\\s*\\[\\s*10", "\"nLimitBulletCount\":[2"));
                // Two empty clicks use both bullets, and 0 - 2 x 1 gives -2, so the score can go
                // below zero.
                string[] s = run.Screens(Main, Round + "screen\nclick 50 1800\nclick 50 1800\nwait 1.5\nscreen\n");
                Assert.Contains("BulletCountUI: 2   /   2", s[0]);
                Assert.Contains("GameResult/Text Object: -2\n", s[1]);
            }
        }
    }
}
