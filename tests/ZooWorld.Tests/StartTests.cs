/*
 * Drives the game through a test harness and checks what reaches the screen or game state: a fresh
 * start shows the login button, a guest login loads the first guide level rather than MainUI,
 * entering the city shows the gold and treasure passed in, a return from a level lists six
 * achievements, startup sets the Game Center flag, and an error reply opens a message box. Each
 * test starts from a harness call (Fresh and Start, EnterCity or EnterFromCity), then clicks and
 * advances frames before asserting.
 */
using System.Reflection;
using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>The start chain, from App.Init2 to LoginUI and on to MainUI or the tutorial level.</summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartLogsInAsGuestAndLoginRequestsTheTutorialLevel()
        {
            Game.Fresh();
            Game.Start();
            Assert.Contains("LoginBtn", Game.Screen);

            Game.Click(Game.LoginBtn);
            // Runs 300 frames so the login reply and scene change can finish before the level ID
            // is read.
            Game.Frames(300);

            Assert.Equal(ConfigManager.Instance.getDiscreteData(Discrete.GUIDE_LEVEL)[0], SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            Assert.DoesNotContain("MainUI", Game.Screen);
        }

        [Fact]
        public void PlayerWhoseTutorialIsDoneComesToMainUIWithTheServersGoldAndTreasure()
        {
            Game.EnterCity(4321, 87);

            string screen = Game.Screen;
            // The quotes keep a value from matching inside a longer number, so 87 cannot pass by
            // appearing within another figure.
            Assert.Contains("\"4321\"", screen);
            Assert.Contains("\"87\"", screen);
        }

        [Fact]
        public void BackInTheCityFromALevelAchievementUIListsEachAchievementOnce()
        {
            LevelRun.EnterFromCity();
            LevelRun.Click("Canvas/LevelUI/Panel/PauseBtn");
            LevelRun.Home("Canvas/PauseUI/HomeBtn");
            LevelRun.Click("Canvas/MainUI/Panel/AchievementBtn");
            Game.Frames(2);

            // Exactly six children are expected, so a list built again on return would raise the
            // count and fail.
            Assert.Equal(6, UnityHost.FindPath("Canvas/AchievementUI/Panel/Scroll/Viewport/Content").transform.childCount);
        }

        [Fact]
        public void TheStartSignsInToGameCenter()
        {
            Game.Fresh();
            Game.Start();

            IOSManager ios = Object.FindObjectOfType<IOSManager>();
            Assert.NotNull(ios);
            // GameCenterState is a private instance field, so it is read through reflection and
            // must be true after startup.
            Assert.True((bool)typeof(IOSManager).GetField("GameCenterState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ios));
        }

        [Fact]
        public void AnErrorReplyShowsTheErrorInAMessageBox()
        {
            Game.EnterCity();

            // The reply to this request is expected to carry error 1002, whose configured text
            // must then appear on screen.
            PersistentSingleton<NetManager>.Instance.sendLevelUpAnimalMessage(ConfigManager.Instance.species[0].id);
            Game.Frames(5);

            Assert.Contains("MessageBox", Game.Screen);
            Assert.Contains(ConfigManager.Instance.getError(1002), Game.Screen);
        }
    }
}
