// Missions and achievements, the daily prize and challenge, chests, the mystery box and cards, driven
// through the host's menu.
using System;
using System.IO;
using System.Linq;
using Host;
using Prime31;
using UnityEngine;
using Xunit;
using static Game.Tests.Setup;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the menu through Setup and checks the saved prefs, the static reward state
    /// and the labels that Show prints.
    /// </summary>
    public class RewardsTests
    {
        public RewardsTests()
        {
            // The achievements live in statics, which outlive a Session as they outlive a scene.
            PlayerPrefs.File = null;
            AchievementLibrary.Reset();
            PlayGameServices.StandInReset();
        }

        static string TempPrefs()
        {
            // Each call gives a new file name, so tests that restart on a file never read one
            // another's prefs.
            return Path.Combine(Path.GetTempPath(), "rewards-" + Guid.NewGuid() + ".json");
        }

        /// <summary>Saved chests: the kinds given fill the first slots, the rest of the 24 are empty.</summary>
        static void Chests(params int[] kinds)
        {
            // Each of the 24 slots is written as its kind followed by ';', so Chests(2) saves
            // "2;0;0;…;0;" with 23 zeros.
            PlayerPrefs.SetString("ChestInventory", string.Concat(Enumerable.Range(0, 24).Select(i => (i < kinds.Length ? kinds[i] : 0) + ";")));
        }

        /// <summary>A saved daily challenge: its day, pieces, and seconds left counted from secondsAgo.</summary>
        static Action Challenge(int day, int pieces, float secondsLeft, double secondsAgo)
        {
            return () =>
            {
                PlayerPrefs.SetInt("ChallangeId", day);
                PlayerPrefs.SetInt("ChallangePartNumber", pieces);
                PlayerPrefs.SetFloat("ChallangeTime", secondsLeft);
                // The save time uses the round-trip "O" format, secondsAgo before now, so the time
                // left is counted down from that moment.
                PlayerPrefs.SetString("TimeTicks", DateTime.Now.AddSeconds(-secondsAgo).ToString("O"));
            };
        }

        /// <summary>The text of the first label of that name on screen.</summary>
        static string Label(Session s, string name)
        {
            // Show prints each label indented by two spaces, as "  Name: text".
            string line = s.Show().Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + ": "));
            // Skips the two spaces, the name, the colon and the space: "  Card: x" with name
            // "Card" (4 letters) starts its text at index 8.
            return line == null ? null : line.Substring(name.Length + 4);
        }

        [Fact]
        public void ProgressThatReachesATierCompletesItAndIsSaved()
        {
            Menu();
            // 499 coins stay below the first coin tier and one more reaches it, so the tier
            // completes only on the second call.
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Coins, false, 499);
            Assert.False(AchievementLibrary.dict[0].Elements[0].Done);
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Coins, false, 1);
            Assert.True(AchievementLibrary.dict[0].Elements[0].Done);
            Assert.StartsWith("0;500;", PlayerPrefs.GetString("Achievements"));
            Assert.StartsWith("True;False;False;False;", PlayerPrefs.GetString("AchievementsComplete"));
            Assert.Single(PlayGameServices.StandInAchievements);
        }

        [Fact]
        public void ADistanceTierShowsDoneAndItsChestCollectsOnce()
        {
            Session s = Menu();
            // A distance of 2000 is reported while the menu is loaded; the reload below shows the
            // menu as it is after a run.
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Distance, false, 2000);
            Application.LoadLevel(1); // back to the menu, as the end of a run goes
            s.Execute("wait 1");
            s.Execute("click MissionsButton");
            Assert.Contains("MissionSetInfo: 1/48", s.Show());
            Assert.Equal("Collect", Row(11).text);
            // The button name is the set and tier, here set 11, tier 0.
            s.Execute("click 11_0");
            s.Execute("wait 1");
            Assert.Equal("Reward", Row(11).text);
            // Once collected the button is gone, so the host answers a text starting with "no
            // button".
            Assert.StartsWith("no button", s.Execute("click 11_0"));
            // The one collect must leave a single Rare chest in the inventory.
            Assert.Equal(new[] { (int)ChestManager.EChestType.Rare }, ChestManager.Instance.Inventory.Where(c => c > 0));
        }

        /// <summary>The collect button's label of a missions row.</summary>
        static UILabel Row(int set)
        {
            return UnityEngine.Object.FindObjectOfType<MenuAchivments>().ButtonInfo[set];
        }

        [Fact]
        public void AchievementsSurviveARestart()
        {
            string file = TempPrefs();
            Menu(file);
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Distance, false, 2000);
            // Clearing the file and the static library leaves only what was saved to the file for
            // the second start.
            PlayerPrefs.File = null; // a new process: what is kept is in the file
            AchievementLibrary.Reset();
            Session s = Menu(file);
            s.Execute("click MissionsButton");
            Assert.Contains("MissionSetInfo: 1/48", s.Show());
            Assert.Equal("Collect", Row(11).text);
            File.Delete(file);
        }

        /// <summary>A saved "AchievementsComplete": the tiers (set * 3 + tier) that done picks are done, none collected.</summary>
        static string Done(Func<int, bool> done)
        {
            return string.Concat(Enumerable.Range(0, 48).Select(i => done(i) + ";False;"));
        }

        [Fact]
        public void AProfileLoadsAtItsFirstUnfinishedMissionOrTheLast()
        {
            // The first four missions: Coins 0-2, Points 0-1, CaveSkeleton 0, King 0-1, PerfectKill 0-1,
            // DoubleKill 0-1.
            string[] tiers = { "111", "110", "000", "100", "110", "110", "110" };
            // Tier i belongs to set i / 3 and is letter i % 3 of that set's string; sets past the
            // array are not done.
            Session s = Menu(null, () => PlayerPrefs.SetString("AchievementsComplete", Done(i => i / 3 < tiers.Length && tiers[i / 3][i % 3] == '1')));
            Assert.Equal(4, AchievementLibrary.ActiveMission);
            s.Execute("click MissionsButton");
            Assert.Contains("MissionSetInfo: 6/48", s.Show());
            // Every mission done, but not the Collect and Social sets, which no mission holds.
            PlayerPrefs.SetString("AchievementsComplete", Done(i => i < 42));
            // Load runs on a task with a 10 second limit, so a Load that never returns fails the
            // test instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(AchievementLibrary.Load).Wait(10000));
            Assert.Equal(AchievementLibrary.MissionPresets.Count - 1, AchievementLibrary.ActiveMission);
        }

        [Fact]
        public void TheDailyPrizeOpensOnANewDayAndNotAgainThatDay()
        {
            string file = TempPrefs();
            // Day % 28 + 1 never equals today's day: day 5 gives 6, day 28 gives 1 and day 31
            // gives 4, so the saved prize day is always another day.
            Session s = Menu(file, () => PlayerPrefs.SetInt("DailyPrizeDay", DateTime.Now.Day % 28 + 1));
            Assert.Contains("DailyPrizeLabel: New Day Has Come, Collect Your Reward!", s.Show());
            s.Execute("click DailyPrizeCollect");
            // The collected daily prize lands as a Daily chest in the first slot.
            Assert.Equal((int)ChestManager.EChestType.Daily, ChestManager.Instance.Inventory[0]);
            s.Quit();
            // The restart on the same file comes on the same day, so no prize label may show.
            s = Menu(file);
            Assert.DoesNotContain("DailyPrizeLabel", s.Show());
            File.Delete(file);
        }
    

        [Fact]
        public void TheFourthChallengePieceCompletesTheChallengeAndPaysOnce()
        {
            // Day 2 with three pieces already found, an hour left and saved just now.
            Menu(null, Challenge(2, 3, 3600, 0));
            int coins = UserData.coins;
            GameObject piece = new GameObject("Challenge");
            piece.AddComponent<MeshRenderer>();
            piece.AddComponent<Collectable>().displayObject = piece.transform;
            Collider trigger = piece.AddComponent<SphereCollider>();
            CharacterCollision.Instance.OnTriggerEnter(trigger);
            // The same trigger entered twice must pay the 300 coins only once, and no piece is
            // left to collect afterwards.
            CharacterCollision.Instance.OnTriggerEnter(trigger);
            Assert.Equal(coins + 300, UserData.coins);
            Assert.Null(DailyChallenge.Instance.GetCollectable());
        }

        [Fact]
        public void AnExpiredChallengeStartsAgain()
        {
            // 60 seconds left, saved an hour ago, has run out with only two pieces found, so the
            // challenge starts again at day 0 with a fresh 24-hour timer.
            Session s = Menu(null, Challenge(3, 2, 60, 3600));
            s.Execute("click DailyButton");
            Assert.StartsWith("23:59:5", Label(s, "ChallengeTimer"));
            Assert.Equal(0, DailyChallenge.Instance.ChallengeId);
            Assert.Equal(0, DailyChallenge.Instance.PartNumber);
        }

        [Fact]
        public void AFinishedChallengeMovesToTheNextDayAtExpiry()
        {
            // Four pieces found on day 3 finish the challenge, so at expiry it moves to day 4 with
            // no pieces.
            Menu(null, Challenge(3, 4, 60, 3600));
            Assert.Equal(4, DailyChallenge.Instance.ChallengeId);
            Assert.Equal(0, DailyChallenge.Instance.PartNumber);
        }

        [Fact]
        public void AfterTheLastDayTheChallengeStartsAgainWithPiecesToCollect()
        {
            // After day 6 is finished the days wrap to 0, and a piece is again offered.
            Menu(null, Challenge(6, 4, 60, 3600));
            Assert.Equal(0, DailyChallenge.Instance.ChallengeId);
            Assert.NotNull(DailyChallenge.Instance.GetCollectable());
        }

        [Fact]
        public void OpeningAChestPaysItsCardAndFreesTheSlot()
        {
            // One Standard chest in the first slot, which the panel shows as Slot_1_1.
            Session s = Menu(null, () => Chests((int)ChestManager.EChestType.Standard));
            s.Execute("click MysteryBoxButton");
            s.Execute("click Slot_1_1");
            // The first click reveals the card and the second one below pays it.
            s.Execute("click ChestLottery");
            string card = Label(s, "Card");
            int coins = UserData.coins;
            s.Execute("click ChestLottery");
            int[] pay = { 25, 100, 500, 1000 };
            // The card label's fifth character, a digit from '1' to '4', picks the payout; '3'
            // gives index 2, so 500 coins.
            Assert.Equal(coins + pay[card[4] - '1'], UserData.coins);
            Assert.Equal(0, ChestManager.Instance.Inventory[0]);
            Assert.Null(Label(s, "Slot_1_1"));
        }

        [Fact]
        public void AFullInventoryRefusesAChest()
        {
            Session s = Menu(null, () =>
            {
                // All 24 slots hold a chest of kind 1, so no slot is free for a new one.
                Chests(Enumerable.Repeat(1, 24).ToArray());
                PlayerPrefs.SetInt("coins", 5000);
            });
            s.Execute("click ShopButton");
            s.Execute("click ItemsTab");
            s.Execute("click BuyChestStandard");
            Assert.Equal("Inventory is full", Label(s, "InfoLabel"));
            // The refused purchase must leave the 5000 coins unspent.
            Assert.Equal(5000, UserData.coins);
        }

        [Fact]
        public void TheMysteryCardsDealThePrizesTheShuffleDraws()
        {
            // Five cards and six prizes: the one left out is the shuffle's, so draws seeded apart differ.
            string[] prizes = { "Coin2", "Coin3", "Exp2", "Diamond1", "Diamond2", "Chest3" };
            Func<int, string> leftOut = seed =>
            {
                Session s = Menu(null, () =>
                {
                    Chests((int)ChestManager.EChestType.MysteryCard);
                    // The game's random source is seeded in the same setup as the chest, so each
                    // seed deals a fixed hand.
                    WorldManager.Random = new System.Random(seed);
                });
                s.Execute("click MysteryBoxButton");
                s.Execute("click Slot_1_1");
                string[] dealt = s.Show().Split('\n').Where(l => l.StartsWith("  Prize: ")).Select(l => l.Substring(9)).ToArray();
                // The five cards dealt must all be different prizes.
                Assert.Equal(5, dealt.Distinct().Count());
                return prizes.Except(dealt).Single();
            };
            // Seeds 1, 2 and 3 must not all leave out the same prize.
            Assert.True(new[] { 1, 2, 3 }.Select(leftOut).Distinct().Count() > 1);
        }

        [Fact]
        public void TheMysteryBoxPaysAndSpendsOneAndWithNoneSaysSo()
        {
            Session s = Menu(null, () => PlayerPrefs.SetInt("MysteryBoxes", 1));
            s.Execute("click MysteryBoxButton");
            s.Execute("click MysteryBoxOpen");
            Assert.Equal(0, UserData.MysteryBoxes);
            // coins / 500 counts a 500-coin payout, so a sum of 1 means the box paid exactly one
            // of coins, an immortal level or a diamond.
            Assert.Equal(1, UserData.coins / 500 + UserData.upgradeLevel_immortal + UserData.upgradeLevel_diamonds);
            Assert.Equal("Left: 0", Label(s, "MysteryBoxLeft"));
            s.Execute("click MysteryBoxOpen");
            // With no boxes left, a second open only shows the message.
            Assert.Equal("0 Mystery Spheres", Label(s, "InfoLabel"));
        }

        [Fact]
        public void ASecondMysteryCardRoundWithoutDiamondsIsRefused()
        {
            Session s = Menu(null, () => Chests((int)ChestManager.EChestType.MysteryCard));
            s.Execute("click MysteryBoxButton");
            s.Execute("click Slot_1_1");
            s.Execute("click CardsBegin");
            s.Execute("wait 1");
            // After the wait the board is dealt and card 00 is picked.
            s.Execute("click 00");
            Assert.Equal("Tap the prize to collect!", Label(s, "GameInfoLabel"));
            // The prize label's text is also the name of its button.
            s.Execute("click " + Label(s, "Prize"));
            Assert.Equal("x1", Label(s, "CardsNextGame"));
            UserData.upgradeLevel_diamonds = 0;
            // With no diamonds the next round, priced x1, is refused and the game falls back to
            // its start prompt.
            s.Execute("click CardsNextGame");
            Assert.StartsWith("You need 1 / diamonds", Label(s, "MoreDiamondsText"));
            Assert.Equal("Tap the button to start lottery!", Label(s, "GameInfoLabel"));
        }

        [Fact]
        public void TheWeeklyHuntShowsItsDaysAndGoalsAndStartsAgainAWeekLater()
        {
            // The timer and first goals of a saved hunt at its second goal, 5 of 25, saved hoursAgo with two days left.
            Func<int, string> hunt = hoursAgo =>
            {
                Session s = Menu(null, () =>
                {
                    PlayerPrefs.SetInt("HuntId", 1);
                    PlayerPrefs.SetInt("HunTreasure", 5);
                    // Two days of time left, in seconds.
                    PlayerPrefs.SetFloat("HuntTime", 2 * 24 * 3600);
                    PlayerPrefs.SetString("HuntTimeTicks", DateTime.Now.AddHours(-hoursAgo).ToString("O"));
                });
                s.Execute("click DailyButton");
                System.Threading.Thread.Sleep(100); // a full week reads "8 Days left"
                s.Execute("wait 0.1");
                return string.Join(", ", new[] { "HuntTimer", "HuntCount1", "HuntCount2" }.Select(n => Label(s, n)));
            };
            // Saved an hour ago, two days remain, the first goal shows 10/10 and the second 5/25.
            Assert.Equal("2 Days left, 10/10, 5/25", hunt(1));
            // Saved a week ago, the two days have run out, so the hunt starts again from HuntId 0
            // with seven days and empty goals.
            Assert.Equal("7 Days left, 0/10, 0/25", hunt(7 * 24));
            Assert.Equal(0, PlayerPrefs.GetInt("HuntId"));
        }

        /// <summary>The weekly hunt's timer and four goals on the daily panel, a moment later.</summary>
        static string Hunt(Session s)
        {
            // A moment passes first, for the same reason as in the test above, then the wait lets
            // the panel update.
            System.Threading.Thread.Sleep(100);
            s.Execute("wait 0.1");
            return string.Join(", ", new[] { "HuntTimer", "HuntCount1", "HuntCount2", "HuntCount3", "HuntCount4" }.Select(n => Label(s, n)));
        }

        [Fact]
        public void AReachedHuntGoalMovesToTheNextHuntAtExpiryAndAKilledAppKeepsIt()
        {
            string file = TempPrefs();
            Session s = Menu(file, () =>
            {
                PlayerPrefs.SetInt("HuntId", 1);
                // 25 treasures reach the hunt's second goal, and the save from a week ago has used
                // up its two days.
                PlayerPrefs.SetInt("HunTreasure", 25);
                PlayerPrefs.SetFloat("HuntTime", 2 * 24 * 3600);
                PlayerPrefs.SetString("HuntTimeTicks", DateTime.Now.AddDays(-7).ToString("O"));
            });
            s.Execute("click DailyButton");
            // At expiry the hunt moves on, keeping the goals reached and showing the next two as
            // 0/50 and 0/100 with a new week.
            Assert.Equal("7 Days left, 10/10, 25/25, 0/50, 0/100", Hunt(s));
            Assert.False(WeeklyHunt.IsDone);
            // Pausing is the only save before the restart below, so the moved hunt must survive on
            // what the pause wrote.
            MenuManager.Instance.OnApplicationPause(true);
            s = Menu(file); // killed in the background: no OnDestroy saved the hunt's timer
            s.Execute("click DailyButton");
            Assert.Equal("7 Days left, 10/10, 25/25, 0/50, 0/100", Hunt(s));
            File.Delete(file);
        }

        [Fact]
        public void TheLastHuntReachedEndsTheHuntsAtExpiryAndAfterARestart()
        {
            string file = TempPrefs();
            StringWriter log = new StringWriter();
            Session s = Menu(file, () =>
            {
                // Hunt 3 with an hour left, saved now, and the engine log captured so exceptions
                // can be checked at the end.
                PlayerPrefs.SetInt("HuntId", 3);
                PlayerPrefs.SetFloat("HuntTime", 3600);
                PlayerPrefs.SetString("HuntTimeTicks", DateTime.Now.ToString("O"));
                EngineHost.Log = log;
            });
            s.Execute("click DailyButton");
            UserData.HunTreasure = 100; // the last goal reached, then the hour runs out
            // Setting the hunt's current time two hours back makes the hour left run out at the
            // next update.
            WeeklyHunt.currentDateTime = DateTime.Now.AddHours(-2);
            Assert.Equal("Hunting Complete, 10/10, 25/25, 50/50, 100/100", Hunt(s));
            s.Quit();
            // The log is set again because the restart's setup runs anew.
            s = Menu(file, () => EngineHost.Log = log);
            s.Execute("click DailyButton");
            Assert.Equal("Hunting Complete, 10/10, 25/25, 50/50, 100/100", Hunt(s));
            // Neither start may have logged an exception while ending the hunts.
            Assert.DoesNotContain("Exception", log.ToString());
            File.Delete(file);
        }
    }
}
