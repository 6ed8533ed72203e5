/*
 * Tests that drive the whole game client through screens, taps and the server to check the prize
 * box, the city guide and next-goal hint, what entering the city hands over, and LoginUI's account
 * binding and save deletion. Most tests start with City.Enter, which wraps Game.EnterCity and then
 * clicks through the guide. Actions are clicks on object paths or taps at screen points, each
 * followed by a run of frames so the client can answer. Assertions then search the text of
 * Game.Screen or read the server, the saved purchase cache and static recorders such as
 * Advertisement.Shown. Game.Server.Now is a replaceable clock that some helpers shift to fake
 * elapsed time, and a session must run Fresh or Restart, then Start, then Login, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NORDEREN;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>The prize box, the main-city guide and the next-goal hint,
    /// what entering the city brings (mail, videos, an unfinished purchase), and LoginUI's account
    /// binding and save deletion.</summary>
    public class CityEntryAndAccountTests
    {
        /// <summary>
        /// Buttons of the two-button message box; the one-button box's ConfirmBtn is the Ok
        /// constant declared further down.
        /// </summary>
        const string Sure = "Canvas/MessageBox(Clone)/SureBtn";
        const string Cancel = "Canvas/MessageBox(Clone)/CancelBtn";

        // ---- the prize box ----

        [Fact]
        public void TappingTheReadyPrizeBoxOpensItFreeAndItsGoldShows()
        {
            City.Enter();

            // The first tap on a ready box opens it without a prompt, so the 300 gold is the box's
            // prize.
            City.TapPrizeBox();

            string screen = Game.Screen;
            Assert.Contains("Label \"300\"", screen);
            City.TipShows("Prize box: +300 gold");
            // Only the prefix is matched, because the countdown has already ticked for a few
            // seconds during the frames run after opening.
            Assert.Contains("Time \"00:59:5", screen);
        }

        [Fact]
        public void OpeningEarlyCostsTreasureForEachWholeMinuteLeft()
        {
            City.Enter(treasure: 200);
            City.TapPrizeBox();

            // The second tap finds the box counting down with 59 whole minutes left, and 59 × 2 =
            // 118 treasure is the price this test expects.
            City.TapPrizeBox();
            Assert.Contains("Open the prize box now for 118 treasure?", Game.Screen);
            Game.Click(Sure);
            Game.Frames(10);

            // 200 − 118 = 82 treasure left, and 300 + 300 = 600 gold from the two openings.
            Assert.Contains("Label \"82\"", Game.Screen);
            Assert.Contains("Label \"600\"", Game.Screen);
        }

        [Fact]
        public void AnErrorArrivingWhileThePromptIsShownWaitsBehindIt_AndConfirmingThePromptStillOpensTheBox()
        {
            City.Enter(treasure: 200);
            City.TapPrizeBox();

            City.TapPrizeBox();
            // Asks for an exchange far beyond the player's treasure so that the server answers
            // with error 1003 while the prize-box prompt is still up.
            PersistentSingleton<NetManager>.Instance.sendExchangeGoldByTreausureMessage(1000000);
            Game.Frames(5);
            // The error must not replace the prompt; it has to wait until the prompt is answered.
            Assert.Contains("Open the prize box now for 118 treasure?", Game.Screen);
            Game.Click(Sure);
            Game.Frames(10);

            Assert.Contains("Label \"82\"", Game.Screen);
            // The queued error shows only after the box has opened, and a single Ok clears it, so
            // no further box is left queued.
            Assert.Contains(ConfigManager.Instance.getError(1003), Game.Screen);
            Game.Click(Ok);
            Game.Frames(2);
            Assert.DoesNotContain("MessageBox", Game.Screen);
        }

        [Fact]
        public void OpeningEarlyWithTooLittleTreasureOffersTheTreasureShop()
        {
            // 117 is one treasure short of the 118 price, so the client only finds the shortfall
            // after the price is accepted.
            City.Enter(treasure: 117);
            City.TapPrizeBox();

            City.TapPrizeBox();
            Game.Click(Sure);
            Game.Frames(5);
            Assert.Contains("Not enough treasure. Recharge now?", Game.Screen);
            // Accepting the second prompt opens the shop, while gold keeps the first opening's 300
            // and treasure stays at 117.
            Game.Click(Sure);
            Game.Frames(5);

            Assert.Contains("RechargeUI", Game.Screen);
            Assert.Contains("Label \"300\"", Game.Screen);
            Assert.Contains("Label \"117\"", Game.Screen);
        }

        [Fact]
        public void TheLastMinuteCostsOneMinuteAndTheBoxOpensFreeOnceTheCountdownEnds()
        {
            // The box was opened (300 gold) 59.5 minutes ago, so the player logs in with 30 seconds left.
            City.Enter(before: () => City.OpenBoxOnServer((59 * 60 + 30) * 1000L));

            // With 30 seconds left the price is 2 treasure, the same as a full minute, so a
            // partial last minute is never free.
            City.TapPrizeBox();
            Assert.Contains("Open the prize box now for 2 treasure?", Game.Screen);
            Game.Click(Cancel);

            // Runs the client's countdown out, then moves the server clock 31 seconds ahead so
            // that the server also finds the box ready.
            Game.Frames(31 * 50);
            Game.Server.Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 31000;
            // "Hand" appears on screen only once the box can be opened for free.
            Assert.Contains("Hand", Game.Screen);
            City.TapPrizeBox();

            // No price prompt is shown, and the free opening adds another 300 gold to the earlier
            // 300.
            Assert.DoesNotContain("MessageBox", Game.Screen);
            Assert.Contains("Label \"600\"", Game.Screen);
        }

        // ---- the main-city guide and the next-goal hint ----

        const string Hint = "Canvas/TargetSysUI/TargetItem";

        [Fact]
        public void TheCityGuideStepsThroughToTheNextGoalHintWhoseTapOpensItsScreen()
        {
            // keepGuide leaves the guide up, and the hint must stay hidden for as long as the
            // guide shows.
            City.Enter(keepGuide: true);
            Assert.Contains("Welcome to the city! Saved animals live here.", Game.Screen);
            Assert.DoesNotContain("TargetItem", Game.Screen);

            Game.Click("Canvas/GuideUI/NextBtn");
            Game.Frames(5);
            Assert.Contains("Pick an area, then tap Start to sail there.", Game.Screen);
            // The second guide step uses a differently named button inside GuidePanel.
            Game.Click("Canvas/GuideUI/GuidePanel/NextBtn2");
            Game.Frames(5);
            Assert.Contains("Tasks and research make you stronger.", Game.Screen);
            Game.Click("Canvas/GuideUI/NextBtn");
            Game.Frames(5);

            Assert.DoesNotContain("GuideUI", Game.Screen);
            Assert.Contains("Text \"Animal level-ups needed: <color=#FFE65DFF>1</color>\"", Game.Screen);
            // TipClickItem is the pointer shown on the hint right after the guide ends.
            Assert.Contains("TipClickItem", Game.Screen);

            Game.Click(Hint);
            Game.Frames(5);
            Assert.Contains("AnimalLevelUpUI", Game.Screen);
            // Tapping the hint opens the matching screen and hides the hint.
            Assert.DoesNotContain("TargetItem", Game.Screen);
        }

        [Fact]
        public void AFinishedCityGuideIsKeptSoTheNextStartShowsOnlyTheHint()
        {
            City.Enter();

            // A new session on the same save: the guide's end must have been kept, so only the
            // hint returns, and without the pointer.
            Game.Restart();
            Game.Start();
            Game.Login(300);

            Assert.DoesNotContain("GuideUI", Game.Screen);
            Assert.Contains("Animal level-ups needed: ", Game.Screen);
            Assert.DoesNotContain("TipClickItem", Game.Screen);
        }

        /// <summary>
        /// Messages in OnServer's "name body" form, joined with '|'; Tech2 ends with one technology
        /// level-up and Tech3 with a second one.
        /// </summary>
        const string Tech2 = "levelUpAnimal {\"id\":\"12\"}|submitTask {\"datas\":\"[3]\"}|levelUpTechnology {}";
        const string Tech3 = Tech2 + "|levelUpAnimal {\"id\":\"11\"}|submitTask {\"levelData\":\"2000\"}|levelUpTechnology {}";

        /// <summary>The hint names the first requirement of the next technology level still unmet.</summary>
        [Theory]
        [InlineData("levelUpAnimal {\"id\":\"12\"}", "Tasks to complete: <color=#FFE65DFF>1</color>")]
        [InlineData(Tech2, "plains animals level-ups needed: <color=#FFE65DFF>1</color>")]
        [InlineData(Tech2 + "|levelUpAnimal {\"id\":\"12\"}", "Bison level-ups needed: <color=#FFE65DFF>1</color>")]
        [InlineData(Tech2 + "|levelUpAnimal {\"id\":\"11\"}", "[Explore]Run 2000 m in one level<color=#FFE65DFF>2000</color>")]
        [InlineData(Tech2 + "|levelUpAnimal {\"id\":\"11\"}|submitTask {\"levelData\":\"2000\"}", "Research new technology")]
        [InlineData(Tech3, null)]
        public void TheHintNamesTheNextTechnologyLevelsFirstUnmetRequirement(string progress, string hint)
        {
            // gold 5000 pays for the level-ups, and the progress string is split back into single
            // messages before entering. Each InlineData row adds one more step, so the expected
            // hint moves on to the next unmet requirement, and after Tech3 no hint shows at all
            // (hint null).
            City.Enter(gold: 5000, before: () => City.OnServer(progress.Split('|')));

            if (hint == null) Assert.DoesNotContain("TargetItem", Game.Screen);
            else Assert.Equal(hint, Game.Text("Canvas/TargetSysUI/TargetItem/Text"));
        }

        // ---- on entering: mail, videos, an unfinished purchase ----

        [Fact]
        public void EnteringHandsOverTheMailAndEachVideoWatchedOnTheTVEarnsTreasure()
        {
            // frames 5 checks the mail soon after entering: the mail gives 500 gold and 20
            // treasure, each shown as a tip and recorded in analytics with its own source.
            City.Enter(frames: 5, before: () => Game.Server.AddMail("10001", 500, 20));
            Assert.Contains("Label \"500\"", Game.Screen);
            Assert.Contains("Label \"20\"", Game.Screen);
            City.TipShows("Got 20 treasure");
            City.TipShows("Got 500 gold");
            Assert.Contains("Bonus(20, Source7)", Umeng.GA.Analytics.Calls);
            Assert.Contains("Bonus(500, Source8)", Umeng.GA.Analytics.Calls);
            // The TV lights only after the opening camera move that Enter's frames skipped here.
            Game.Frames(300);
            Assert.Contains("TVOn", Game.Screen);
            int ads = Advertisement.Shown.Count;

            City.TapTV();

            // A tap on the lit TV shows one rewarded video, which brings 5 treasure: 20 + 5 = 25.
            Assert.Equal("rewardedVideo", Advertisement.Shown[Advertisement.Shown.Count - 1]);
            Assert.Contains("Label \"25\"", Game.Screen);
            City.TipShows("Got 5 treasure");
            Assert.Equal(ads + 1, Advertisement.Shown.Count);
        }

        [Fact]
        public void TheTVGoesDarkAfterTheDaysVideosAndThenShowsNoAd()
        {
            City.Enter();
            // Uses up the day's videos; the server's VideosPerDay and VideoTreasure set both the
            // count and the total checked below.
            for (int i = 0; i < GameServer.Server.VideosPerDay; i++) City.TapTV();
            Assert.DoesNotContain("TVOn", Game.Screen);
            int ads = Advertisement.Shown.Count;

            // A tap on the dark TV shows no ad and adds no treasure, so treasure is exactly
            // VideosPerDay × VideoTreasure.
            City.TapTV();

            Assert.Equal(ads, Advertisement.Shown.Count);
            Assert.Contains("Label \"" + GameServer.Server.VideosPerDay * GameServer.Server.VideoTreasure + "\"", Game.Screen);
        }

        [Fact]
        public void APurchaseLeftUnfinishedIsSentAgainOnEnteringAndThenCleared()
        {
            // A cached purchase with its signed data is sent again while entering, the server
            // credits 60 treasure, and the cache is then saved empty, so productID loads as "".
            City.Enter(frames: 5, before: () => City.CachePurchase("{\"orderId\":\"STANDIN.7\"}"));

            Assert.Contains("Label \"60\"", Game.Screen);
            City.TipShows("Got 60 treasure");
            PurchaseCache saved = new PurchaseCache();
            saved.Load();
            Assert.Equal("", saved.productID);
        }

        [Fact]
        public void ACachedPurchaseWithoutItsReceiptIsKeptButNotSent()
        {
            // Without signed data the purchase is not sent: treasure stays 0 and the cache still
            // holds the product.
            City.Enter(before: () => City.CachePurchase(""));

            Assert.Contains("Label \"0\"", Game.Screen);
            Assert.DoesNotContain("Got 60 treasure", Game.Screen);
            PurchaseCache saved = new PurchaseCache();
            saved.Load();
            Assert.Equal("gp.treasure_small", saved.productID);
        }

        // ---- LoginUI: Facebook binding, the nickname, deleting the save ----

        const string FbBtn = "Canvas/LoginUI/Panel/FbBtn", UfbBtn = "Canvas/LoginUI/Panel/UfbBtn", Ok = "Canvas/MessageBox(Clone)/ConfirmBtn";

        [Fact]
        public void BindingFacebookOnLoginUIBindsThisAccountAndItsNameBecomesTheNickname()
        {
            Game.Fresh();
            Game.Start();
            // Marks the tutorial done on the server for this new account before binding.
            Game.Send("levelGuide", Game.TutorialDone);

            Game.Click(FbBtn);
            Game.Frames(5);
            // Binding with no other account on this Facebook user binds the current one and swaps
            // FbBtn for UfbBtn.
            Assert.Contains("Content \"Account bound\"", Game.Screen);
            Assert.Contains("UfbBtn", Game.Screen);
            Assert.DoesNotContain("FbBtn", Game.Screen);
            Game.Click(Ok);
            Game.Frames(1);
            Game.Login();

            // After the next login the player's name comes from the bound Facebook user.
            Assert.Equal("Stand-in User", GameManager.Instance.player.name);
        }

        [Fact]
        public void BindingAFacebookUserOfAnotherAccountSwitchesToThatAccountWhenConfirmed()
        {
            Game.Fresh();
            Game.Start();
            // Creates a second account with 777 gold that is already bound to the user in
            // FBManager.StandInUser.
            string other = City.BoundElsewhere(777);

            Game.Click(FbBtn);
            Game.Frames(5);
            // Binding a user that belongs to another account asks first, and Sure switches over to
            // that account and its 777 gold.
            Assert.Contains("This account belongs to another player. Switch to it?", Game.Screen);
            Game.Click(Sure);
            Game.Frames(10);
            Assert.Contains("UfbBtn", Game.Screen);
            Game.Login();

            Assert.Equal(other, AccountManager.Instance.account.accountName);
            Assert.Contains("Label \"777\"", Game.Screen);
        }

        [Fact]
        public void DecliningTheSwitchKeepsThisAccountUnbound()
        {
            Game.Fresh();
            Game.Start();
            // The account name is recorded before binding so that the check below can show that
            // Cancel changed nothing.
            string mine = AccountManager.Instance.account.accountName;
            City.BoundElsewhere();

            Game.Click(FbBtn);
            Game.Frames(5);
            Game.Click(Cancel);
            Game.Frames(5);

            Assert.Contains("FbBtn", Game.Screen);
            Assert.DoesNotContain("MessageBox", Game.Screen);
            Assert.Equal(mine, AccountManager.Instance.account.accountName);
        }

        [Fact]
        public void UnbindingOnLoginUILeavesTheAccountUnboundAndGivesNoNickname()
        {
            Game.Fresh();
            Game.Start();
            Game.Send("levelGuide", Game.TutorialDone);
            Game.Click(FbBtn);
            Game.Frames(5);
            Game.Click(Ok);
            Game.Frames(1);

            // Unbinding brings FbBtn back and clears the nickname, which is "" after the next
            // login.
            Game.Click(UfbBtn);
            Game.Frames(5);
            Assert.Contains("Content \"Account unbound\"", Game.Screen);
            Assert.Contains("FbBtn", Game.Screen);
            Game.Click(Ok);
            Game.Frames(1);
            Game.Login();

            Assert.Equal("", GameManager.Instance.player.name);
        }

        [Fact]
        public void AFailedFacebookSignInTakesTheWaitingBoxDown()
        {
            Game.Fresh();
            Game.Start();
            // A null user makes the sign-in fail; the waiting box must close and FbBtn must stay.
            Heater.Facebook.FBManager.StandInUser = null;

            Game.Click(FbBtn);
            Game.Frames(5);

            Assert.DoesNotContain("MessageBox", Game.Screen);
            Assert.Contains("FbBtn", Game.Screen);
        }

        [Fact]
        public void DeletingTheSaveMakesTheNextStartANewPlayer()
        {
            // The gold of 4321 marks the old save, which then has to be gone after deletion.
            City.Enter(gold: 4321);
            string old = AccountManager.Instance.account.accountName;
            Game.Restart();
            Game.Start();

            Game.Click("Canvas/LoginUI/Panel/DeleteBtn");
            Game.Frames(5);
            Assert.Contains("All saves deleted. Please restart the game.", Game.Screen);
            Game.Restart();
            Game.Start();
            Game.Send("levelGuide", Game.TutorialDone);
            // The new account starts with 0 gold and sees the city guide again.
            Game.Login(300);

            Assert.NotEqual(old, AccountManager.Instance.account.accountName);
            Assert.Contains("Label \"0\"", Game.Screen);
            Assert.Contains("Welcome to the city! Saved animals live here.", Game.Screen);
        }

        /// <summary>A player whose tutorial is done, in the main city.</summary>
        static class City
        {
            /// <summary>Game.EnterCity, with the opening camera move (in 300 frames); the main-city
            /// guide is clicked through unless kept.</summary>
            public static void Enter(int gold = 0, int treasure = 0, Action before = null, bool keepGuide = false, int frames = 300)
            {
                // The frames parameter is the wait after entering (300 by default, for the camera
                // move); tests that pass fewer frames must wait themselves before tapping city
                // objects.
                Game.EnterCity(gold, treasure, before, frames);
                if (!keepGuide)
                    while (UnityHost.FindPath("Canvas/GuideUI/NextBtn") != null)
                    {
                        Game.Click("Canvas/GuideUI/NextBtn");
                        Game.Frames(5);
                    }
            }

            public static void TapPrizeBox()
            {
                // A fixed screen point, which is only correct once the camera has finished its
                // opening move.
                UnityHost.Tap(136, 634);
                Game.Frames(10);
            }

            /// <summary>The tip with this text shows within 10 seconds (tips queue up, each about a second).</summary>
            public static void TipShows(string text)
            {
                // Polls one frame at a time, up to 500 frames, and stops as soon as the text
                // shows; the assert after the loop fails if it never showed.
                for (int i = 0; i < 500 && !Game.Screen.Contains("Text \"" + text + "\""); i++) Game.Frames(1);
                Assert.Contains("Text \"" + text + "\"", Game.Screen);
            }

            public static void TapTV()
            {
                UnityHost.Tap(1144, 634);
                Game.Frames(10);
            }

            /// <summary>A paid purchase saved as OnPurchaseTreasure saves it before sending it.</summary>
            public static void CachePurchase(string signedData)
            {
                PurchaseCache cache = new PurchaseCache();
                // Saves the product, the order ID and the signed data; an empty signedData gives
                // the unsent case tested above.
                cache.SetInfo("gp.treasure_small", "STANDIN.7", signedData, "stand-in");
                cache.Save();
            }

            /// <summary>The player's account sends the messages ("name body") to the server, as the
            /// game would have in earlier sessions; each must succeed.</summary>
            public static void OnServer(params string[] messages)
            {
                foreach (string m in messages)
                {
                    // Splits at the first space only, so a JSON body that contains spaces stays
                    // whole; a message with no body sends "{}".
                    string[] parts = m.Split(new[] { ' ' }, 2);
                    Game.Send(parts[0], parts.Length > 1 ? parts[1] : "{}");
                }
            }

            /// <summary>Another player (a new account, its tutorial done) has bound the stand-in
            /// Facebook user; returns its name.</summary>
            public static string BoundElsewhere(int gold = 0)
            {
                // A login with an empty body creates a new account; its sign becomes the sid
                // cookie for every following request from that account.
                var login = SimpleJSON.JSON.Parse(Game.Server.Handle("/login", "{}"));
                string cookie = "sid=" + login["sign"].AsString;
                // Binds the new account to the user in FBManager.StandInUser, so that a later bind
                // from the tested client finds the user taken.
                Game.Server.Handle("/bind", "{\"token\":\"" + Heater.Facebook.FBManager.StandInUser.AccessToken + "\"}", cookie);
                Game.Send("levelGuide", Game.TutorialDone, cookie);
                Game.Give(gold, 0, cookie);
                return login["accountName"].AsString;
            }

            /// <summary>The player's prize box opened at the server, the given milliseconds ago.</summary>
            public static void OpenBoxOnServer(long ago)
            {
                // Moves the server clock back by ago, opens the box, and then restores the clock,
                // so the server records the opening ago milliseconds in the past. Example: (59 ×
                // 60 + 30) × 1000 ms ago leaves 30 seconds of the hour.
                Game.Server.Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - ago;
                Game.Send("openPrizeBox", "{\"type\":\"0\"}");
                Game.Server.Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }
        }
    }
}
