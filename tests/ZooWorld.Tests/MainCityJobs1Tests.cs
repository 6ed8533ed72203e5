using System.Collections.Generic;
using System.Linq;
using Language;
using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>
    /// The start command up to the main city, for the main-city jobs: a player whose tutorial is
    /// done logs in and comes to MainUI.
    /// </summary>
    static class CityRun
    {
        public const string LoginBtn = "Canvas/LoginUI/Panel/LoginBtn";

        /// <summary>A fresh start, and the login of a player whose tutorial is done, to MainUI.</summary>
        public static void Enter(int gold = 0, int treasure = 0)
        {
            Game.Fresh();
            Game.Start();
            Game.Server.CompleteTutorial();
            if (gold > 0 || treasure > 0)
            {
                Game.Server.Give(null, gold, treasure);
            }
            Login();
        }

        public static void Login()
        {
            Game.Click(LoginBtn);
            Game.Frames(20);
            Assert.Contains("MainUI", Game.Screen);
        }

        /// <summary>
        /// A tap on the screen point where the camera shows the city object at the path (the
        /// typed `tap X Y`).
        /// </summary>
        public static void TapOn(string path)
        {
            GameObject obj = UnityHost.FindPath(path);
            Assert.True(obj != null, "no active object at " + path);
            Vector3 p = Camera.main.WorldToScreenPoint(obj.transform.position);
            UnityHost.Tap(p.x, p.y);
        }

        /// <summary>A message to the server as the logged-in player, as the game would send it.</summary>
        public static string Send(string message, string body)
        {
            return Game.Server.Handle(message, body, "sid=" + SingletonClass<AccountManager>.Instance.account.sign);
        }

        /// <summary>
        /// The player comes back from a level in which these animals were saved: the server
        /// records them, and the game is restarted to the city, which shows them.
        /// </summary>
        public static void Saved(params int[] animals)
        {
            Assert.Contains("\"code\":0", Send("exitLevel", "{\"animals\":[" + string.Join(",", animals) + "]}"));
            Reload();
        }

        /// <summary>The game restarts and logs in again, to the city as the server has it.</summary>
        public static void Reload()
        {
            Game.Restart();
            Game.Start();
            Login();
        }

        /// <summary>
        /// On the server, the player reaches the last technology level as a player would: the
        /// Bison studied to its top level, a task done, the technology's level task done, and
        /// each level-up paid for (with gold given for it). The game sees it on its next login.
        /// </summary>
        public static void LastTechnologyLevel()
        {
            Game.Server.Give(null, 2600);
            foreach (string[] m in new[]
            {
                new[] { "levelUpAnimal", "{\"id\":11}" }, new[] { "levelUpAnimal", "{\"id\":11}" },
                new[] { "submitTask", "{\"datas\":[1000000,1000000,1000000]}" }, new[] { "levelUpTechnology", "{}" },
                new[] { "submitTask", "{\"datas\":[],\"levelData\":1000000}" }, new[] { "levelUpTechnology", "{}" },
            })
            {
                Assert.Contains("\"code\":0", Send(m[0], m[1]));
            }
        }

        /// <summary>On the server, the player plays the level through (the map's next level opens).</summary>
        public static void Played(int level)
        {
            Assert.Contains("\"code\":0", Send("enterLevel", "{\"levelID\":" + level + "}"));
            Assert.Contains("\"code\":0", Send("exitLevel", "{\"animals\":[]}"));
        }

        /// <summary>The sure button of the message box on screen.</summary>
        public static void Sure()
        {
            Game.Click("Canvas/" + Object.FindObjectOfType<MessageBox>().gameObject.name + "/SureBtn");
            Game.Frames(2);
        }

        /// <summary>The text that the Text at the path shows.</summary>
        public static string Text(string path)
        {
            GameObject obj = UnityHost.FindPath(path);
            Assert.True(obj != null, "no active object at " + path);
            return obj.GetComponent<UnityEngine.UI.Text>().text;
        }

        public static GameManager Manager { get { return PersistentSingleton<GameManager>.Instance; } }
    }

    /// <summary>Job 1: the settings, from the menu to SetupUI, kept across a restart.</summary>
    public class SettingsTests
    {
        const string Setup = "Canvas/SetupUI/Panel/SetupPanel/";
        const string Languages = "Canvas/SetupUI/Panel/LanguagePanel/Scroll/Viewport/Content/";

        static void OpenSettings()
        {
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            Game.Frames(2);
            Game.Click("Canvas/MeunUI/Panel/SetupBtn");
            Game.Frames(2);
        }

        [Fact]
        public void SoundMusicQualityAndLanguageAreSetFromTheMenuAndKeptAcrossARestart()
        {
            CityRun.Enter();
            OpenSettings();
            Assert.Contains("SoundBtn\n          Text \"On\"", Game.Screen);

            Game.Click(Setup + "SoundBtn");
            Game.Click(Setup + "MusicBtn");
            Game.Click(Setup + "BatteryBtn");
            Game.Click(Setup + "ContactUsBtn");
            Game.Click(Setup + "LanguageBtn");
            Game.Click(Languages + "Lang1");
            Game.Frames(2);

            Assert.Equal("https://example.com/contact", Assert.Single(Application.OpenedUrls));
            Assert.Contains("MenuBtn\n        Text \"菜单\"", Game.Screen);
            Assert.DoesNotContain("SetupUI", Game.Screen);

            Game.Restart();
            Game.Start();
            CityRun.Login();
            OpenSettings();
            string screen = Game.Screen;
            Assert.Contains("SoundBtn\n          Text \"关\"", screen);
            Assert.Contains("MusicBtn\n          Text \"关\"", screen);
            Assert.Contains("BatteryBtn\n          Text \"低\"", screen);
            Assert.Contains("LanguageBtn\n          Text \"简体中文\"", screen);
            Assert.False(PersistentSingleton<SoundManager>.Instance.SfxOn);
        }

        [Fact]
        public void TheQualityButtonCyclesMediumLowHighAndLowHalvesTheFrameRate()
        {
            CityRun.Enter();
            OpenSettings();
            var labels = new List<string>();
            var levels = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                Game.Click(Setup + "BatteryBtn");
                labels.Add(UnityHost.FindPath(Setup + "BatteryBtn/Text").GetComponent<UnityEngine.UI.Text>().text);
                levels.Add(QualitySettings.GetQualityLevel());
                if (i == 0) Assert.Equal(30, Application.targetFrameRate);
            }

            Assert.Equal(new[] { "Low", "High", "Medium" }, labels);
            Assert.Equal(new[] { 0, 2, 1 }, levels);
            Assert.Equal(60, Application.targetFrameRate);
        }

        [Fact]
        public void MusicOffSilencesTheCityMusicAndSoundOffTheEffects()
        {
            CityRun.Enter();
            AudioSource music = UnityHost.FindPath("City/Audio/Music").GetComponent<AudioSource>();
            Assert.True(music.volume > 0);
            OpenSettings();

            Game.Click(Setup + "MusicBtn");
            Game.Click(Setup + "SoundBtn");
            Game.Frames(1);

            Assert.Equal(0f, music.volume);
            Assert.Null(PersistentSingleton<SoundManager>.Instance.PlaySound(new AudioClip(), Vector3.zero));
            Game.Click(Setup + "MusicBtn");
            Game.Frames(1);
            Assert.True(music.volume > 0);
        }

        [Fact]
        public void TheFirstStartTakesTheDeviceLanguageAndLaterStartsTheChosenOne()
        {
            Game.Fresh();
            Application.systemLanguage = SystemLanguage.Thai;
            Game.Start();
            Game.Server.CompleteTutorial();
            CityRun.Login();
            Assert.Equal("th_th", LanguageService.Instance.Language.code);
            OpenSettings();
            Game.Click(Setup + "LanguageBtn");
            Game.Click(Languages + "Lang12");
            Assert.Equal("it_it", LanguageService.Instance.Language.code);

            Game.Restart();
            Application.systemLanguage = SystemLanguage.Thai;
            Game.Start();

            Assert.Equal("it_it", LanguageService.Instance.Language.code);
        }

        [Fact]
        public void ChangesAreSavedWhenTheScreenIsClosedAndLostWhenItIsNot()
        {
            CityRun.Enter();
            OpenSettings();
            Game.Click(Setup + "SoundBtn");
            Game.Click("Canvas/SetupUI/Panel/CloseBtn");
            Assert.Contains("MainUI", Game.Screen);
            OpenSettings();
            Game.Click(Setup + "MusicBtn");

            Game.Restart();
            Game.Start();

            Assert.False(PersistentSingleton<SoundManager>.Instance.SfxOn);
            Assert.True(PersistentSingleton<SoundManager>.Instance.MusicOn);
        }

        [Fact]
        public void TheLanguageListsBackButtonReturnsToTheSettingsAndTheMenusToMainUI()
        {
            CityRun.Enter();
            OpenSettings();
            Game.Click(Setup + "LanguageBtn");
            Assert.Contains("LanguagePanel", Game.Screen);

            Game.Click("Canvas/SetupUI/Panel/LanguagePanel/ReturnBtn");
            Assert.Contains("SetupPanel", Game.Screen);
            Assert.DoesNotContain("LanguagePanel", Game.Screen);
            Assert.Equal("en_us", LanguageService.Instance.Language.code);

            Game.Click("Canvas/SetupUI/Panel/SetupPanel/HomeBtn");
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            Game.Click("Canvas/MeunUI/Panel/ReturnBtn");
            Assert.Contains("MainUI", Game.Screen);
            Assert.DoesNotContain("MeunUI", Game.Screen);
        }
    }

    /// <summary>Job 2: choosing a habitat in the city and starting its level.</summary>
    public class HabitatTests
    {
        [Fact]
        public void TappingAHabitatAndItsStartButtonRequestsItsLevelAndLoadsItsScene()
        {
            CityRun.Enter();
            Game.Frames(100);

            CityRun.TapOn("City/Depot1");
            Assert.NotNull(UnityHost.FindPath("City/Depot1/BtnPanel"));
            CityRun.TapOn("City/Depot1/BtnPanel/BeginBtn");
            Assert.Null(UnityHost.FindPath("City/Depot1/BtnPanel"));
            Game.Frames(50);
            Assert.True(UnityHost.FindPath("City/Ship").transform.position.x > 0);
            Game.Frames(150);

            int level = ConfigManager.Instance.getMapData(101).levels[0];
            Assert.Equal(level, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            Assert.Equal(101, CityRun.Manager.setup.selectMap);
            Assert.Null(UnityHost.FindPath("City"));
        }

        [Fact]
        public void ALockedHabitatShowsTheLockedMessageAndKeepsTheSelection()
        {
            CityRun.Enter();
            Game.Frames(100);

            CityRun.TapOn("City/Depot2");

            Assert.Contains(LanguageManager.Instance.getLanguage("MessageTip2"), Game.Screen);
            Assert.Equal(101, CityRun.Manager.setup.selectMap);
            Assert.NotNull(UnityHost.FindPath("City/Depot1/BtnPanel"));
        }

        [Fact]
        public void TapsOnTheCityAreIgnoredWhileTheCameraMovesOrAScreenCoversIt()
        {
            CityRun.Enter();
            string locked = LanguageManager.Instance.getLanguage("MessageTip2");

            CityRun.TapOn("City/Depot2");
            Assert.DoesNotContain(locked, Game.Screen);

            Game.Frames(100);
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            CityRun.TapOn("City/Depot2");
            Assert.DoesNotContain(locked, Game.Screen);
        }
    }

    /// <summary>Job 3: the animal level-up screen: study, ride, details and the habitat tabs.</summary>
    public class AnimalLevelUpTests
    {
        const string UI = "Canvas/AnimalLevelUpUI/Panel/";
        const string Cards = UI + "SpeciesPanel/Scroll/Viewport/Content/";

        static void Open()
        {
            Game.Frames(100);
            CityRun.TapOn("City/AnimalLvUp");
            Game.Frames(2);
        }

        static void Reply()
        {
            Game.Frames(5);
        }

        [Fact]
        public void AStudiedSpeciesCanBeRiddenAndItsDetailsAndTheOtherHabitatsAreShown()
        {
            CityRun.Enter(1000);
            CityRun.Saved(1101, 1201);
            Open();
            Assert.Equal("Lv.1\nBison", CityRun.Text(Cards + "item00/Title"));
            Assert.Equal("200", CityRun.Text(Cards + "item00/StudyBtn/Text"));

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Assert.Equal("Lv.2\nBison", CityRun.Text(Cards + "item00/Title"));
            Assert.Equal("800", CityRun.Text("Canvas/MainUI/Panel/Gold/Label"));

            Game.Click(Cards + "item00/RideBtn");
            Reply();
            Assert.Equal("Cancel", CityRun.Text(Cards + "item00/RideBtn/RideText"));
            Assert.Equal(11, CityRun.Manager.player.rideSpeciesId);

            Game.Click(Cards + "item00/DetailBtn");
            Assert.DoesNotContain("SpeciesPanel", Game.Screen);
            Assert.Equal("Animals: 01/02", CityRun.Text(UI + "DetailsPanel/SpeciesCount"));
            Assert.Equal("Level: 02/03", CityRun.Text(UI + "DetailsPanel/SpeciesLevel"));
            Game.Click(UI + "DetailsPanel/CloseBtn");

            Game.Click(UI + "SpeciesPanel/Tabs/JungleBtn");
            Assert.Equal("???", CityRun.Text(Cards + "item02/UnknownName"));
            Assert.Equal("Found in: Level 4", CityRun.Text(Cards + "item02/UnchainDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
        }

        [Fact]
        public void StudyingTheSecondSpeciesUpdatesItsCardAndNotTheFirsts()
        {
            CityRun.Enter(1000);
            CityRun.Saved(1101, 1201);
            Open();

            UnityHost.Drag(UI + "SpeciesPanel/Scroll", -300, 0);
            Game.Click(Cards + "item01/StudyBtn");
            Reply();

            Assert.Equal("Lv.2\nLion", CityRun.Text(Cards + "item01/Title"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/Title"));
            Assert.Equal(new[] { 1, 2 }, new[] { 11, 12 }.Select(id => CityRun.Manager.player.GetSpeciesObjList().First(o => o.id == id).level));
        }

        [Fact]
        public void ASpeciesIsRiddenFromItsSecondLevelAndRidingItAgainEndsTheRide()
        {
            CityRun.Enter(1000);
            CityRun.Saved(1101);
            Open();
            Assert.Equal("not interactable: " + Cards + "item00/RideBtn", UnityHost.Click(Cards + "item00/RideBtn"));
            Assert.NotNull(UnityHost.FindPath(Cards + "item00/RideBtn/RideLock"));

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Game.Click(Cards + "item00/RideBtn");
            Reply();
            Assert.Equal(11, CityRun.Manager.player.rideSpeciesId);
            Game.Click(Cards + "item00/RideBtn");
            Reply();

            Assert.Equal(0, CityRun.Manager.player.rideSpeciesId);
            Assert.Equal("Ride", CityRun.Text(Cards + "item00/RideBtn/RideText"));
        }

        [Fact]
        public void AtTheTopLevelTheMaxButtonTakesTheStudyButtonsPlace()
        {
            CityRun.Enter(600);
            CityRun.Saved(1101);
            Open();

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();

            Assert.Equal("Lv.3\nBison", CityRun.Text(Cards + "item00/Title"));
            Assert.Equal("Max level", CityRun.Text(Cards + "item00/Describe"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
            Assert.NotNull(UnityHost.FindPath(Cards + "item00/MaxLvBtn"));
        }

        [Fact]
        public void ShortOfGoldStudyingSaysSoBeforeTheLastTechnologyLevelAndOffersTheExchangeThere()
        {
            CityRun.Enter(100, 10);
            CityRun.Saved(1201);
            Open();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Assert.Contains("\"Not enough gold\"", Game.Screen);
            Assert.Equal("Lv.1\nLion", CityRun.Text(Cards + "item00/Title"));

            CityRun.LastTechnologyLevel();
            CityRun.Reload();
            int gold = CityRun.Manager.player.gold;
            Game.Server.Give(null, 100 - gold);
            CityRun.Reload();
            Open();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();

            Assert.Contains(LanguageManager.Instance.getLanguage("ExchangeGoldByTreasure", "1"), Game.Screen);
            Assert.Equal("Lv.1\nLion", CityRun.Text(Cards + "item00/Title"));
        }

        [Fact]
        public void ASpeciesWithoutAnimalsShowsThatItIsNotFoundYetOnceItsLevelIsOpen()
        {
            CityRun.Enter();
            Open();

            Assert.Equal("Not found yet", CityRun.Text(Cards + "item00/NotFoundDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/UnchainDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
        }

        [Fact]
        public void TheDetailsArrowsStepThroughTheSpeciesAnimalsThePlayerHas()
        {
            CityRun.Enter();
            CityRun.Saved(1101, 1102);
            Open();
            Game.Click(Cards + "item00/DetailBtn");
            Assert.Equal("Animals: 02/02", CityRun.Text(UI + "DetailsPanel/SpeciesCount"));
            Assert.Equal("Bison", CityRun.Text(UI + "DetailsPanel/Title"));
            Assert.Null(UnityHost.FindPath(UI + "DetailsPanel/LeftBtn"));

            Game.Click(UI + "DetailsPanel/RightBtn");

            Assert.Equal("Golden Bison", CityRun.Text(UI + "DetailsPanel/Title"));
            Assert.Null(UnityHost.FindPath(UI + "DetailsPanel/RightBtn"));
            Assert.NotNull(UnityHost.FindPath(UI + "DetailsPanel/LeftBtn"));
        }

        [Fact]
        public void TheStartButtonClosesTheScreenAndSailsAndTheCloseButtonOnlyCloses()
        {
            CityRun.Enter();
            Open();
            Game.Click(UI + "CloseBtn");
            Assert.DoesNotContain("AnimalLevelUpUI", Game.Screen);

            CityRun.TapOn("City/AnimalLvUp");
            Game.Click(UI + "SpeciesPanel/StartBtn");
            Assert.DoesNotContain("AnimalLevelUpUI", Game.Screen);
            Game.Frames(200);

            Assert.Equal(ConfigManager.Instance.getMapData(101).levels[0], SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
        }
    }

    /// <summary>Job 4: the technology level-up, with its requirement rows.</summary>
    public class TechnologyTests
    {
        const string UI = "Canvas/TechnologyUI/Panel/";

        static void Open()
        {
            Game.Frames(100);
            CityRun.TapOn("City/Laboratory");
            Game.Frames(2);
        }

        /// <summary>A task done and a species studied, on the server (the first level's needs).</summary>
        static void TaskDoneAndSpeciesStudied()
        {
            Assert.Contains("\"code\":0", CityRun.Send("submitTask", "{\"datas\":[1000000,1000000,1000000]}"));
            Assert.Contains("\"code\":0", CityRun.Send("levelUpAnimal", "{\"id\":11}"));
        }

        /// <summary>Each shown requirement row: its text and what is still needed.</summary>
        static List<string> Rows()
        {
            return UnityHost.FindPath(UI + "Requires").GetComponentsInChildren<TechnologyRequireItem>()
                .Select(r => r.content.text + "|" + r.state.text + "|" + (r.isComplete.activeSelf ? "done" : "to do")).ToList();
        }

        [Fact]
        public void WithItsRequirementsMetTheLaboratoryLevelsUpAndOpensTheNextHabitat()
        {
            CityRun.Enter(1000);
            TaskDoneAndSpeciesStudied();
            CityRun.Reload();
            Open();
            Assert.Equal("Level:1", CityRun.Text(UI + "CurrentLevel"));
            Assert.Equal("Research unlocks level 4", CityRun.Text(UI + "NextInfo"));
            Assert.Equal(new[] { "Tasks to complete: |0|done", "Animal level-ups needed: |0|done" }, Rows());
            string gold = CityRun.Text("Canvas/MainUI/Panel/Gold/Label");

            Game.Click(UI + "LevelUpBtn");
            Game.Frames(5);

            Assert.DoesNotContain("TechnologyUI", Game.Screen);
            Assert.Contains("Research complete!", Game.Screen);
            Assert.Equal((int.Parse(gold) - 500).ToString(), CityRun.Text("Canvas/MainUI/Panel/Gold/Label"));
            CityRun.TapOn("City/Depot2");
            Assert.DoesNotContain(LanguageManager.Instance.getLanguage("MessageTip2"), Game.Screen);
            Assert.NotNull(UnityHost.FindPath("City/Depot2/BtnPanel"));
            CityRun.TapOn("City/Laboratory");
            Assert.Equal("Level:2", CityRun.Text(UI + "CurrentLevel"));
        }

        [Fact]
        public void UnmetRequirementsAreShownToDoAndTheLevelUpIsNotAsked()
        {
            CityRun.Enter(1000);
            Open();
            Assert.Equal(new[] { "Tasks to complete: |1|to do", "Animal level-ups needed: |1|to do" }, Rows());

            Game.Click(UI + "LevelUpBtn");
            Game.Frames(5);

            Assert.Contains("TechnologyUI", Game.Screen);
            Assert.Equal(1, CityRun.Manager.player.technologyLevel);
            CityRun.Reload();
            Assert.Equal(1, CityRun.Manager.player.technologyLevel);
        }

        [Fact]
        public void ShortOfGoldTheLevelUpSaysSoFirst()
        {
            CityRun.Enter(600);
            TaskDoneAndSpeciesStudied();
            Assert.Contains("\"code\":0", CityRun.Send("levelUpAnimal", "{\"id\":11}"));
            CityRun.Reload();
            Open();
            Assert.True(CityRun.Manager.player.gold < 500);

            Game.Click(UI + "LevelUpBtn");
            Game.Frames(5);

            Assert.Contains("\"Not enough gold\"", Game.Screen);
            Assert.Equal(1, CityRun.Manager.player.technologyLevel);
        }

        [Fact]
        public void TheSecondLevelsRowsCountTheLevelTaskTheSpeciesAndTheHabitatsLevelUps()
        {
            CityRun.Enter(1000);
            TaskDoneAndSpeciesStudied();
            Assert.Contains("\"code\":0", CityRun.Send("levelUpTechnology", "{}"));
            CityRun.Reload();
            Open();

            TaskData task = ConfigManager.Instance.getTaskData(601);
            Assert.Equal("Research unlocks level 7", CityRun.Text(UI + "NextInfo"));
            Assert.Equal(new[]
            {
                "[" + task.name + "]Run " + task.targetData + " m in one level|" + task.targetData + "|to do",
                "Bison level-ups needed: |0|done",
                "plains animals level-ups needed: |1|to do",
            }, Rows());
        }

        [Fact]
        public void AtTheLastLevelThereIsNoLevelUpButton()
        {
            CityRun.Enter();
            CityRun.LastTechnologyLevel();
            CityRun.Reload();
            Open();

            Assert.Equal("Level:3", CityRun.Text(UI + "CurrentLevel"));
            Assert.Equal("Max level reached", CityRun.Text(UI + "NextInfo"));
            Assert.Null(UnityHost.FindPath(UI + "LevelUpBtn"));
            Assert.Empty(Rows());
        }
    }

    /// <summary>Job 5: pets, bought with gold or treasure, equipped and unequipped.</summary>
    public class PetTests
    {
        const string Items = "Canvas/PetUI/Panel/Scroll/Viewport/Content/";
        const string Dog = Items + "item00/", Parrot = Items + "item01/", Panda = Items + "item02/";

        static void Open()
        {
            Game.Click("Canvas/MainUI/Panel/PetBtn");
            Game.Frames(2);
        }

        static void Reply()
        {
            Game.Frames(5);
        }

        [Fact]
        public void APetIsBoughtWithTreasureThenEquippedAndUnequipped()
        {
            CityRun.Enter(0, 80);
            CityRun.Saved(2101);
            Open();
            Assert.Equal("50", CityRun.Text(Panda + "purchaseBtn/Text"));

            Game.Click(Panda + "purchaseBtn");
            Reply();
            Assert.Equal(30, CityRun.Manager.player.treasure);
            Assert.Equal("Equip", CityRun.Text(Panda + "equipBtn/Text"));
            Assert.Null(UnityHost.FindPath(Panda + "purchaseBtn"));

            Game.Click(Panda + "equipBtn");
            Reply();
            Assert.Equal("Unequip", CityRun.Text(Panda + "equipBtn/Text"));
            Assert.NotNull(UnityHost.FindPath(Panda + "Equipped"));
            Assert.Equal(70103, CityRun.Manager.player.getCurPetID());

            Game.Click(Panda + "equipBtn");
            Reply();
            Assert.Equal("Equip", CityRun.Text(Panda + "equipBtn/Text"));
            Assert.Null(UnityHost.FindPath(Panda + "Equipped"));
            Assert.Equal(0, CityRun.Manager.player.getCurPetID());
        }

        [Fact]
        public void APetPricedInGoldIsPaidInGoldOnceItsLevelIsOpen()
        {
            CityRun.Enter(2500);
            Open();
            Assert.Equal("Found in: Level 3", CityRun.Text(Parrot + "UnlockObj/Text"));
            Assert.Null(UnityHost.FindPath(Parrot + "purchaseBtn"));
            Game.Click("Canvas/PetUI/Panel/CloseBtn");
            int[] levels = ConfigManager.Instance.getMapData(101).levels;
            CityRun.Played(levels[0]);
            CityRun.Played(levels[1]);
            CityRun.Reload();
            Open();
            Assert.Equal("2000", CityRun.Text(Parrot + "purchaseBtn/Text"));

            Game.Click(Parrot + "purchaseBtn");
            Reply();

            Assert.Equal("Equip", CityRun.Text(Parrot + "equipBtn/Text"));
            Assert.Equal(500, CityRun.Manager.player.gold);
        }

        [Fact]
        public void ShortOfTreasureThePromptLeadsToTheTreasureShopAndNothingIsBought()
        {
            CityRun.Enter(0, 49);
            CityRun.Saved(2101);
            Open();

            Game.Click(Panda + "purchaseBtn");
            Reply();
            Assert.Contains("\"Not enough treasure. Recharge now?\"", Game.Screen);
            CityRun.Sure();

            Assert.Contains("RechargeUI", Game.Screen);
            Assert.Equal(49, CityRun.Manager.player.treasure);
        }

        [Fact]
        public void ShortOfGoldThePromptSaysSoAndNothingIsBought()
        {
            CityRun.Enter(1999);
            int[] levels = ConfigManager.Instance.getMapData(101).levels;
            CityRun.Played(levels[0]);
            CityRun.Played(levels[1]);
            CityRun.Reload();
            Open();

            Game.Click(Parrot + "purchaseBtn");
            Reply();

            Assert.Contains("\"Not enough gold\"", Game.Screen);
            Assert.NotNull(UnityHost.FindPath(Parrot + "purchaseBtn"));
            Assert.Equal(1999, CityRun.Manager.player.gold);
        }

        [Fact]
        public void EquippingAnotherPetTakesTheFirstOnesPlaceAndTheScreenShowsItWhenReopened()
        {
            CityRun.Enter(0, 50);
            CityRun.Saved(2101);
            Open();
            Game.Click(Dog + "purchaseBtn");
            Reply();
            Game.Click(Panda + "purchaseBtn");
            Reply();
            Game.Click(Dog + "equipBtn");
            Reply();

            Game.Click(Panda + "equipBtn");
            Reply();
            Assert.Equal("Equip", CityRun.Text(Dog + "equipBtn/Text"));
            Assert.Equal("Unequip", CityRun.Text(Panda + "equipBtn/Text"));

            Game.Click("Canvas/PetUI/Panel/CloseBtn");
            Assert.Contains("MainUI", Game.Screen);
            Open();
            Assert.Equal("Equip", CityRun.Text(Dog + "equipBtn/Text"));
            Assert.Equal("Unequip", CityRun.Text(Panda + "equipBtn/Text"));
        }

        [Fact]
        public void APetThatNeedsAnAnimalIsLockedUntilThePlayerHasIt()
        {
            CityRun.Enter(0, 100);
            Open();

            Assert.NotNull(UnityHost.FindPath(Panda + "UnlockObj"));
            Assert.Null(UnityHost.FindPath(Panda + "purchaseBtn"));
        }
    }
}
