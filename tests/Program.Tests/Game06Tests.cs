using Xunit;

namespace Program.Tests
{
    public class Game06Tests
    {
        [Fact]
        public void StartShowsTheReadyPage()
        {
            using (var run = new PlayerRun())
            {
                string[] s = run.Screens("Game06MainScript", "wait 0.1\nscreen\n");
                Assert.Contains("on ShooterPanel/TwoBtn/Child 1/Child 0", s[0]);
            }
        }
    }
}
