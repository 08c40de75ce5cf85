using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallSpill.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StartOpensTheMainMenuWithLevelsOneToThreeUnlocked()
        {
            using (GameDriver driver = new GameDriver())
            {
                Assert.IsType<PressStartScreen>(driver.Top);

                driver.StartToMainMenu();

                Assert.True(UserData.isUnlocked(3));
                Assert.False(UserData.isUnlocked(4));
            }
        }

        [Fact]
        public void CancelOnTheStartScreenQuitsTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                bool exited = false;
                driver.Game.Exiting += (s, e) => exited = true;
                driver.Frames(40);

                driver.Press(Keys.Escape);

                Assert.True(exited);
            }
        }

        [Fact]
        public void ExitAsksAndQuitClosesTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                bool exited = false;
                driver.Game.Exiting += (s, e) => exited = true;

                driver.Choose(menu, 8);
                Assert.IsType<MessageBoxScreen>(driver.Top);
                driver.Frames(15);
                driver.Press(Keys.Enter);

                Assert.True(exited);
            }
        }
    }
}
