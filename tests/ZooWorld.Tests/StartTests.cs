using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>The start chain, from App.Init2 to LoginUI and on to MainUI or the tutorial level.</summary>
    public class StartTests
    {
        const string LoginBtn = "Canvas/LoginUI/Panel/LoginBtn";

        [Fact]
        public void FirstStartLogsInAsGuestAndLoginRequestsTheTutorialLevel()
        {
            Game.Fresh();
            Game.Start();
            Assert.Contains("LoginBtn", Game.Screen);

            Game.Click(LoginBtn);
            Game.Frames(300);

            Assert.Equal(ConfigManager.Instance.getDiscreteData(Discrete.GUIDE_LEVEL)[0], SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            Assert.DoesNotContain("MainUI", Game.Screen);
        }

        [Fact]
        public void PlayerWhoseTutorialIsDoneComesToMainUIWithTheServersGoldAndTreasure()
        {
            Game.Fresh();
            Game.Start();
            Game.Server.CompleteTutorial();
            Game.Server.Give(null, 4321, 87);

            Game.Click(LoginBtn);
            Game.Frames(20);

            string screen = Game.Screen;
            Assert.Contains("MainUI", screen);
            Assert.Contains("\"4321\"", screen);
            Assert.Contains("\"87\"", screen);
        }

        [Fact]
        public void AnErrorReplyShowsTheErrorInAMessageBox()
        {
            Game.Fresh();
            Game.Start();
            Game.Server.CompleteTutorial();
            Game.Click(LoginBtn);
            Game.Frames(20);

            PersistentSingleton<NetManager>.Instance.sendLevelUpAnimalMessage(ConfigManager.Instance.species[0].id);
            Game.Frames(5);

            Assert.Contains("MessageBox", Game.Screen);
            Assert.Contains(ConfigManager.Instance.getError(1002), Game.Screen);
        }
    }
}
