/*
 * Plays levels the way a typed session would: the start, the login, a tap on the city's ship (or
 * the tutorial a new guest is sent to), then frames with virtual buttons held and screens clicked.
 * LevelRun holds the steps, and LevelTests chains them to check running, pickups, death and
 * revive, gold on exit, the photo, scene loading, pause, the tutorial, cages, hazards and a plane
 * raid. All state lives in the game's singletons (LevelManager, GameManager, ChangeSceneManager),
 * so a level must be entered before Level or Hero is read. Waits are frame loops that poll a
 * condition, not sleeps.
 */
using System;
using System.IO;
using System.Linq;
using MoreMountains.Tools;
using NORDEREN;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>
    /// A level played from the start command: the login, the ship tapped in the main city (or the
    /// tutorial level a new guest is sent to), then frames with the level's virtual buttons held
    /// and released and its screens clicked, as a typed session would.
    /// </summary>
    static class LevelRun
    {
        /// <summary>
        /// Both properties read the singleton on every call, so they follow the new level after a
        /// restart instead of holding the destroyed one.
        /// </summary>
        public static LevelManager Level { get { return LevelManager.Instance; } }
        public static PlayableCharactor Hero { get { return Level.CurrentPlayableCharacter; } }

        /// <summary>The start, a login, then the first level entered from the main city by a tap on the ship.</summary>
        public static void EnterFromCity(int gold = 0, int pet = 0, int seed = 1)
        {
            // The seed is set inside beforeStart so that spawns use the same random sequence on
            // every run of a test.
            Game.EnterCity(gold, beforeStart: () => UnityEngine.Random.InitState(seed), frames: 200);
            if (pet != 0)
            {
                // The pet is bought and then equipped, with twenty frames after each message so
                // each reply is handled before the ship is tapped.
                PersistentSingleton<NetManager>.Instance.sendBuyPetMessage(pet);
                Game.Frames(20);
                PersistentSingleton<NetManager>.Instance.sendUsePetMessage(pet);
                Game.Frames(20);
            }
            Game.TapOn("City/Ship");
            WaitForLevel();
        }

        /// <summary>A new guest's start: the login sends it to the tutorial level.</summary>
        public static void EnterTutorial()
        {
            Game.Fresh();
            UnityEngine.Random.InitState(7);
            Game.Start();
            Game.Click(Game.LoginBtn);
            WaitForLevel();
        }

        public static void WaitForLevel()
        {
            // A LevelManager can exist before play starts, so the wait also needs the in-progress
            // status and a hero, for up to 30 seconds.
            Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<LevelManager>() != null && Level.status == LevelManager.GameStatus.GameInProgress && Hero != null, 30), "the level did not start");
        }

        /// <summary>A virtual button held for the frames, then let go (the "press", "frames", "release" commands).</summary>
        public static void Hold(string button, int frames)
        {
            UnityHost.Press(button);
            Game.Frames(frames);
            UnityHost.Release(button);
            // One frame after the release lets the game see it before the caller checks anything.
            Game.Frames(1);
        }

        /// <summary>Frames until the condition holds (true) or the seconds run out (false).</summary>
        public static bool Until(Func<bool> condition, float seconds)
        {
            // Seconds become whole frames rounded up; with a 0.02 s step, 3 seconds gives 150
            // frames.
            int frames = Mathf.CeilToInt(seconds / UnityHost.FrameStep);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Game.Frames(1);
            }
            // The condition is checked once more after the last frame, so a condition met on the
            // final frame still counts, and zero frames still checks once.
            return condition();
        }

        /// <summary>A click a moment after the screen came up (a screen wires its buttons as it starts).</summary>
        public static void Click(string path)
        {
            // Two frames pass first because a screen wires its buttons as it starts, so an
            // immediate click could reach an unwired button.
            Game.Frames(2);
            Game.Click(path);
        }

        public static bool OnScreen(string path) { return UnityHost.FindPath(path) != null; }

        /// <summary>The number that a row of digit images shows (each digit's sprite is num_0 … num_9).</summary>
        public static int Digits(string path)
        {
            GameObject row = UnityHost.FindPath(path);
            Assert.NotNull(row);
            string digits = "";
            // Only active images whose sprite starts with num_ count, read in hierarchy order;
            // sprites num_1 then num_2 give "12", that is 12.
            foreach (Image image in row.GetComponentsInChildren<Image>())
                if (image.gameObject.activeInHierarchy && image.sprite != null && image.sprite.name.StartsWith("num_"))
                    digits += image.sprite.name.Substring(4);
            // A row with no digit images reads as 0 instead of failing the parse.
            return digits == "" ? 0 : int.Parse(digits);
        }

        /// <summary>
        /// What the spawner puts out, taken from its pool and put in play at x (on the hero's line
        /// unless y is given) as the spawner does, without waiting for its timing.
        /// </summary>
        public static GameObject PutInPlay(string spawner, float x, float y = float.NaN)
        {
            // A bare name such as "Nets" is looked up under GroundSpawners, while a name with a
            // slash is used as a full path.
            GameObject obj = UnityHost.FindPath(spawner.Contains("/") ? spawner : "GroundSpawners/" + spawner).GetComponent<ObjectPooler>().GetPooledGameObject();
            // NaN marks an omitted y, since a float parameter cannot default to null; in that case
            // the object goes on the hero's current height.
            obj.transform.position = new Vector3(x, float.IsNaN(y) ? Hero.transform.position.y : y, 0);
            obj.SetActive(true);
            // Children with ReactivateOnSpawn are reactivated as a spawn would do it, so a reused
            // pooled object comes back whole.
            foreach (Transform child in obj.transform)
                if (child.GetComponent<ReactivateOnSpawn>() != null) child.GetComponent<ReactivateOnSpawn>().Reactivate();
            return obj;
        }

        /// <summary>Runs until the hero has died on a net and the screen (the revive offer or the results) is up.</summary>
        public static void DieOnANet(string screen)
        {
            // The net goes three units ahead of the hero at y -1.8, in the hero's path.
            PutInPlay("Nets", Hero.transform.position.x + 3, -1.8f);
            Assert.True(Until(() => Hero.isDead, 3), "the net did not kill the hero");
            // The status is already GameOver at the death, before the screen comes up.
            Assert.Equal(LevelManager.GameStatus.GameOver, Level.status);
            Assert.True(Until(() => OnScreen(screen), 10), "no " + screen);
        }

        /// <summary>The button that leaves the level, then frames until the city's MainUI is up.</summary>
        public static void Home(string button)
        {
            Click(button);
            Assert.True(Until(() => OnScreen("Canvas/MainUI"), 20), "not back in the city");
        }

        /// <summary>The button that plays the level again, then frames until it has been left and started anew.</summary>
        public static void Replay(string button)
        {
            // The old manager is kept because a destroyed Unity object compares equal to null, so
            // first == null shows the level has been left.
            LevelManager first = Level;
            Click(button);
            Assert.True(Until(() => first == null, 20), "the level was not left");
            WaitForLevel();
        }
    }

    public class LevelTests
    {
        const string ReviveUI = "Canvas/ReviveUI";
        const string GameOverUI = "Canvas/GameOverUI";

        static LevelManager Level { get { return LevelRun.Level; } }
        static PlayableCharactor Hero { get { return LevelRun.Hero; } }

        [Fact]
        public void EnteringFromTheCityTheHeroRunsJumpsOnATapRidesTheFirstAnimalAndDismountsWhenItsTimeIsUp()
        {
            LevelRun.EnterFromCity();
            Assert.True(LevelRun.OnScreen("Canvas/LevelUI"));
            // The hero first settles on the ground, so the later jump height is measured from the
            // ground.
            Assert.True(LevelRun.Until(() => Hero.DistanceToTheGround == 0, 3));
            float x = Hero.transform.position.x;
            Game.Frames(50);
            Assert.True(Level.score > 5);
            Assert.Equal((int)Level.score, LevelRun.Digits("Canvas/LevelUI/Panel/Score/Digits"));
            // Score grows over the 50 frames while the hero's x stays within 0.1, so the run
            // advances without moving the hero forward.
            Assert.Equal(x, Hero.transform.position.x, 1);

            LevelRun.Hold("MainAction", 15);
            // Fifteen frames of holding MainAction must lift the hero more than 0.3 above the
            // ground.
            Assert.True(Hero.DistanceToTheGround > 0.3f);
            Assert.True(LevelRun.Until(() => Hero.DistanceToTheGround == 0, 3), "the hero did not land");

            Assert.True(LevelRun.Until(() => Hero.IsRiding, 30), "no animal ridden");
            RideableAnimal animal = Level.CurrentAnimalCharacter;
            // The ridden animal's ID must be among the animals this level counts as newly saved.
            Assert.Contains(animal.GetComponent<Animals>().ID, Level.GetNewAnimals());
            Assert.True(LevelRun.Until(() => !Hero.IsRiding, 25), "the ride did not end");
            // When the ride times out the current animal is cleared, and the hero survives on
            // foot.
            Assert.Null(Level.CurrentAnimalCharacter);
            Assert.False(Hero.isDead);
            Assert.Equal(LevelManager.GameStatus.GameInProgress, Level.status);
        }

        [Fact]
        public void CoinsFoodSpeedAndTheMagnetArePickedUpAndTheHudShowsTheGoldAndScore()
        {
            LevelRun.EnterFromCity();
            bool food = false, speed = false, magnet = false;
            // Coins pulled by the magnet show up as active children of the GoldAmmo pool, which is
            // how the magnet is detected.
            Transform flying = UnityHost.FindPath("[ObjectPooler] GoldAmmo").transform;
            LevelRun.Until(() =>
            {
                // Food is seen as the score's Add popup showing "+ 10"; the |= keeps a flag once
                // any frame has shown it.
                food |= LevelRun.OnScreen("Canvas/LevelUI/Panel/Score/Add") && Game.Screen.Contains("\"+ 10\"");
                speed |= Level.groundSpeed > Level.Speed;
                magnet |= flying.Cast<Transform>().Any(t => t.gameObject.activeSelf);
                // The loop ends as soon as all four hold, and the asserts after it report which
                // one was missed.
                return food && speed && magnet && Level.gold >= 5;
            }, 40);
            Assert.True(food, "no food picked");
            Assert.True(speed, "no speed-up picked");
            Assert.True(magnet, "no coin pulled by the magnet");
            Assert.True(Level.gold >= 5, "gold " + Level.gold);
            // Sixty more frames give the HUD digits time to catch up with the counters.
            Game.Frames(60);
            Assert.Equal((int)Level.gold, LevelRun.Digits("Canvas/LevelUI/Panel/Gold/Digits"));
            Assert.Equal((int)Level.score, LevelRun.Digits("Canvas/LevelUI/Panel/Score/Digits"));
        }

        [Fact]
        public void DeathOffersARevive_GivingUpShowsTheResults_AndHomeSubmitsTheRunAndReturnsToTheCity()
        {
            LevelRun.EnterFromCity();
            Assert.True(LevelRun.Until(() => Level.gold >= 2, 20));
            LevelRun.DieOnANet(ReviveUI);
            // The revive offer shows the price 200 that the gold revive charges.
            Assert.Contains("\"200\"", Game.Screen);

            LevelRun.Click(ReviveUI + "/CloseBtn");
            Assert.True(LevelRun.OnScreen(GameOverUI));
            Assert.False(LevelRun.OnScreen(ReviveUI));
            // The results screen counts up, so 150 frames pass before its digits are compared with
            // the level's score and gold.
            Game.Frames(150);
            Assert.Equal((int)Level.score, LevelRun.Digits(GameOverUI + "/Panel/Distance"));
            Assert.Equal((int)Level.gold, LevelRun.Digits(GameOverUI + "/Panel/Gold"));
            int gold = (int)Level.gold;

            LevelRun.Home(GameOverUI + "/Panel/HomeBtn");
            // The player entered with 0 gold, so after Home the run's gold must be the player's
            // whole balance, also shown in the city.
            Assert.Equal(gold, PersistentSingleton<GameManager>.Instance.player.gold);
            Assert.Contains("\"" + gold + "\"", Game.Screen);
        }

        [Fact]
        public void AGoldReviveRunsOnAndIsChargedOnExit_AndASecondDeathGoesStraightToTheResults()
        {
            // Starting with 500 gold makes the 200 gold revive affordable.
            LevelRun.EnterFromCity(gold: 500);
            Game.Frames(100);
            LevelRun.DieOnANet(ReviveUI);
            LevelRun.Click(ReviveUI + "/ReviveBtn_Gold");
            Game.Frames(5);
            Assert.Equal(LevelManager.GameStatus.GameInProgress, Level.status);
            Assert.False(Hero.isDead);
            // With enough gold there is no refusal message.
            Assert.DoesNotContain("MessageBox", Game.Screen);
            Assert.True(LevelRun.Until(() => Hero.DistanceToTheGround == 0, 5));

            Game.Frames(100);
            LevelRun.DieOnANet(GameOverUI);
            Assert.False(LevelRun.OnScreen(ReviveUI));
            int gold = (int)Level.gold;
            LevelRun.Home(GameOverUI + "/Panel/HomeBtn");
            // The revive is charged on exit: 500 start, minus 200, plus the run's gold; with 40
            // run gold the player ends on 340.
            Assert.Equal(500 - 200 + gold, PersistentSingleton<GameManager>.Instance.player.gold);
        }

        [Fact]
        public void AVideoReviveIsFree()
        {
            LevelRun.EnterFromCity(gold: 500);
            Game.Frames(100);
            LevelRun.DieOnANet(ReviveUI);
            // The video revive path charges nothing, so the player ends with 500 plus the run's
            // gold.
            LevelRun.Click(ReviveUI + "/ReviveBtn_Free");
            Assert.True(LevelRun.Until(() => Level.status == LevelManager.GameStatus.GameInProgress, 5), "not revived");
            Assert.False(Hero.isDead);

            Game.Frames(100);
            LevelRun.DieOnANet(GameOverUI);
            int gold = (int)Level.gold;
            LevelRun.Home(GameOverUI + "/Panel/HomeBtn");
            Assert.Equal(500 + gold, PersistentSingleton<GameManager>.Instance.player.gold);
        }

        [Fact]
        public void ADeathByTouchGivesTheResultsItsPhotoWhichTheSaveButtonWritesToTheSaveFolder()
        {
            LevelRun.EnterFromCity();
            // with a photo saved before, the results offer the save button instead of saving at once
            string photo = Path.Combine(Application.persistentDataPath, "photo.jpg");
            File.WriteAllText(photo, "older");
            Game.Frames(100);
            LevelRun.DieOnANet(ReviveUI);
            LevelRun.Click(ReviveUI + "/CloseBtn");
            Assert.True(LevelRun.Until(() => LevelRun.OnScreen(GameOverUI + "/Panel/Photo/SaveBtn"), 5), "no photo to save");
            // The camera that took the shot is gone by the time the save button is up.
            Assert.False(LevelRun.OnScreen("ShotCamera(Clone)"));

            Game.Click(GameOverUI + "/Panel/Photo/SaveBtn");
            Assert.NotEqual("older", File.ReadAllText(photo));
        }

        [Fact]
        public void AfterADeathAndAReviveTheMissilesComeAgain()
        {
            // Seed 2 is used so a missile turn comes within the first 60 seconds.
            LevelRun.EnterFromCity(seed: 2);
            Transform missiles = UnityHost.FindPath("[MultipleObjectPooler] Missiles").transform;
            Func<bool> flying = () => missiles.Cast<Transform>().Any(t => t.gameObject.activeSelf);
            Assert.True(LevelRun.Until(flying, 60), "no missile");
            LevelRun.DieOnANet(ReviveUI);
            // the revive offer waits behind the no-gold message while the missiles' next turn comes
            LevelRun.Click(ReviveUI + "/ReviveBtn_Gold");
            // With no gold the message appears, and 750 frames pass behind it so the missiles'
            // next turn falls after the revive.
            Game.Frames(750);
            LevelRun.Click("Canvas/MessageBox(Clone)/ConfirmBtn");
            LevelRun.Click(ReviveUI + "/ReviveBtn_Free");

            // held up high, the hero is out of the nets' reach until the missiles' turn
            UnityHost.Press("MainAction");
            Assert.True(LevelRun.Until(flying, 30), "no missile after the revive");
            // A missile turn after the revive must not log a NullReferenceException.
            Assert.DoesNotContain(Debug.Errors, e => e.Contains("NullReferenceException"));
        }

        [Fact]
        public void WithoutGoldTheGoldReviveIsRefusedAndTheCountdownEndsInTheResults()
        {
            LevelRun.EnterFromCity();
            Game.Frames(100);
            LevelRun.DieOnANet(ReviveUI);
            LevelRun.Click(ReviveUI + "/ReviveBtn_Gold");
            // Starting with no gold, the gold revive is refused with a MessageBox.
            Assert.Contains("MessageBox", Game.Screen);
            Game.Frames(400);
            // After 400 frames the revive offer is still up, so its countdown does not run out
            // while the message is showing.
            Assert.True(LevelRun.OnScreen(ReviveUI), "the countdown ran on behind the message");
            LevelRun.Click("Canvas/MessageBox(Clone)/ConfirmBtn");
            // Once the message is confirmed the countdown resumes and ends in the results, with
            // the hero still dead.
            Assert.True(LevelRun.Until(() => LevelRun.OnScreen(GameOverUI), 8), "the countdown did not end in the results");
            Assert.True(Hero.isDead);
        }

        [Fact]
        public void RestartFromTheResultsPlaysTheLevelAgain()
        {
            LevelRun.EnterFromCity();
            Game.Frames(100);
            LevelRun.DieOnANet(ReviveUI);
            LevelRun.Click(ReviveUI + "/CloseBtn");
            LevelRun.Replay(GameOverUI + "/Panel/RestartBtn");
            // Restart replays the same level, 1011, and a score under 50 shows the run started
            // over.
            Assert.Equal(1011, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            Assert.False(Hero.isDead);
            Assert.True(Level.score < 50);
        }

        [Fact]
        public void ALevelAskedForWhileTheShipsLevelLoadsIsRefused_AndTheShipsLevelIsPlayed()
        {
            Game.EnterCity(frames: 200);
            Game.TapOn("City/Ship");
            Assert.True(LevelRun.Until(() => UnityEngine.Object.FindObjectOfType<LoadingSceneManager>() != null, 20), "no loading scene");

            // This request comes while the ship's level is still loading.
            SingletonClass<ChangeSceneManager>.Instance.EnterScene(1012);
            LevelRun.WaitForLevel();

            // The second request is refused with a logged error, and level 1011 is still the one
            // played.
            Assert.Contains("there is a scene be loading", Debug.Errors);
            Assert.Equal(1011, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
        }

        [Fact]
        public void ALevelLoadsCallbackMayEnterTheNextLevel()
        {
            Game.EnterCity(frames: 200);
            ChangeSceneManager scenes = SingletonClass<ChangeSceneManager>.Instance;
            // The request made from the load's callback is accepted, so the level ends as 1012
            // with no refusal logged.
            scenes.EnterScene(1011, () => scenes.EnterScene(1012));
            LevelRun.WaitForLevel();

            Assert.DoesNotContain("there is a scene be loading", Debug.Errors);
            Assert.Equal(1012, scenes.currentLevelID);
        }

        [Fact]
        public void PauseStopsTheRun_ResumeCountsDownFirst_AndThePetFollowsTheHero()
        {
            LevelRun.EnterFromCity(pet: 70101);
            Pet pet = UnityEngine.Object.FindObjectOfType<Pet>();
            Assert.NotNull(pet);
            Game.Frames(150);
            // After 150 frames the pet is within six units of the hero on x.
            Assert.InRange(pet.transform.position.x - Hero.transform.position.x, -6f, 6f);

            LevelRun.Click("Canvas/LevelUI/Panel/PauseBtn");
            Assert.True(LevelRun.OnScreen("Canvas/PauseUI/ResumeBtn"));
            float score = Level.score;
            // Time used by the game is sampled before 100 paused frames.
            long clock = GameManager.ServerTime;
            Game.Frames(100);
            Assert.Equal(score, Level.score);
            // The score stays frozen while the server clock moves 2000 ms over 100 frames, so the
            // clock keeps running during a pause.
            Assert.Equal(clock + 2000, GameManager.ServerTime);
            Assert.Equal(LevelManager.GameStatus.Paused, Level.status);

            LevelRun.Click("Canvas/PauseUI/ResumeBtn");
            // Resume first shows a countdown; the level is still Paused 100 frames later and
            // returns to play within 3 more seconds.
            Assert.True(LevelRun.OnScreen("Canvas/PauseUI/CountDownNum"));
            Game.Frames(100);
            Assert.Equal(LevelManager.GameStatus.Paused, Level.status);
            Assert.True(LevelRun.Until(() => Level.status == LevelManager.GameStatus.GameInProgress, 3));
            Assert.False(LevelRun.OnScreen("Canvas/PauseUI"));
            Game.Frames(100);
            Assert.True(Level.score > score);
            Assert.InRange(pet.transform.position.x - Hero.transform.position.x, -6f, 6f);
        }

        [Fact]
        public void PauseRestartReplaysTheLevel_AndPauseHomeLeavesForTheCity()
        {
            LevelRun.EnterFromCity();
            Game.Frames(100);
            LevelRun.Click("Canvas/LevelUI/Panel/PauseBtn");
            LevelRun.Replay("Canvas/PauseUI/RestartBtn");
            // After a restart from the pause screen the time scale is back at 1.
            Assert.Equal(1f, Time.timeScale);

            Game.Frames(100);
            LevelRun.Click("Canvas/LevelUI/Panel/PauseBtn");
            LevelRun.Home("Canvas/PauseUI/HomeBtn");
        }

        /// <summary>
        /// Guide steps are found by their localized text, quoted as it appears in the screen dump.
        /// </summary>
        static string Text(string key) { return PersistentSingleton<LanguageManager>.Instance.getLanguage(key); }

        static void GuideStep(string key)
        {
            Assert.True(LevelRun.Until(() => Game.Screen.Contains("\"" + Text(key) + "\""), 30), "no guide step " + key);
        }

        [Fact]
        public void ANewPlayersTutorialLevelStepsThroughTheGuideAndEndsInTheCity()
        {
            LevelRun.EnterTutorial();
            // A new guest's login goes to the tutorial level 2011.
            Assert.Equal(2011, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);

            GuideStep("GuideLevel1");
            // Each guide step stops time until Next is clicked.
            Assert.Equal(0f, Time.timeScale);
            LevelRun.Click("Canvas/GuideUI/NextBtn");
            Assert.Equal(1f, Time.timeScale);
            Transform net = UnityHost.FindPath("TutorialNet").transform;
            UnityHost.Press("MainAction");
            // The jump is held until the tutorial net is more than 1.5 units behind the hero, then
            // released.
            Assert.True(LevelRun.Until(() => net.position.x < Hero.transform.position.x - 1.5f, 5));
            UnityHost.Release("MainAction");
            GuideStep("GuideLevel2");
            Assert.False(Hero.isDead);
            LevelRun.Click("Canvas/GuideUI/NextBtn");
            GuideStep("GuideLevel3");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(LevelRun.Until(() => Hero.IsRiding, 30), "no animal saved");
            GuideStep("GuideLevel4");
            LevelRun.Click("Canvas/GuideUI/NextBtn");

            Assert.True(LevelRun.Until(() => LevelRun.OnScreen("Canvas/MainUI"), 20), "not in the city after the tutorial");
            // Finishing the tutorial marks the level guide complete and leaves animal 1101 with
            // the player.
            Assert.True(PersistentSingleton<GameManager>.Instance.LevelGuideComplete());
            Assert.NotNull(PersistentSingleton<GameManager>.Instance.player.getAnimalExist(1101));
        }

        [Fact]
        public void InTheTutorialADeathHasNoReviveAndOnlyPlayAgain_WhichReplaysTheTutorial()
        {
            LevelRun.EnterTutorial();
            GuideStep("GuideLevel1");
            LevelRun.Click("Canvas/GuideUI/NextBtn");
            // With no jump after the first step, the tutorial net kills the hero.
            Assert.True(LevelRun.Until(() => Hero.isDead, 5), "the net did not kill the hero");
            Assert.True(LevelRun.Until(() => LevelRun.OnScreen(GameOverUI), 10), "no results");
            Assert.False(LevelRun.OnScreen(ReviveUI));
            // The tutorial results have no revive offer and no home button, only the guide's
            // restart.
            Assert.False(LevelRun.OnScreen(GameOverUI + "/Panel/HomeBtn"));
            LevelRun.Replay(GameOverUI + "/Panel/RestartBtn_Guide");
            Assert.Equal(2011, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            GuideStep("GuideLevel1");
        }

        [Fact]
        public void CagesFreeAnimalsOrOpenAsPrizeCages_WhosePrizeIsPaidOnExit()
        {
            LevelRun.EnterFromCity();
            Game.Frames(50);
            int rescued = 0;
            // Up to ten cages are tried until at least one prize cage and one rescued animal have
            // been seen; which one a cage is depends on the random sequence.
            for (int i = 0; i < 10 && (Level.PrizeCage == 0 || rescued == 0); i++)
            {
                int prizes = Level.PrizeCage, saved = Level.GetNewAnimals().Length;
                Enemy_Cage cage = LevelRun.PutInPlay("Cages", Hero.transform.position.x + 6).GetComponent<Enemy_Cage>();
                Animals trapped = cage.TrapAnimal;
                Assert.True(LevelRun.Until(() => cage.GetComponent<Wounder>().GetHP() == 0, 15), "the cage was not broken");
                Game.Frames(5);
                // A cage with no trapped animal opens as a prize cage, adding one to PrizeCage and
                // showing the tipDes5 text.
                if (trapped == null)
                {
                    Assert.Equal(prizes + 1, Level.PrizeCage);
                    Assert.Contains(Text("tipDes5"), Game.Screen);
                }
                else
                {
                    rescued++;
                    Assert.True(Hero.IsRiding);
                    // A freed animal is mounted at once and counts as newly saved.
                    Assert.Same(trapped.gameObject, Level.CurrentAnimalCharacter.gameObject);
                    Assert.Equal(saved + 1, Level.GetNewAnimals().Length);
                    Assert.True(LevelRun.Until(() => !Hero.IsRiding, 25));
                }
                Game.Frames(100);
            }
            Assert.True(Level.PrizeCage > 0 && rescued > 0, "prize cages " + Level.PrizeCage + ", animals " + rescued);

            int cages = Level.PrizeCage;
            LevelRun.Click("Canvas/LevelUI/Panel/PauseBtn");
            LevelRun.Home("Canvas/PauseUI/HomeBtn");
            // The prize cages are paid on exit as the player's treasure count.
            Assert.Equal(cages, PersistentSingleton<GameManager>.Instance.player.treasure);
        }

        [Fact]
        public void AMissileFlashesItsWarningThenFliesInAndKillsTheHeroOnFoot()
        {
            LevelRun.EnterFromCity();
            Game.Frames(100);
            GameObject missile = LevelRun.PutInPlay("Missiles", 14);
            // SetOnEnable is called directly so the missile begins its warning sequence where it
            // was put, at x 14.
            missile.GetComponent<Missile>().SetOnEnable();
            Game.Frames(2);
            Assert.True(missile.transform.Find("Warning1").gameObject.activeSelf);
            Assert.Equal(14f, missile.transform.position.x, 1);
            Assert.True(LevelRun.Until(() => missile.transform.Find("Warning2").gameObject.activeSelf, 3), "no second warning");
            Assert.True(LevelRun.Until(() => Hero.isDead, 5), "the missile did not hit");
            // The missile ends left of x 0 once it has flown in and hit the hero on foot.
            Assert.True(missile.transform.position.x < 0);
        }

        [Fact]
        public void ARiddenAnimalsDashDestroysTheNetTheMissileAndTheClaw_WhileOnFootTheyKill()
        {
            LevelRun.EnterFromCity();
            Assert.True(LevelRun.Until(() => Hero.IsRiding, 30), "no animal ridden");
            RideableAnimal animal = Level.CurrentAnimalCharacter;
            // The hazards are placed once the dash has started, two to five units ahead of the
            // animal.
            Assert.True(LevelRun.Until(() => animal.isSkillingAction(), 3), "no dash");
            float x = animal.transform.position.x;
            Wounder net = LevelRun.PutInPlay("Nets", x + 2, -1.8f).GetComponent<Wounder>();
            Wounder missile = LevelRun.PutInPlay("Missiles", x + 3.5f, animal.transform.position.y).GetComponent<Wounder>();
            Wounder claw = LevelRun.PutInPlay("Claws", x + 5, -2).GetComponentInChildren<Wounder>();
            // All three must drop to 0 HP within 3 seconds while the hero rides and lives.
            Assert.True(LevelRun.Until(() => net.GetHP() == 0 && missile.GetHP() == 0 && claw.GetHP() == 0, 3),
                "net " + net.GetHP() + " missile " + missile.GetHP() + " claw " + claw.GetHP());
            Assert.True(Hero.IsRiding);
            Assert.False(Hero.isDead);

            Assert.True(LevelRun.Until(() => !Hero.IsRiding, 25));
            Game.Frames(100);
            Wounder paw = LevelRun.PutInPlay("Claws", Hero.transform.position.x + 4, -2).GetComponentInChildren<Wounder>();
            Assert.True(LevelRun.Until(() => Hero.isDead, 3), "the claw did not catch the hero");
            // On foot the claw kills the hero and keeps its 1 HP.
            Assert.Equal(1, paw.GetHP());
        }

        [Fact]
        public void APlaneRaidTakesItsTurnWarnsAndBombsThenFliesOffAndTheSpawnersComeBack()
        {
            LevelRun.EnterFromCity();
            Game.Frames(100);
            // what the raid's spawner does when its time comes: it takes the turn, then its planes come in
            Level.SwitchUniqueSpawner(UnityHost.FindPath("RaidSpawners/Planes").GetComponent<UniqueSpawner>());
            Assert.False(LevelRun.OnScreen("GroundSpawners/Pickups"));
            Assert.False(Level.GetCanSwitchUniqueSpawener());
            PlaneGroup raid = LevelRun.PutInPlay("RaidSpawners/Planes", 0, 0).GetComponent<PlaneGroup>();
            Game.Frames(1);
            bool ended = false;
            // When the planes have moved in and out, the callback ends the raid's turn and records
            // the result in ended.
            raid.MoveIn(() => ended = Level.CancleUniqueSpawner());

            Assert.True(LevelRun.Until(() => LevelRun.OnScreen("[ObjectPooler] Planes/PlaneRaid-0/Plane(Clone)/Warning/Effect"), 10), "no warning");
            Assert.True(LevelRun.Until(() => LevelRun.OnScreen("Bomb(Clone)"), 5), "no bombs");
            Assert.True(LevelRun.Until(() => ended, 20), "the raid did not end");
            Assert.False(raid.gameObject.activeSelf);
            Assert.True(LevelRun.OnScreen("GroundSpawners/Pickups"));
            // The turn can switch again afterwards, unless the bombs killed the hero.
            Assert.True(Level.GetCanSwitchUniqueSpawener() || Hero.isDead);
        }
    }
}
