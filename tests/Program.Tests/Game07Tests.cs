/*
 * Runs Game07MainScript through PlayerRun, where each shot after StandBy becomes a numbered row of
 * the result list with two times and HIT or MISS, and the best row is marked. A click at (500,
 * 500) hits the plate that Round places, and one at (100, 100) misses. Tests write Settings JSON
 * to Output/setting_game7 before playing, and Return on Agree also writes that file. Rows are
 * matched with regular expressions, and other screen parts with Contains.
 */
using System.IO;
using Xunit;

namespace Program.Tests
{
    public class Game07Tests
    {
        private const string Main = "Game07MainScript";
        // a row of the result list: its texts are number, time, split, HIT/MISS; its Compare Image up/down/same or best
        private const string Row = "ResultData(Clone)/DataList";
        // S on Agree, StandBy, then the round runs with a plate placed over (400, 400)-(600, 600)
        private const string Round = "wait 0.1\nkey Return\nwait 3.5\nplace TargetPlate 400 400 200 200\n";

        /// <summary>
        /// Gives compact JSON, e.g. Settings(2, true) has "nLimitBulletCount":[2] and
        /// "bIsToBulletUsed":[true]; the other keys stay fixed, with nPanelty at 0.
        /// </summary>
        private static string Settings(int limit, bool bulletUsed) =>
            "{\"nLimitTime\":60,\"nLimitBulletCount\":[" + limit + "],\"bIsToBulletUsed\":[" + (bulletUsed ? "true" : "false") +
            "],\"bIsSoonBullet\":[false],\"fSoonBulletTime\":3,\"bIsHitEffect\":true,\"nPanelty\":0}";

        [Fact]
        public void StartShowsTheReadyPageAndFiveIdleMinutesQuit()
        {
            using (var run = new PlayerRun())
            {
                string[] s = run.Screens(Main, "wait 0.1\nscreen\nwait 299\nscreen\nwait 2\n");
                Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[0]);
                Assert.Contains("on ShooterPanel/TwoBtn", s[1]);
                // The text after the last screen must be exactly the quit line.
                Assert.Equal("quit\n", s[2]);
            }
        }

        [Fact]
        public void ARoundIgnoresShotsDuringStandByThenRecordsEveryShot()
        {
            using (var run = new PlayerRun())
            {
                // A click 0.5 s into StandBy leaves no row; afterwards a miss and then a hit
                // become rows 01 and 02.
                string[] s = run.Screens(Main, "wait 0.1\nkey Return\nwait 0.5\nclick 500 500\nscreen\nwait 3\n" +
                    "place TargetPlate 400 400 200 200\nclick 100 100\nclick 500 500\nscreen\nkey LeftAlt LeftControl\nwait 3.1\nscreen\n");
                Assert.Contains("on NotifyPanel", s[0]);
                Assert.Contains("on BoxTimerText", s[0]);
                Assert.DoesNotContain(Row, s[0]);
                // A row prints its number, then two times with two decimals, then HIT or MISS; the
                // optional group allows one extra line between the number and the first time.
                Assert.Matches(@": 01\n(.*\n)?.*: \d+\.\d\d\n.*: \d+\.\d\d\n.*: MISS\n", s[1]);
                Assert.Matches(@": 02\n(.*\n)?.*: \d+\.\d\d\n.*: \d+\.\d\d\n.*: HIT\n", s[1]);
                // Both the miss and the hit spent a bullet, leaving 8 of 10.
                Assert.Contains("PlayerUI/ShootPanel/BulletCountUI: 8   /   10", s[1]);
                Assert.Contains("on GameResult", s[2]);
            }
        }

        [Fact]
        public void TheResultListsEveryShotMarksTheBestScrollsAndReviewsTheTarget()
        {
            using (var run = new PlayerRun())
            {
                // Shots go miss, hit, miss; the keys then scroll down and up, pick Back and
                // return, pick Retry, pick Back from the new ready page, and finally quit, with
                // one screen per step.
                string[] s = run.Screens(Main, Round + "click 100 100\nclick 500 500\nclick 100 100\nkey LeftAlt LeftControl\nwait 3.1\nscreen\n" +
                    "key DownArrow\nwait 0.1\nscreen\nkey UpArrow\nwait 0.1\nscreen\nkey LeftArrow\nkey Return\nwait 0.1\nscreen\n" +
                    "key Return\nwait 0.1\nscreen\nkey RightArrow\nkey Return\nwait 0.1\nscreen\nkey LeftArrow\nkey Return\nwait 0.1\nscreen\n" +
                    "key RightArrow\nkey Return\nwait 1\n");
                // number, time, split, up/down/same, HIT/MISS; the best (the one hit) marked
                Assert.Matches(@": 01\n(.*\n)?.*: \d+\.\d\d\n.*: \d+\.\d\d\n.*: MISS\n.*Compare Image: \[Game07ResultUp\]", s[0]);
                // Only the hit's row carries the Best compare image, and the Best Image object is
                // shown.
                Assert.Contains(Row + "/Compare Image: [Game07ResultBest]", s[0]);
                Assert.Contains("ResultData(Clone)/Best Image\n", s[0]);
                Assert.Matches(@"DataList.*: 03\n", s[0]);
                // The result arrives with Child 1 of its buttons selected.
                Assert.Contains("on GameResult/ThreeBtn/Child 1/Child 0", s[0]);
                // DownArrow scrolls the list and shows the up arrow; UpArrow scrolls back and
                // hides it.
                Assert.Contains("on GameResult/Up Arrow Background", s[1]);
                Assert.DoesNotContain("Up Arrow Background", s[2]);
                // Back reviews the target, Back again returns to the result
                Assert.Contains("on PlayerUI/ShootPanel/ThreeBtn/Child 0/Child 0", s[3]);
                Assert.DoesNotContain("on GameResult", s[3]);
                Assert.Contains("on GameResult/ThreeBtn/Child 0/Child 0", s[4]);
                // S on Retry: the ready page with three buttons, whose Back shows the last result; Home quits
                Assert.Contains("on ShooterPanel/ThreeBtn/Child 1/Child 0", s[5]);
                // Back from the retry ready page reopens the previous result, with its rows
                // through 03.
                Assert.Contains("on GameResult", s[6]);
                Assert.Matches(@"DataList.*: 03\n", s[6]);
                // From that result, one RightArrow and Return quit.
                Assert.Equal("quit\n", s[7]);
            }
        }

