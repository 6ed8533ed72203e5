/*
 * Tests for the dress-up screen, task board, achievements, rank boards and shop, run in the main
 * city with Game.EnterCity and 150 frames of settling. A nested City class, separate from the
 * other test class's helper, holds path prefixes and finds the active rows of lists. It also
 * creates rival accounts straight through the server using their own sid cookies. Assertions read
 * UI texts and colors, the preview ship player's DressUpInterface and EffectInterface2, and the
 * server's saved player from City.Saved. Dress-up helpers such as OpenDressTab and
 * OpenShopFromTheCrown chain clicks, so they rely on the screen state that earlier steps leave
 * behind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using NORDEREN;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>Dress-up, tasks, achievements, ranks and the shop.</summary>
    public class CityShopAndProgressTests
    {
        /// <summary>What the tests read in the main city, and the other players on the server.</summary>
        static class City
        {
            /// <summary>
            /// Path prefixes, joined to child names when building full paths.
            /// </summary>
            public const string MainUI = "Canvas/MainUI/Panel/";
            public const string Box = "Canvas/MessageBox(Clone)/";

            /// <summary>A tap on a city object, at the screen point where the camera shows it.</summary>
            public static void Tap(string path)
            {
                // Game.TapOn taps the object at its point on screen; the 10 frames let the tapped
                // screen open.
                Game.TapOn(path);
                Game.Frames(10);
            }

            public static bool Shown(string path) { return UnityHost.FindPath(path) != null; }

            /// <summary>The active rows under a list object (rows that share a name can't be told apart by path).</summary>
            public static List<GameObject> Rows(string list)
            {
                // The list must exist, or FindPath's null fails here, and only children whose own
                // activeSelf is true count. So row i is the i-th active row, and inactive
                // templates or pooled rows are skipped.
                Transform t = UnityHost.FindPath(list).transform;
                return Enumerable.Range(0, t.childCount).Select(k => t.GetChild(k).gameObject).Where(g => g.activeSelf).ToList();
            }

            public static GameObject Row(string list, int i) { return Rows(list)[i]; }

            /// <summary>Whether the part at the path under the list's i-th row is shown.</summary>
            public static bool Shown(string list, int i, string part)
            {
                // Find takes a path relative to the row; a missing part counts as hidden, and
                // activeInHierarchy also counts a part under a hidden parent as hidden.
                Transform t = Row(list, i).transform.Find(part);
                return t != null && t.gameObject.activeInHierarchy;
            }

            public static void ClickRow(string list, int i)
            {
                // Invokes the button's onClick directly, with no hit test; the row must carry a
                // Button, because GetComponent gives null otherwise.
                Row(list, i).GetComponent<Button>().onClick.Invoke();
            }

            /// <summary>Another player, named, with a high score on map 101 and, when given, on map 102
            /// (the technology level-up that opens it first). Returns the account's name.</summary>
            public static string Rival(string name, int score101, int score102 = 0)
            {
                // A login with an empty body makes a new account; its sign becomes the sid cookie
                // for the rest of the calls.
                JsonNode login = JsonNode.Parse(Game.Server.Handle("/login", "{}"));
                string cookie = "sid=" + login["sign"], account = (string)login["accountName"];
                Game.Send("levelGuide", Game.TutorialDone, cookie);
                Game.Send("changeName", "{\"name\":\"" + name + "\"}", cookie);
                Game.Send("enterLevel", "{\"levelID\":\"1011\"}", cookie);
                // Playing level 1011 and leaving with a score sets this account's score on map
                // 101.
                Game.Send("exitLevel", "{\"score\":\"" + score101 + "\"}", cookie);
                if (score102 > 0)
                {
                    // The 700 gold, the finished task and the animal level-up meet the
                    // requirements of the technology level-up, which opens map 102 for level 1021.
                    Game.Give(700, 0, cookie);
                    Game.Send("submitTask", "{\"datas\":\"[3,0,0]\",\"levelData\":\"0\"}", cookie);
                    Game.Send("levelUpAnimal", "{\"id\":\"11\"}", cookie);
                    Game.Send("levelUpTechnology", "{}", cookie);
                    Game.Send("enterLevel", "{\"levelID\":\"1021\"}", cookie);
                    Game.Send("exitLevel", "{\"score\":\"" + score102 + "\"}", cookie);
                }
                return account;
            }

            /// <summary>Binds the account to the sign-in stand-in's user.</summary>
            public static void BindStandInUser(string account)
            {
                // The account name must begin with "guest", and the rest is taken as the account
                // ID; a shorter name throws.
                string id = account.Substring("guest".Length);
                JsonNode login = JsonNode.Parse(Game.Server.Handle("/login", "{\"accountName\":\"" + account + "\",\"accountId\":\"" + id + "\"}"));
                // After this bind, a client bind with the same token finds the user taken by this
                // account.
                Game.Send("bind", "{\"token\":\"" + Heater.Facebook.FBManager.StandInUser.AccessToken + "\"}", "sid=" + login["sign"]);
            }

            /// <summary>The player as the server keeps it.</summary>
            public static JsonNode Saved { get { return JsonNode.Parse(Game.Send("loginGame"))["p"]; } }
        }

        const string Dress = "Canvas/DressUpUI/Panel/";
        const string DressGrid = Dress + "DressPanel/Grid";
        /// <summary>
        /// Matches the first row with this name, so rows after it need City.Row or City.ClickRow.
        /// </summary>
        const string DressRow = DressGrid + "/ItemTemplate(Clone)";

        /// <summary>
        /// Both previews are read from the ship player found in the scene, so a dress-up screen
        /// must be open over the city.
        /// </summary>
        static DressUpInterface Preview { get { return Object.FindObjectOfType<ShipManager>().player.GetComponentInChildren<DressUpInterface>(); } }
        static EffectInterface2 PreviewEffects { get { return Object.FindObjectOfType<ShipManager>().player.GetComponent<EffectInterface2>(); } }

        /// <summary>
        /// Opens the dress-up screen from the main UI, then the given tab, allowing 5 frames after
        /// each click.
        /// </summary>
        static void OpenDressTab(string tab)
        {
            Game.Click(City.MainUI + "DressUpBtn");
            Game.Frames(5);
            Game.Click(Dress + "DressPanel/Tabs/" + tab);
            Game.Frames(5);
        }

        // ---- dress-up ----

        [Fact]
        public void DressUpPreviewsBuysWearsAndTakesOffAnOutfit()
        {
            Game.EnterCity(gold: 1000, frames: 150);
            OpenDressTab("ClothBtn");
            // Gold 1000 covers this 300-gold item.
            Assert.Equal("300", Game.Text(DressRow + "/PrizePlate/PrizeText"));

            Game.Click(DressRow);
            Game.Frames(5);
            Assert.Equal("Shirt", Game.Text(Dress + "DetailPanel/Name"));
            // Clicking an unbought row previews it right away, before any purchase.
            Assert.Equal(50201, Preview.clothAtlas);

            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(10);
            // 1000 − 300 = 700; the item is then worn at once, with its Toggle shown and its price
            // plate hidden.
            Assert.Equal("700", Game.Text(City.MainUI + "Gold/Label"));
            Assert.True(City.Shown(DressGrid, 0, "Toggle"));
            Assert.False(City.Shown(DressGrid, 0, "PrizePlate"));
            Assert.Equal(40201, (int)City.Saved["fashion"]["body"]);

            Game.Click(DressRow);
            Game.Frames(10);
            // Clicking the worn row takes it off: the server slot becomes 0 and the preview
            // returns to the base atlas.
            Assert.False(City.Shown(DressGrid, 0, "Toggle"));
            Assert.Equal(0, (int)City.Saved["fashion"]["body"]);
            Assert.Equal(50000, Preview.clothAtlas);

            // A third click wears it again, with no second payment.
            Game.Click(DressRow);
            Game.Frames(10);
            Assert.True(City.Shown(DressGrid, 0, "Toggle"));
            Assert.Equal(40201, (int)City.Saved["fashion"]["body"]);
            Assert.Equal(50201, Preview.clothAtlas);
        }

        [Theory]
        [InlineData("Panel/DetailPanel/ReturnBtn")]
        [InlineData("Mask")]
        public void LeavingAnUnboughtItemsDetailsRevertsThePreviewAndTheMaskThenClosesTheScreen(string back)
        {
            Game.EnterCity(frames: 150);
            OpenDressTab("BoardBtn");
            Game.Click(DressRow);
            Game.Frames(5);
            Assert.Equal(50401, Preview.boardAtlas);
            // Board items change the effect list as well as the atlas, and both must be reverted.
            Assert.Equal(new[] { 90003 }, PreviewEffects.effects);

            // back is a path under DressUpUI; both the return button and the mask only close the
            // details while an item is open.
            Game.Click("Canvas/DressUpUI/" + back);
            Game.Frames(5);
            Assert.Equal(50000, Preview.boardAtlas);
            Assert.Equal(new[] { 90001 }, PreviewEffects.effects);
            Assert.False(City.Shown(Dress + "DetailPanel"));
            Assert.True(City.Shown(Dress + "DressPanel"));

            // With no details open, the mask closes the whole screen.
            Game.Click("Canvas/DressUpUI/Mask");
            Game.Frames(5);
            Assert.False(City.Shown("Canvas/DressUpUI"));
        }

        [Fact]
        public void WearingAnotherItemInTheSlotTakesTheFormerOneOffItsRow()
        {
            // 300 gold buys the first head item and 30 treasure buys the second, and both sums end
            // at 0.
            Game.EnterCity(gold: 300, treasure: 30, frames: 150);
            OpenDressTab("HeadBtn");
            Game.Click(DressRow);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(10);
            Assert.True(City.Shown(DressGrid, 0, "Toggle"));

            // Row 1 is reached by index because the rows share a name.
            City.ClickRow(DressGrid, 1);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(10);

            Assert.Equal("0", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.Equal(40102, (int)City.Saved["fashion"]["head"]);
            Assert.True(City.Shown(DressGrid, 1, "Toggle"));
            // Wearing the second item in the same slot clears the first item's Toggle.
            Assert.False(City.Shown(DressGrid, 0, "Toggle"));
            Assert.Equal(50102, Preview.headAtlas);
        }

        [Fact]
        public void BuyingWithoutEnoughTreasureOffersTheTreasureShop()
        {
            // 10 treasure is short of the 30 this item costs.
            Game.EnterCity(treasure: 10, frames: 150);
            OpenDressTab("HeadBtn");
            City.ClickRow(DressGrid, 1);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(5);
            Assert.Equal("Not enough treasure. Recharge now?", Game.Text(City.Box + "Content"));

            Game.Click(City.Box + "SureBtn");
            Game.Frames(5);

            Assert.True(City.Shown("Canvas/RechargeUI"));
            Assert.Equal("60", Game.Text("Canvas/RechargeUI/Panel/Grid/ItemTemplate(Clone)/title"));
            // Nothing was bought, so the owned list stays empty at the server.
            Assert.Empty((JsonArray)City.Saved["fashion"]["owers"]);
        }

        // ---- tasks ----

        const string Task0 = "Canvas/TaskUI/Panel/List/Item/";

        [Fact]
        public void TaskBoardRefreshesATaskForTreasureAndGoSailsToItsMap()
        {
            // A new player, only level 1011 open: the slot's own task is the one left to give.
            Game.EnterCity(treasure: 15, frames: 150);
            // A new player with only level 1011 open: the board offers the slot's own task and no
            // free refresh yet.
            City.Tap("City/TaskBoard");
            Assert.Equal("Save 3 bisons", Game.Text(Task0 + "infoPanel/des"));
            Assert.Equal("0/3", Game.Text(Task0 + "infoPanel/state"));
            Assert.False(City.Shown(Task0 + "infoPanel/freeUpdateBtn"));

            // A paid refresh costs 10 of the 15 treasure and, with nothing else to give, returns
            // the same task.
            Game.Click(Task0 + "infoPanel/updateBtn");
            Game.Frames(10);
            Assert.Equal("Save 3 bisons", Game.Text(Task0 + "infoPanel/des"));
            Assert.Equal("5", Game.Text(City.MainUI + "Treasure/Label"));

            Game.Click(Task0 + "infoPanel/goBtn");
            // Go closes the board and loads level 1011; the 200 frames allow for the scene change.
            Game.Frames(200);
            Assert.False(City.Shown("Canvas/TaskUI"));
            Assert.Equal(1011, SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
        }

        [Fact]
        public void AfterTheFreeTimeATaskRefreshesForFree()
        {
            long start = 1800000000000;
            // The server clock is fixed at start before the game starts, then moved 31 minutes
            // ahead before entering the city, so the free-refresh wait has passed.
            Game.EnterCity(treasure: 10, beforeStart: () => Game.Server.Now = () => start, before: () =>
            {
                Game.Server.Now = () => start + 31 * 60000L;
                CityRun.Played(1011);
            }, frames: 150);
            City.Tap("City/TaskBoard");
            // Once the wait has passed, only the free button is shown.
            Assert.False(City.Shown(Task0 + "infoPanel/updateBtn"));

            Game.Click(Task0 + "infoPanel/freeUpdateBtn");
            Game.Frames(10);

            // With level 1011 played, the refresh gives a different task and the 10 treasure stays
            // unspent.
            Assert.Equal("Run 1000 m riding a lion", Game.Text(Task0 + "infoPanel/des"));
            Assert.Equal("10", Game.Text(City.MainUI + "Treasure/Label"));
        }

        [Fact]
        public void ADoneTasksSlotCoolsDownUntilTheCooldownIsClearedForTreasure()
        {
            // Submitting the slot's task before entering leaves the slot cooling down, with just
            // under 30 minutes left.
            Game.EnterCity(treasure: 10, before: () => Game.Send("submitTask", "{\"datas\":\"[3,0,0]\",\"levelData\":\"0\"}"), frames: 150);
            City.Tap("City/TaskBoard");
            Assert.False(City.Shown(Task0 + "infoPanel"));
            Assert.StartsWith("00:29:", Game.Text(Task0 + "cdPanel/cd"));
            // Paper1 on the board is hidden while the slot cools down.
            Assert.False(City.Shown("City/TaskBoard/Paper1"));

            // Clearing the cooldown costs all 10 treasure and brings the task and the paper back.
            Game.Click(Task0 + "cdPanel/clearCDBtn");
            Game.Frames(10);

            Assert.Equal("Save 3 bisons", Game.Text(Task0 + "infoPanel/des"));
            Assert.Equal("0", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.True(City.Shown("City/TaskBoard/Paper1"));
        }

        [Fact]
        public void APaidRefreshWithoutTreasureShowsTheServersRefusalAndKeepsTheTask()
        {
            Game.EnterCity(before: () => CityRun.Played(1011), frames: 150);
            City.Tap("City/TaskBoard");

            // With 0 treasure the client still sends the paid refresh; the server refuses with
            // error 1003 and the old task stays.
            Game.Click(Task0 + "infoPanel/updateBtn");
            Game.Frames(10);

            Assert.Equal(ConfigManager.Instance.getError(1003), Game.Text(City.Box + "Content"));
            Assert.Equal("Save 3 bisons", Game.Text(Task0 + "infoPanel/des"));
        }

        // ---- achievements ----

        const string Achievements = "Canvas/AchievementUI/Panel/Scroll/Viewport/Content";

        [Fact]
        public void AReachedAchievementsRewardIsClaimedAndItsRowShowsDone()
        {
            // The reported data reach the first achievement's goal and leave the second at 49 of
            // 50.
            Game.EnterCity(before: () => Game.Send("submitAchievement", "{\"datas\":\"[10,49,0,0,0,0]\"}"), frames: 150);
            Game.Click(City.MainUI + "AchievementBtn");
            Game.Frames(5);
            Assert.True(City.Shown(Achievements, 0, "getBtn"));
            Assert.False(City.Shown(Achievements, 0, "state"));
            Assert.False(City.Shown(Achievements, 1, "getBtn"));
            // The second row's progress text is read directly, because its state part is shown.
            Assert.Equal("49/50", City.Row(Achievements, 1).transform.Find("state").GetComponent<Text>().text);

            // "/Item/getBtn" resolves to the first row named Item, which is the claimable one.
            Game.Click(Achievements + "/Item/getBtn");
            Game.Frames(10);

            // Claiming gives 5 treasure and turns the panel's State count to 1; the server marks
            // the achievement complete.
            Assert.Equal("5", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.Equal("1", Game.Text("Canvas/AchievementUI/Panel/State"));
            Assert.True(City.Shown(Achievements, 0, "completeText"));
            Assert.False(City.Shown(Achievements, 0, "getBtn"));
            Assert.True((bool)City.Saved["achievements"][0]["isComplete"]);
        }

        [Fact]
        public void TheListOpensOnTheFirstClaimableRowsPageAndAClaimMovesOnToTheNext()
        {
            // The first and fifth rows can be claimed; after 100 frames of scrolling, the list
            // rests at the top, on the first claimable row's page.
            Game.EnterCity(before: () => Game.Send("submitAchievement", "{\"datas\":\"[10,0,0,0,3,0]\"}"), frames: 150);
            Game.Click(City.MainUI + "AchievementBtn");
            Game.Frames(100);
            RectTransform content = UnityHost.FindPath(Achievements).GetComponent<RectTransform>();
            Assert.InRange(content.anchoredPosition.y, -0.5f, 0.5f);

            Game.Click(Achievements + "/Item/getBtn");
            Game.Frames(100);

            // After the claim, the content scrolls to y 390, the position expected for the page
            // with row 4, whose get button shows.
            Assert.InRange(content.anchoredPosition.y, 389.5f, 390.5f);
            Assert.True(City.Shown(Achievements, 4, "getBtn"));
        }

        // ---- ranks ----

        const string Ranks = "Canvas/RankUI/Panel/";
        const string RankRows = Ranks + "Scroll/Viewport/Content";

        static string RankName(int row) { return City.Row(RankRows, row).transform.Find("PlayerName").GetComponent<Text>().text; }

        /// <summary>The number that a row's image digits show.</summary>
        static string Score(GameObject row)
        {
            Transform digits = row.transform.Find("Score");
            // The score is drawn as image digits, and each active digit's sprite name is taken as
            // its character, in child order.
            return string.Concat(Enumerable.Range(0, digits.childCount).Select(digits.GetChild).Where(d => d.gameObject.activeSelf).Select(d => d.GetComponent<Image>().sprite.name));
        }

        [Fact]
        public void RanksShowEachMapsBoardAndAskAnUnboundPlayerToBind()
        {
            Game.EnterCity(before: () =>
            {
                // The player scores 700 on map 101 and has no name, so the row between Ann (900)
                // and Dee (100) shows "".
                CityRun.Played(1011, 700);
                City.Rival("Ann", 900);
                City.Rival("Dee", 100, 300);
            }, frames: 150);
            Game.Click(City.MainUI + "RankBtn");
            Game.Frames(10);
            Assert.Equal(new[] { "Ann", "", "Dee" }, new[] { RankName(0), RankName(1), RankName(2) });
            Assert.Equal("900", Score(City.Row(RankRows, 0)));
            // A player who is not bound to Facebook sees a prompt to bind instead of their own
            // rank.
            Assert.Equal("Bind Facebook to join the ranking", Game.Text(Ranks + "MyRank/TipDes"));

            // The middle tab is map 102, where only Dee, with 300, has a score.
            Game.Click(Ranks + "Tags/MiddleTag");
            Game.Frames(10);
            Assert.Equal("Dee", RankName(0));
            Assert.Equal("300", Score(City.Row(RankRows, 0)));
            Assert.Single(City.Rows(RankRows));

            // The right tab's map has no scores, so a tip replaces the rows.
            Game.Click(Ranks + "Tags/RightTag");
            Game.Frames(10);
            Assert.Equal("Nobody is ranked in Ice Field yet", Game.Text(Ranks + "TipDes"));
            Assert.False(City.Shown(RankRows + "/RankItem(Clone)"));
        }

        [Fact]
        public void APlayerOnTheAccountBoundToFacebookSeesTheirOwnRank()
        {
            Game.Fresh();
            Game.Start();
            City.Rival("Bob", 900);
            City.Rival("Cid", 800);
            City.Rival("Eve", 700);
            // Ann is fourth of the four rivals with 500, below 900, 800 and 700.
            string ann = City.Rival("Ann", 500);
            City.BindStandInUser(ann);
            // This client's bind finds the user taken by Ann's account, and Sure switches to that
            // account before logging in.
            Game.Click("Canvas/LoginUI/Panel/FbBtn");
            Game.Frames(10);
            Game.Click(City.Box + "SureBtn");
            Game.Frames(20);
            Game.Login(150);

            Game.Click(City.MainUI + "RankBtn");
            Game.Frames(10);

            // The bound player sees their own row: name, rank "4." and score.
            Assert.Equal("Ann", Game.Text(Ranks + "MyRank/PlayerName"));
            Assert.Equal("4.", Game.Text(Ranks + "MyRank/Rank"));
            Assert.Equal("500", Score(UnityHost.FindPath(Ranks + "MyRank")));
            Assert.False(City.Shown(Ranks + "MyRank/TipDes"));
        }

        // ---- the shop ----

        const string Shop = "Canvas/RechargeUI/Panel/";
        const string ShopRow = Shop + "Grid/ItemTemplate(Clone)";

        /// <summary>The shop as a player short of treasure for the crown reaches it.</summary>
        static void OpenShopFromTheCrown()
        {
            // Row 1 of the head tab costs 30 treasure; the path only works while the player is
            // short of it, because the recharge prompt is what opens the shop.
            OpenDressTab("HeadBtn");
            City.ClickRow(DressGrid, 1);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(5);
            Game.Click(City.Box + "SureBtn");
            Game.Frames(5);
        }

        [Fact]
        public void TheShopExchangesTreasureForGold()
        {
            Game.EnterCity(gold: 5, treasure: 12, frames: 150);
            OpenShopFromTheCrown();
            Game.Click(Shop + "Tabs/GoldBtn");
            Game.Frames(5);
            // The gold tab's first offer is 1000 gold for 10 treasure.
            Assert.Equal("1000", Game.Text(ShopRow + "/title"));
            Assert.Equal("10", Game.Text(ShopRow + "/priceNum"));

            Game.Click(ShopRow);
            Game.Frames(10);

            // 5 + 1000 = 1005 gold and 12 − 10 = 2 treasure; the price turns red because 2 is
            // below 10.
            Assert.Equal("1005", Game.Text(City.MainUI + "Gold/Label"));
            Assert.Equal("2", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.Equal(Color.red, City.Row(Shop + "Grid", 0).transform.Find("priceNum").GetComponent<Text>().color);
            Assert.Contains("Got 1000 gold", Game.Screen);
            Assert.False(City.Shown("Canvas/FullScreenMask"));
        }

        [Fact]
        public void ExchangingWithoutEnoughTreasureOffersTheTreasureTabInstead()
        {
            // 5 treasure is short of both the crown and the 10-treasure gold offer.
            Game.EnterCity(treasure: 5, frames: 150);
            OpenShopFromTheCrown();
            Game.Click(Shop + "Tabs/GoldBtn");
            Game.Click(ShopRow);
            Game.Frames(5);
            Assert.Equal("Not enough treasure. Recharge now?", Game.Text(City.Box + "Content"));

            // Sure switches the shop to its treasure tab (first offer 60) without spending
            // anything.
            Game.Click(City.Box + "SureBtn");
            Game.Frames(5);

            Assert.Equal("60", Game.Text(ShopRow + "/title"));
            Assert.Equal("5", Game.Text(City.MainUI + "Treasure/Label"));
        }

        [Fact]
        public void TreasureBoughtInTheShopAndPaidByTheStoreReachesTheServer()
        {
            Game.EnterCity(frames: 150);
            OpenShopFromTheCrown();
            // PayNext is set before the click; the test expects the 60 treasure both on screen and
            // at the server, the mask gone, and no cached purchase left.
            UnityEngine.Purchasing.StandInStore.PayNext = true;

            Game.Click(ShopRow);
            Game.Frames(10);

            Assert.Equal("60", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.Equal(60, (int)City.Saved["treasure"]);
            Assert.False(City.Shown("Canvas/FullScreenMask"));
            Assert.False(PersistentSingleton<GameManager>.Instance.hasPuchaseCache());
        }

        [Fact]
        public void ShortOfGoldBeforeTechnology3ThePromptPointsToTheTaskBoard()
        {
            // Gold 100 is short of the 300-gold head item; before technology level 3 the box has
            // only ConfirmBtn.
            Game.EnterCity(gold: 100, treasure: 10, frames: 150);
            OpenDressTab("HeadBtn");
            Game.Click(DressRow);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(5);
            Assert.Equal("Not enough gold", Game.Text(City.Box + "Content"));

            Game.Click(City.Box + "ConfirmBtn");
            Game.Frames(5);

            // Confirming points the tip arrow at the task board's click position, and neither
            // currency changes.
            Vector3 taskBoard = Object.FindObjectOfType<ShipManager>().taskButton.GetClickTipPos();
            Assert.Contains(UnityHost.SceneObjects(), g => g.name == "TipArrow(Clone)" && g.activeInHierarchy && g.transform.position == taskBoard);
            Assert.Equal("100", Game.Text(City.MainUI + "Gold/Label"));
            Assert.Equal("10", Game.Text(City.MainUI + "Treasure/Label"));
        }

        [Fact]
        public void ShortOfGoldAtTechnology3ThePromptExchangesTheMissingGoldAndTheItemCanBeBought()
        {
            // After LastTechnologyLevel, the prompt offers to exchange the 200 missing gold (300 −
            // 100) for 2 treasure, matching the shop's 1000 gold for 10 treasure.
            Game.EnterCity(gold: 100, treasure: 10, before: CityRun.LastTechnologyLevel, frames: 150);
            OpenDressTab("HeadBtn");
            Game.Click(DressRow);
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(5);
            Assert.Equal("Not enough gold. Exchange 2 treasure for the missing gold?", Game.Text(City.Box + "Content"));
            Assert.Equal(Color.red, UnityHost.FindPath(Dress + "DetailPanel/PurchseBtn/Prize").GetComponent<Text>().color);

            Game.Click(City.Box + "SureBtn");
            Game.Frames(10);
            // After the exchange, gold is 300 and treasure 10 − 2 = 8, and the price turns white.
            Assert.Equal("300", Game.Text(City.MainUI + "Gold/Label"));
            Assert.Equal("8", Game.Text(City.MainUI + "Treasure/Label"));
            Assert.Equal(Color.white, UnityHost.FindPath(Dress + "DetailPanel/PurchseBtn/Prize").GetComponent<Text>().color);

            // The purchase then spends all 300 gold, and the item is worn in the head slot.
            Game.Click(Dress + "DetailPanel/PurchseBtn");
            Game.Frames(10);
            Assert.Equal("0", Game.Text(City.MainUI + "Gold/Label"));
            Assert.Equal(40101, (int)City.Saved["fashion"]["head"]);
        }
    }
}
