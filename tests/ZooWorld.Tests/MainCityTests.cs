/*
 * Drives the main city through its UI: settings, habitats, the animal level-up screen, technology
 * and pets. Each test enters the city with Game.EnterCity, whose first argument is gold and second
 * treasure, as the asserted totals show. It then clicks or taps object paths under Canvas or City
 * and checks labels with Game.Text, what is shown with Game.Screen, and presence with
 * UnityHost.FindPath, which gives null for a hidden or absent object. CityRun holds shared steps:
 * changes made on the server with Game.Send, followed by Reload so that the client picks up the
 * server's state at login.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Language;
using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>What the main-city tests do in the city and, as the player, on the server.</summary>
    static class CityRun
    {
        /// <summary>
        /// The player comes back from a level in which these animals were saved: the server
        /// records them, and the game is restarted to the city, which shows them.
        /// </summary>
        public static void Saved(params int[] animals)
        {
            // The saved animal ids go to the server as the exitLevel payload.
            Game.Send("exitLevel", "{\"animals\":[" + string.Join(",", animals) + "]}");
            // The city only shows what the server sends at login, so the client must reload to see
            // the new animals.
            Reload();
        }

        /// <summary>The game restarts and logs in again, to the city as the server has it.</summary>
        public static void Reload()
        {
            Game.Restart();
            Game.Start();
            Game.Login();
        }

        /// <summary>
        /// On the server, the player reaches the last technology level (3) as the server's rules ask:
        /// a task done, the Bison studied twice, the level task run, with the gold it costs beyond
        /// the task's prize of 100, so the gold is as it was. The game sees it on its next login.
        /// </summary>
        public static void LastTechnologyLevel()
        {
            // The 2500 given equals the costs spent below, 200 and 400 for the two Bison studies
            // plus 500 and 1500 for the two technology levels, less the 100 prize.
            Game.Give(200 + 500 + 400 + 1500 - 100);
            Game.Send("submitTask", "{\"datas\":[3,0,0]}");
            Game.Send("levelUpAnimal", "{\"id\":11}");
            Game.Send("levelUpTechnology");
            // Reports a 2000 run for the level task of the second technology level.
            Game.Send("submitTask", "{\"datas\":[],\"levelData\":2000}");
            Game.Send("levelUpAnimal", "{\"id\":11}");
            Game.Send("levelUpTechnology");
        }

        /// <summary>On the server, the player plays the level through with that score (the map's next level opens).</summary>
        public static void Played(int level, int score = 0)
        {
            Game.Send("enterLevel", "{\"levelID\":" + level + "}");
            Game.Send("exitLevel", "{\"score\":" + score + "}");
        }

        /// <summary>The sure button of the message box on screen.</summary>
        public static void Sure()
        {
            // The message box is found by type, so the path holds whatever its object is named.
            Game.Click("Canvas/" + Object.FindObjectOfType<MessageBox>().gameObject.name + "/SureBtn");
            Game.Frames(2);
        }

        public static GameManager Manager { get { return PersistentSingleton<GameManager>.Instance; } }
    }

    /// <summary>The settings, from the menu to SetupUI, kept across a restart.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Paths to the settings buttons and to the language list entries (Lang1, Lang12 and so
        /// on).
        /// </summary>
        const string Setup = "Canvas/SetupUI/Panel/SetupPanel/";
        const string Languages = "Canvas/SetupUI/Panel/LanguagePanel/Scroll/Viewport/Content/";

        /// <summary>
        /// Opens the menu and then its setup button, with two frames after each click so that each
        /// screen exists before the next click.
        /// </summary>
        static void OpenSettings()
        {
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            Game.Frames(2);
            Game.Click("Canvas/MeunUI/Panel/SetupBtn");
            Game.Frames(2);
        }

        /// <summary>
        /// Turns sound and music off, clicks the quality button once (Medium to Low), opens the
        /// contact link and picks Lang1. After a reload the saved choices show in the new language,
        /// and sound effects are still off.
        /// </summary>
        [Fact]
        public void SoundMusicQualityAndLanguageAreSetFromTheMenuAndKeptAcrossARestart()
        {
            Game.EnterCity();
            OpenSettings();
            Assert.Equal("On", Game.Text(Setup + "SoundBtn/Text"));

            Game.Click(Setup + "SoundBtn");
            Game.Click(Setup + "MusicBtn");
            Game.Click(Setup + "BatteryBtn");
            Game.Click(Setup + "ContactUsBtn");
            Game.Click(Setup + "LanguageBtn");
            Game.Click(Languages + "Lang1");
            Game.Frames(2);

            // The contact button must open exactly one URL.
            Assert.Equal("https://example.com/contact", Assert.Single(Application.OpenedUrls));
            Assert.Equal("菜单", Game.Text("Canvas/MainUI/Panel/MenuBtn/Text"));
            // Choosing a language closes the settings screen.
            Assert.DoesNotContain("SetupUI", Game.Screen);

            CityRun.Reload();
            OpenSettings();
            Assert.Equal("关", Game.Text(Setup + "SoundBtn/Text"));
            Assert.Equal("关", Game.Text(Setup + "MusicBtn/Text"));
            Assert.Equal("低", Game.Text(Setup + "BatteryBtn/Text"));
            Assert.Equal("简体中文", Game.Text(Setup + "LanguageBtn/Text"));
            Assert.False(PersistentSingleton<SoundManager>.Instance.SfxOn);
        }

        /// <summary>
        /// Starting from Medium, three clicks give Low, High, Medium. Low sets the target frame
        /// rate to 30, half of the 60 that Medium has again at the end.
        /// </summary>
        [Fact]
        public void TheQualityButtonCyclesMediumLowHighAndLowHalvesTheFrameRate()
        {
            Game.EnterCity();
            OpenSettings();
            var labels = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                Game.Click(Setup + "BatteryBtn");
                labels.Add(UnityHost.FindPath(Setup + "BatteryBtn/Text").GetComponent<UnityEngine.UI.Text>().text);
                // The frame rate is checked only after the first click, while Low is set.
                if (i == 0) Assert.Equal(30, Application.targetFrameRate);
            }

            Assert.Equal(new[] { "Low", "High", "Medium" }, labels);
            Assert.Equal(60, Application.targetFrameRate);
        }

        /// <summary>
        /// Music off sets the city music volume to 0 and music on raises it again. With sound off,
        /// PlaySound returns null instead of a source.
        /// </summary>
        [Fact]
        public void MusicOffSilencesTheCityMusicAndSoundOffTheEffects()
        {
            Game.EnterCity();
            AudioSource music = UnityHost.FindPath("City/Audio/Music").GetComponent<AudioSource>();
            Assert.True(music.volume > 0);
            OpenSettings();

            Game.Click(Setup + "MusicBtn");
            Game.Click(Setup + "SoundBtn");
            // One frame lets the volume change reach the AudioSource.
            Game.Frames(1);

            Assert.Equal(0f, music.volume);
            Assert.Null(PersistentSingleton<SoundManager>.Instance.PlaySound(new AudioClip(), Vector3.zero));
            Game.Click(Setup + "MusicBtn");
            Game.Frames(1);
            Assert.True(music.volume > 0);
        }

        /// <summary>
        /// On the first start the Thai device language selects th_th. After Lang12 selects it_it, a
        /// restart with the device still set to Thai keeps it_it, so a saved choice overrides the
        /// device language.
        /// </summary>
        [Fact]
        public void TheFirstStartTakesTheDeviceLanguageAndLaterStartsTheChosenOne()
        {
            Game.EnterCity(beforeStart: () => Application.systemLanguage = SystemLanguage.Thai);
            Assert.Equal("th_th", LanguageService.Instance.Language.code);
            OpenSettings();
            Game.Click(Setup + "LanguageBtn");
            Game.Click(Languages + "Lang12");
            Assert.Equal("it_it", LanguageService.Instance.Language.code);

            Game.Restart();
            // The device language is set again before Start so that it differs from the saved
            // choice when the game reads both.
            Application.systemLanguage = SystemLanguage.Thai;
            Game.Start();

            Assert.Equal("it_it", LanguageService.Instance.Language.code);
        }

        /// <summary>
        /// Closing the screen saves the sound change. The music change made without closing it is
        /// gone after the restart, so music is still on.
        /// </summary>
        [Fact]
        public void ChangesAreSavedWhenTheScreenIsClosedAndLostWhenItIsNot()
        {
            Game.EnterCity();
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

        /// <summary>
        /// Settings go to setting.txt and the account to account.txt, and neither file holds the
        /// other's fields.
        /// </summary>
        [Fact]
        public void TheSettingsAndTheAccountAreSavedEachToItsOwnFile()
        {
            Game.EnterCity();
            CityRun.Reload();
            OpenSettings();
            Game.Click(Setup + "SoundBtn");
            Game.Click("Canvas/SetupUI/Panel/CloseBtn");

            string setting = File.ReadAllText(Path.Combine(Application.persistentDataPath, "setting.txt"));
            Assert.Contains("soundOn", setting);
            Assert.DoesNotContain("accountId", setting);
            Assert.DoesNotContain("soundOn", File.ReadAllText(Path.Combine(Application.persistentDataPath, "account.txt")));
        }

        /// <summary>
        /// The language list's back button returns to the setup panel and leaves the language at
        /// en_us. The home button goes back to MainUI, and the menu's own back button closes
        /// MeunUI.
        /// </summary>
        [Fact]
        public void TheLanguageListsBackButtonReturnsToTheSettingsAndTheMenusToMainUI()
        {
            Game.EnterCity();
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

        /// <summary>
        /// The menu's shop button opens the recharge screen, whose first item title is 60, and its
        /// task button opens the task list.
        /// </summary>
        [Fact]
        public void TheMenusShopOpensTheTreasureShopAndItsTasksTheTaskBoard()
        {
            Game.EnterCity();
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            Game.Frames(2);
            Game.Click("Canvas/MeunUI/Panel/ShopBtn");
            Game.Frames(2);
            Assert.Equal("60", Game.Text("Canvas/RechargeUI/Panel/Grid/ItemTemplate(Clone)/title"));

            Game.Click("Canvas/RechargeUI/Panel/CloseBtn");
            Game.Click("Canvas/MeunUI/Panel/TaskBtn");
            Game.Frames(2);
            Assert.NotNull(UnityHost.FindPath("Canvas/TaskUI/Panel/List/Item"));
        }
    }

    /// <summary>Choosing a habitat in the city and starting its level.</summary>
    public class HabitatTests
    {
        /// <summary>
        /// The first 100 frames let the camera settle, because taps are ignored while it moves. The
        /// tap shows Depot1's button panel, and BeginBtn hides it and starts the ship. After 50
        /// frames the ship has moved right, and after 150 more the first level of map 101 is loaded
        /// and City is gone.
        /// </summary>
        [Fact]
        public void TappingAHabitatAndItsStartButtonRequestsItsLevelAndLoadsItsScene()
        {
            Game.EnterCity();
            Game.Frames(100);

            Game.TapOn("City/Depot1");
            Assert.NotNull(UnityHost.FindPath("City/Depot1/BtnPanel"));
            Game.TapOn("City/Depot1/BtnPanel/BeginBtn");
            Assert.Null(UnityHost.FindPath("City/Depot1/BtnPanel"));
            Game.Frames(50);
            Assert.True(UnityHost.FindPath("City/Ship").transform.position.x > 0);
            Game.Frames(150);

            int level = ConfigManager.Instance.getMapData(101).levels[0];
            Assert.Equal(level, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            Assert.Equal(101, CityRun.Manager.setup.selectMap);
            Assert.Null(UnityHost.FindPath("City"));
        }

        /// <summary>
        /// Depot2 is still locked, so tapping it shows the MessageTip2 text and leaves map 101
        /// selected, with Depot1's panel still open.
        /// </summary>
        [Fact]
        public void ALockedHabitatShowsTheLockedMessageAndKeepsTheSelection()
        {
            Game.EnterCity();
            Game.Frames(100);

            Game.TapOn("City/Depot2");

            Assert.Contains(LanguageManager.Instance.getLanguage("MessageTip2"), Game.Screen);
            Assert.Equal(101, CityRun.Manager.setup.selectMap);
            Assert.NotNull(UnityHost.FindPath("City/Depot1/BtnPanel"));
        }

        /// <summary>
        /// The first tap comes straight after entering, while the camera still moves. The second
        /// comes after the menu has opened over the city. Neither shows the locked message.
        /// </summary>
        [Fact]
        public void TapsOnTheCityAreIgnoredWhileTheCameraMovesOrAScreenCoversIt()
        {
            Game.EnterCity();
            string locked = LanguageManager.Instance.getLanguage("MessageTip2");

            Game.TapOn("City/Depot2");
            Assert.DoesNotContain(locked, Game.Screen);

            Game.Frames(100);
            Game.Click("Canvas/MainUI/Panel/MenuBtn");
            Game.TapOn("City/Depot2");
            Assert.DoesNotContain(locked, Game.Screen);
        }
    }

    /// <summary>The animal level-up screen: study, ride, details and the habitat tabs.</summary>
    public class AnimalLevelUpTests
    {
        const string UI = "Canvas/AnimalLevelUpUI/Panel/";
        /// <summary>
        /// Cards in the current habitat tab, item00 being the first one.
        /// </summary>
        const string Cards = UI + "SpeciesPanel/Scroll/Viewport/Content/";

        /// <summary>
        /// Waits for the camera to settle before tapping the building, then two frames for the
        /// screen to appear.
        /// </summary>
        static void Open()
        {
            Game.Frames(100);
            Game.TapOn("City/AnimalLvUp");
            Game.Frames(2);
        }

        /// <summary>
        /// Five frames give the server's reply time to update the screen.
        /// </summary>
        static void Reply()
        {
            Game.Frames(5);
        }

        [Fact]
        public void AStudiedSpeciesCanBeRiddenAndItsDetailsAndTheOtherHabitatsAreShown()
        {
            // With 1000 gold, studying Bison costs 200 and leaves 800, reaching Lv.2. Riding sets
            // rideSpeciesId to 11 and turns the button label to Cancel. Details show 01/02
            // animals, since only 1101 of the Bison's animals is saved, and level 02/03. The
            // Jungle tab shows an undiscovered species as ??? with the level where it is found,
            // and its first card has no study button.
            Game.EnterCity(1000);
            CityRun.Saved(1101, 1201);
            Open();
            Assert.Equal("Lv.1\nBison", Game.Text(Cards + "item00/Title"));
            Assert.Equal("200", Game.Text(Cards + "item00/StudyBtn/Text"));

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Assert.Equal("Lv.2\nBison", Game.Text(Cards + "item00/Title"));
            Assert.Equal("800", Game.Text("Canvas/MainUI/Panel/Gold/Label"));

            Game.Click(Cards + "item00/RideBtn");
            Reply();
            Assert.Equal("Cancel", Game.Text(Cards + "item00/RideBtn/RideText"));
            Assert.Equal(11, CityRun.Manager.player.rideSpeciesId);

            Game.Click(Cards + "item00/DetailImg/DetailBtn");
            Assert.DoesNotContain("SpeciesPanel", Game.Screen);
            Assert.Equal("Animals: 01/02", Game.Text(UI + "DetailsPanel/SpeciesCount"));
            Assert.Equal("Level: 02/03", Game.Text(UI + "DetailsPanel/SpeciesLevel"));
            Game.Click(UI + "DetailsPanel/CloseBtn");

            Game.Click(UI + "SpeciesPanel/Tabs/JungleBtn");
            Assert.Equal("???", Game.Text(Cards + "item02/UnknownName"));
            Assert.Equal("Found in: Level 4", Game.Text(Cards + "item02/UnchainDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
        }

        [Fact]
        public void ASpeciesIsRiddenFromItsSecondLevelAndRidingItAgainEndsTheRide()
        {
            Game.EnterCity(1000);
            CityRun.Saved(1101);
            Open();
            // UnityHost.Click returns a message instead of clicking a button that is not
            // interactable; at Lv.1 the ride button also shows its lock.
            Assert.Equal("not interactable: " + Cards + "item00/RideBtn", UnityHost.Click(Cards + "item00/RideBtn"));
            Assert.NotNull(UnityHost.FindPath(Cards + "item00/RideBtn/RideLock"));

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Game.Click(Cards + "item00/RideBtn");
            Reply();
            Assert.Equal(11, CityRun.Manager.player.rideSpeciesId);
            // Riding the species that is already ridden ends the ride and sets the id back to 0.
            Game.Click(Cards + "item00/RideBtn");
            Reply();

            Assert.Equal(0, CityRun.Manager.player.rideSpeciesId);
            Assert.Equal("Ride", Game.Text(Cards + "item00/RideBtn/RideText"));
        }

        [Fact]
        public void AtTheTopLevelTheMaxButtonTakesTheStudyButtonsPlace()
        {
            // 600 gold pays exactly for two studies (200 then 400), reaching Lv.3. At that level
            // the description reads Max level and MaxLvBtn takes the study button's place.
            Game.EnterCity(600);
            CityRun.Saved(1101);
            Open();

            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();

            Assert.Equal("Lv.3\nBison", Game.Text(Cards + "item00/Title"));
            Assert.Equal("Max level", Game.Text(Cards + "item00/Describe"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
            Assert.NotNull(UnityHost.FindPath(Cards + "item00/MaxLvBtn"));
        }

        [Fact]
        public void ShortOfGoldStudyingSaysSoBeforeTheLastTechnologyLevelAndOffersTheExchangeThere()
        {
            // With 100 gold the study cannot be paid. Before the last technology level this shows
            // Not enough gold; at level 3 it offers the gold-for-treasure exchange for 1 treasure
            // instead. Either way the level stays 1. LastTechnologyLevel leaves the gold at 100,
            // so only the technology level differs between the two attempts.
            Game.EnterCity(100, 10);
            CityRun.Saved(1201);
            Open();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();
            Assert.Contains("\"Not enough gold\"", Game.Screen);
            Assert.Equal("Lv.1\nLion", Game.Text(Cards + "item00/Title"));

            CityRun.LastTechnologyLevel();
            CityRun.Reload();
            Open();
            Game.Click(Cards + "item00/StudyBtn");
            Reply();

            Assert.Contains(LanguageManager.Instance.getLanguage("ExchangeGoldByTreasure", "1"), Game.Screen);
            Assert.Equal("Lv.1\nLion", Game.Text(Cards + "item00/Title"));
        }

        [Fact]
        public void ASpeciesWithoutAnimalsShowsThatItIsNotFoundYetOnceItsLevelIsOpen()
        {
            // With no saved animals the first card shows Not found yet, with no found-in text and
            // no study button.
            Game.EnterCity();
            Open();

            Assert.Equal("Not found yet", Game.Text(Cards + "item00/NotFoundDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/UnchainDes"));
            Assert.Null(UnityHost.FindPath(Cards + "item00/StudyBtn"));
        }

        [Fact]
        public void TheDetailsButtonIsHiddenOnSpeciesWithoutAnimals()
        {
            Game.EnterCity();
            Open();
            Assert.DoesNotContain("DetailBtn", Game.Screen);
        }

        [Fact]
        public void TheDetailsArrowsStepThroughTheSpeciesAnimalsThePlayerHas()
        {
            // With both Bison animals saved, the details start at Bison with no left arrow. The
            // right arrow moves to Golden Bison, the last one, where only the left arrow remains.
            Game.EnterCity();
            CityRun.Saved(1101, 1102);
            Open();
            Game.Click(Cards + "item00/DetailImg/DetailBtn");
            Assert.Equal("Animals: 02/02", Game.Text(UI + "DetailsPanel/SpeciesCount"));
            Assert.Equal("Bison", Game.Text(UI + "DetailsPanel/Title"));
            Assert.Null(UnityHost.FindPath(UI + "DetailsPanel/LeftBtn"));

            Game.Click(UI + "DetailsPanel/RightBtn");

            Assert.Equal("Golden Bison", Game.Text(UI + "DetailsPanel/Title"));
            Assert.Null(UnityHost.FindPath(UI + "DetailsPanel/RightBtn"));
            Assert.NotNull(UnityHost.FindPath(UI + "DetailsPanel/LeftBtn"));
        }

        [Fact]
        public void TheStartButtonClosesTheScreenAndSailsAndTheCloseButtonOnlyCloses()
        {
            // The close button only hides the screen. The second tap needs no wait because the
            // camera settled during the first Open. Start hides the screen and, after 200 frames,
            // has loaded the first level of map 101.
            Game.EnterCity();
            Open();
            Game.Click(UI + "CloseBtn");
            Assert.DoesNotContain("AnimalLevelUpUI", Game.Screen);

            Game.TapOn("City/AnimalLvUp");
            Game.Click(UI + "SpeciesPanel/StartBtn");
            Assert.DoesNotContain("AnimalLevelUpUI", Game.Screen);
            Game.Frames(200);

            Assert.Equal(ConfigManager.Instance.getMapData(101).levels[0], SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
        }
    }

    /// <summary>The technology level-up, with its requirement rows.</summary>
    public class TechnologyTests
    {
        const string UI = "Canvas/TechnologyUI/Panel/";

        /// <summary>
        /// Same camera wait as the animal screen, then a tap on the laboratory.
        /// </summary>
        static void Open()
        {
            Game.Frames(100);
            Game.TapOn("City/Laboratory");
            Game.Frames(2);
        }

        /// <summary>A task done and a species studied, on the server (the first level's needs).</summary>
        static void TaskDoneAndSpeciesStudied()
        {
            // Task progress large enough to meet the task requirement, followed by one Bison
            // study, which costs 200 gold.
            Game.Send("submitTask", "{\"datas\":[1000000,1000000,1000000]}");
            Game.Send("levelUpAnimal", "{\"id\":11}");
        }

        /// <summary>Each shown requirement row: its text and what is still needed.</summary>
        static List<string> Rows()
        {
            // Each row is content, then state (how many are still needed), then done or to do
            // taken from the isComplete mark.
            return UnityHost.FindPath(UI + "Requires").GetComponentsInChildren<TechnologyRequireItem>()
                .Select(r => r.content.text + "|" + r.state.text + "|" + (r.isComplete.activeSelf ? "done" : "to do")).ToList();
        }

        [Fact]
        public void WithItsRequirementsMetTheLaboratoryLevelsUpAndOpensTheNextHabitat()
        {
            // 1000 gold less the 200 study leaves 800. The level-up costs 500, closes the screen
            // and shows Research complete!, which leaves 300. Depot2, level 4, then opens without
            // the locked message, and the laboratory shows Level:2.
            Game.EnterCity(1000);
            TaskDoneAndSpeciesStudied();
            CityRun.Reload();
            Open();
            Assert.Equal("Level:1", Game.Text(UI + "CurrentLevel"));
            Assert.Equal("Research unlocks level 4", Game.Text(UI + "NextInfo"));
            Assert.Equal(new[] { "Tasks to complete: |0|done", "Animal level-ups needed: |0|done" }, Rows());
            string gold = Game.Text("Canvas/MainUI/Panel/Gold/Label");

            Game.Click(UI + "LevelUpBtn");
            Game.Frames(5);

            Assert.DoesNotContain("TechnologyUI", Game.Screen);
            Assert.Contains("Research complete!", Game.Screen);
            Assert.Equal((int.Parse(gold) - 500).ToString(), Game.Text("Canvas/MainUI/Panel/Gold/Label"));
            Game.TapOn("City/Depot2");
            Assert.DoesNotContain(LanguageManager.Instance.getLanguage("MessageTip2"), Game.Screen);
            Assert.NotNull(UnityHost.FindPath("City/Depot2/BtnPanel"));
            Game.TapOn("City/Laboratory");
            Assert.Equal("Level:2", Game.Text(UI + "CurrentLevel"));
        }

        [Fact]
        public void UnmetRequirementsAreShownToDoAndTheLevelUpIsNotAsked()
        {
            // With nothing done, both rows need 1. The level-up button changes nothing, and after
            // a reload the server still reports level 1.
            Game.EnterCity(1000);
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
            // 600 gold less the two studies (200 and 400) leaves 0, under the 500 level-up cost,
            // so the screen shows Not enough gold and the level stays 1.
            Game.EnterCity(600);
            TaskDoneAndSpeciesStudied();
            Game.Send("levelUpAnimal", "{\"id\":11}");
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
            // At level 2 the next unlock is level 7. The rows are the level task 601 with its run
            // target still needed, Bison level-ups already met, and one plains level-up still to
            // do.
            Game.EnterCity(1000);
            TaskDoneAndSpeciesStudied();
            Game.Send("levelUpTechnology", "{}");
            CityRun.Reload();
            Open();

            TaskData task = ConfigManager.Instance.getTaskData(601);
            Assert.Equal("Research unlocks level 7", Game.Text(UI + "NextInfo"));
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
            // At level 3 the screen shows Max level reached, with no level-up button and no
            // requirement rows.
            Game.EnterCity();
            CityRun.LastTechnologyLevel();
            CityRun.Reload();
            Open();

            Assert.Equal("Level:3", Game.Text(UI + "CurrentLevel"));
            Assert.Equal("Max level reached", Game.Text(UI + "NextInfo"));
            Assert.Null(UnityHost.FindPath(UI + "LevelUpBtn"));
            Assert.Empty(Rows());
        }
    }

    /// <summary>Pets, bought with gold or treasure, equipped and unequipped.</summary>
    public class PetTests
    {
        const string Items = "Canvas/PetUI/Panel/Scroll/Viewport/Content/";
        /// <summary>
        /// Cards in list order: item00 Dog, item01 Parrot, item02 Panda.
        /// </summary>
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
            // Saving 2101 unlocks the Panda. Its price of 50 treasure takes 80 down to 30 and
            // swaps the buy button for Equip. Equipping shows the Equipped mark and sets the
            // current pet to 70103, and unequipping sets it back to 0.
            Game.EnterCity(0, 80);
            CityRun.Saved(2101);
            Open();
            Assert.Equal("50", Game.Text(Panda + "purchaseBtn/Text"));

            Game.Click(Panda + "purchaseBtn");
            Reply();
            Assert.Equal(30, CityRun.Manager.player.treasure);
            Assert.Equal("Equip", Game.Text(Panda + "equipBtn/Text"));
            Assert.Null(UnityHost.FindPath(Panda + "purchaseBtn"));

            Game.Click(Panda + "equipBtn");
            Reply();
            Assert.Equal("Unequip", Game.Text(Panda + "equipBtn/Text"));
            Assert.NotNull(UnityHost.FindPath(Panda + "Equipped"));
            Assert.Equal(70103, CityRun.Manager.player.getCurPetID());

            Game.Click(Panda + "equipBtn");
            Reply();
            Assert.Equal("Equip", Game.Text(Panda + "equipBtn/Text"));
            Assert.Null(UnityHost.FindPath(Panda + "Equipped"));
            Assert.Equal(0, CityRun.Manager.player.getCurPetID());
        }

        [Fact]
        public void APetPricedInGoldIsPaidInGoldOnceItsLevelIsOpen()
        {
            // The Parrot stays locked until level 3, which opens once the player has played map
            // 101's first two levels on the server. It then costs 2000 gold, so 2500 leaves 500.
            Game.EnterCity(2500);
            Open();
            Assert.Equal("Found in: Level 3", Game.Text(Parrot + "UnlockObj/Text"));
            Assert.Null(UnityHost.FindPath(Parrot + "purchaseBtn"));
            Game.Click("Canvas/PetUI/Panel/CloseBtn");
            int[] levels = ConfigManager.Instance.getMapData(101).levels;
            CityRun.Played(levels[0]);
            CityRun.Played(levels[1]);
            CityRun.Reload();
            Open();
            Assert.Equal("2000", Game.Text(Parrot + "purchaseBtn/Text"));

            Game.Click(Parrot + "purchaseBtn");
            Reply();

            Assert.Equal("Equip", Game.Text(Parrot + "equipBtn/Text"));
            Assert.Equal(500, CityRun.Manager.player.gold);
        }

        [Fact]
        public void ShortOfTreasureThePromptLeadsToTheTreasureShopAndNothingIsBought()
        {
            // 49 treasure is one short of the Panda's 50. Sure on the prompt opens the recharge
            // screen, and the treasure stays 49.
            Game.EnterCity(0, 49);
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
            // 1999 gold is one short of the Parrot's 2000, so the buy button stays and the gold is
            // unchanged.
            Game.EnterCity(1999);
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
            // With the Dog equipped, equipping the Panda unequips the Dog. The same state shows
            // again after the screen is closed and reopened.
            Game.EnterCity(0, 50);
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
            Assert.Equal("Equip", Game.Text(Dog + "equipBtn/Text"));
            Assert.Equal("Unequip", Game.Text(Panda + "equipBtn/Text"));

            Game.Click("Canvas/PetUI/Panel/CloseBtn");
            Assert.Contains("MainUI", Game.Screen);
            Open();
            Assert.Equal("Equip", Game.Text(Dog + "equipBtn/Text"));
            Assert.Equal("Unequip", Game.Text(Panda + "equipBtn/Text"));
        }

        [Fact]
        public void APetThatNeedsAnAnimalIsLockedUntilThePlayerHasIt()
        {
            // Without animal 2101 the Panda shows its unlock hint and no buy button, even with 100
            // treasure.
            Game.EnterCity(0, 100);
            Open();

            Assert.NotNull(UnityHost.FindPath(Panda + "UnlockObj"));
            Assert.Null(UnityHost.FindPath(Panda + "purchaseBtn"));
        }
    }
}