        [Fact]
        public void AgreeSavesTheSettingsAndTheNextStartReadsThemBack()
        {
            using (var run = new PlayerRun())
            {
                string saved = Path.Combine(run.DataDir, "Output", "setting_game7");
                // Return on Agree alone creates the file with the shipped limit of 10.
                run.Play(Main, "wait 0.1\nkey Return\nwait 0.1\n");
                Assert.Contains("\"nLimitBulletCount\":[10]", File.ReadAllText(saved));
                // Overwriting it sets a limit of 2 for the next run in the same DataDir.
                File.WriteAllText(saved, Settings(2, true));
                string[] s = run.Screens(Main, Round + "click 500 500\nscreen\nclick 100 100\nwait 3.1\nscreen\n");
                // One hit leaves 1 of 2; the following miss spends the last bullet and ends the
                // round.
                Assert.Contains("BulletCountUI: 1   /   2", s[0]);
                Assert.Contains("on GameResult", s[1]);
                Assert.Contains("\"nLimitBulletCount\":[2]", File.ReadAllText(saved));
            }
        }

        [Fact]
        public void WithoutBulletUsedOnlyHitsCountTowardTheLimit()
        {
            using (var run = new PlayerRun())
            {
                Directory.CreateDirectory(Path.Combine(run.DataDir, "Output"));
                // With limit 1 and no bullet use, two misses leave 1 of 1 and no result, and the
                // first hit ends the round.
                File.WriteAllText(Path.Combine(run.DataDir, "Output", "setting_game7"), Settings(1, false));
                string[] s = run.Screens(Main, Round + "click 100 100\nclick 100 100\nscreen\nclick 500 500\nwait 3.1\nscreen\n");
                Assert.Contains("BulletCountUI: 1   /   1", s[0]);
                Assert.DoesNotContain("on GameResult", s[0]);
                Assert.Contains("on GameResult", s[1]);
            }
        }

        [Fact]
        public void AShotOnTheMenuButtonIsNoRowOfTheResult()
        {
            // The menu button is placed over (900, 100)-(1000, 200), so the click at (950, 150)
            // lands on it.
            string[] s = PlayerRun.ScreensOf(Main, Round + "place PlayerUI/ShootPanel/Menu Buttons/Menu Button 900 100 100 100\n" +
                "click 950 150\nclick 500 500\nkey LeftAlt LeftControl\nwait 3.1\nscreen\n");
            // The later hit is row 01 and the best; the menu click adds no row 02.
            Assert.Matches(@"DataList: 01\n(.*\n)?.*: \d+\.\d\d\n.*: \d+\.\d\d\n.*: HIT\n.*Compare Image: \[Game07ResultBest\]", s[0]);
            Assert.DoesNotContain("DataList: 02", s[0]);
        }

        [Fact]
        public void TheReadyPagesArrowsShowTheOtherArrow()
        {
            // Down, Up, Down: at the bottom the up arrow comes back
            string[] s = PlayerRun.ScreensOf(Main, "wait 0.1\nplace ShooterPanel/Down Arrow 100 100 100 100\nplace ShooterPanel/Up Arrow 300 100 100 100\n" +
                "click 150 150\nclick 350 150\nwait 0.1\nclick 150 150\nwait 0.1\nscreen\nkey Return\nwait 0.1\nscreen\n");
            Assert.Contains("on ShooterPanel/Up Arrow Background\n", s[0]);
            // Return afterwards still starts StandBy, so the arrow clicks left Agree selected.
            Assert.Contains("on NotifyPanel", s[1]);
        }

        [Fact]
        public void TheKeysOfTheReadyPageAndOfTheRoundMenu()
        {
            using (var run = new PlayerRun())
            {
                // R moves to the other button; S there quits
                string[] s = run.Screens(Main, "wait 0.1\nkey RightArrow\nscreen\nkey Return\nwait 1\n");
                // RightArrow selects Child 0, and Child 1's highlight leaves the screen.
                Assert.Contains("on ShooterPanel/TwoBtn/Child 0/Child 0", s[0]);
                Assert.DoesNotContain("TwoBtn/Child 1/Child 0", s[0]);
                Assert.Equal("quit\n", s[1]);
                // S opens the menu, S on Clear ends the round
                s = run.Screens(Main, Round + "key Return\nscreen\nkey Return\nwait 3.1\nscreen\n");
                // The menu opens with Clear Select Image on, so Clear is selected first.
                Assert.Contains("on PlayerUI/ShootPanel/Menu Buttons/Menu Button/Clear Button/Clear Select Image", s[0]);
                Assert.Contains("on GameResult", s[1]);
                // R selects CP, S there quits
                s = run.Screens(Main, Round + "key Return\nkey RightArrow\nkey Return\nwait 1\n");
                Assert.Equal("quit\n", s[0]);
            }
        }
    }
}
