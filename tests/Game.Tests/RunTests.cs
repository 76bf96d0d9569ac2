// A run, from the menu's Play through the world, the HUD, pickups, fights, the bonus level and the
// tutorial, driven through the host's commands.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test begins at a fresh menu through Run or RunWithPowerUps and moves the scene on only
    /// through Session.Execute commands such as wait, swipe, tap and click. Results are read from
    /// the game's singletons and statics, and from the text that Session.Show renders.
    /// </summary>
    public class RunTests
    {
        /// <summary>A run started from the menu's Play on a profile past the tutorial (unless asked).</summary>
        static Session Run(bool tutorialDone = true, int seed = 1, Action prefs = null)
        {
            IAP.StandInReset();
            // The lambda is handed to Setup.Menu as its prefs action, which runs before the scene
            // starts. That way the Tutorial flag and the seeded WorldManager.Random are already in
            // place when the scene first reads them.
            Session s = Setup.Menu(null, () =>
            {
                // With tutorialDone false the key is left unset, so the tutorial test can expect
                // it to read 0 until the tutorial's last tap.
                if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
                if (prefs != null) prefs();
                // A new System.Random from the same seed lays out the same world on each run,
                // which is what the tests' fixed coin counts and waits depend on.
                WorldManager.Random = new System.Random(seed);
            });
            // An empty reply means the command went through, so a menu without its Play button
            // fails here rather than in a later assertion.
            Assert.Equal("", s.Execute("click Play"));
            return s;
        }

        static void WaitUntil(Session s, Func<bool> done, float seconds)
        {
            // The condition is checked before each half second of game time, so a condition that
            // already holds costs no wait. For example, a limit of 30 seconds allows at most 60
            // waits.
            for (float t = 0; t < seconds && !done(); t += 0.5f) s.Execute("wait 0.5");
            // Once the limit runs out, this assertion turns the timeout into a test failure.
            Assert.True(done());
        }

        [Fact]
        public void TheWorldLaysNodesAheadAndMovesOnAsThePlayerAdvances()
        {
            Session s = Run();
            WorldManager world = WorldManager.Instance;
            MapNode first = world.currentNode;
            int ends = 0;
            // Counts the world's node-end events from this point, so the wait below stops after
            // exactly two nodes have been passed.
            world.OnNodeEnd += () => ends++;
            Assert.Equal(world.NodesAhead, Ahead(first));
            WaitUntil(s, () => ends == 2, 30);
            // After two ends, the current node is two steps along the first exits from the node
            // the run began on.
            Assert.Same(first.NodeExits[0].NodeExits[0], world.currentNode);
            // Assert.True with == is used instead of Assert.Null because Unity objects override
            // ==. A destroyed object then compares equal to null even though the reference is not
            // null.
            Assert.True(first.RelatedNode == null);
            // The world has laid new nodes as the old ones ended, so the count ahead is back to
            // NodesAhead.
            Assert.Equal(world.NodesAhead, Ahead(world.currentNode));
        }

        static int Ahead(MapNode node)
        {
            int count = 0;
            // Follows the first exit until it reaches a node with no exits. The starting node is
            // not counted, so a chain A, B, C where C has no exits gives 2.
            for (; node.NodeExits.Count > 0; node = node.NodeExits[0]) count++;
            return count;
        }

        [Fact]
        public void ASwipeChangesTheLaneAndCollectsTheCoinsThere()
        {
            Session s = Run();
            s.Execute("wait 1");
            // The left swipe moves the player to lane 0, as checked below, which is the lane where
            // seed 1 puts coins.
            s.Execute("swipe left");
            s.Execute("wait 5");
            Assert.Equal(0, SplineMove.Instance.currentSpline);
            Assert.True(NGuiHud.Coins >= 4);
            // The HUD shows the coin count followed by a dollar sign.
            Assert.Contains("CoinCounter: " + NGuiHud.Coins + "$", s.Show());
            int coins = NGuiHud.Coins;
            // Pause, then Quit, ends the run. The three-second wait lets the summary show in the
            // menu.
            s.Execute("click Pause");
            s.Execute("click Quit");
            s.Execute("wait 3");
            // The run's coins show in the summary, are saved under the coins key and are copied to
            // UserData.raceCoins.
            Assert.Contains("CoinsLabel: " + coins, s.Show());
            Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
            Assert.Equal(coins, UserData.raceCoins);
        }

        [Fact]
        public void AnObstacleHitWithTooFewDiamondsEndsInTheMenuWithNothingGranted()
        {
            Session s = Run();
            // With no diamonds, the revive prompt asks the player to buy one. Up to 90 seconds are
            // allowed for the run to reach an obstacle.
            WaitUntil(s, () => s.Show().Contains("Buy 1# more to revive!"), 90);
            DeathCounter counter = NGuiHud.Instance._deathCounter;
            // The death counter panel sits at its shown offset while the prompt is up.
            Assert.Equal(counter.showOffset, counter.transform.localPosition.y);
            s.Execute("click Revive");
            // The click issues exactly one purchase request.
            Assert.Single(IAP.StandInPurchaseRequests);
            s.Execute("wait 1");
            // No diamond arrives, so after a second the run has ended in the main menu and the
            // diamond count is still 0.
            Assert.Contains("state: MainMenu", s.Show());
            Assert.Equal(0, UserData.upgradeLevel_diamonds);
        }

        [Fact]
        public void ARevivePaidWithDiamondsGoesOnRunning()
        {
            // Three diamonds are saved before the scene reads the profile, so the prompt offers to
            // spend one instead of buying.
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_diamonds", 3));
            WaitUntil(s, () => s.Show().Contains("Use 1# to Revive?"), 90);
            s.Execute("click Revive");
            Assert.False(CharacterManager.Instance.IsDead);
            // The revive spends one diamond: 3 becomes 2.
            Assert.Equal(2, UserData.upgradeLevel_diamonds);
            float distance = PlayerMove.Instance.TotalDistance;
            s.Execute("wait 3");
            // The distance grows after the revive, so the player is running again and not just
            // alive.
            Assert.True(PlayerMove.Instance.TotalDistance > distance);
        }

        /// <summary>A run steered to the left lane, where every coin group of the nodes laid from then on
        /// gives up a coin to the power-up asked for.</summary>
        static Session RunWithPowerUps(float lifeBound, float bonusBound, float doubleBound, float magnetBound)
        {
            Session s = Run();
            s.Execute("wait 1");
            s.Execute("swipe left");
            PowerUps p = WorldManager.Instance.PowerUpManager;
            // Probability 1 makes every coin group give up a coin to a power-up. The tests rely on
            // the first bound above zero picking that power-up: (0, 0, 0, 1) asks for the magnet,
            // (0, 0, 1, 1) for double points and (0, 1, 1, 1) for the bonus level.
            p.Probability = 1f;
            p.LifeSpawnProbability = lifeBound;
            p.BonusLevelSpawnProbability = bonusBound;
            p.DoublePointsSpawnProbability = doubleBound;
            p.CollectAllSpawnProbability = magnetBound;
            return s;
        }

        [Fact]
        public void AMagnetPullsACoinFromAnotherLane()
        {
            Session s = RunWithPowerUps(0, 0, 0, 1);
            // The Magnet object turns active once a magnet has been picked up.
            WaitUntil(s, () => CharacterManager.Instance.Magnet.activeSelf, 60);
            Transform player = PlayerMove.Instance.transform;
            // Finds a coin clone whose collider is still on, that lies more than 3 units to the
            // side of the player (another lane) and that is still ahead.
            Func<Collectable> farCoin = () => UnityEngine.Object.FindObjectsOfType<Collectable>().FirstOrDefault(c => c.name == "Item(Clone)"
                && c.collider.enabled && Mathf.Abs(c.transform.position.x - player.position.x) > 3f && c.transform.position.z > player.position.z);
            WaitUntil(s, () => farCoin() != null, 10);
            Collectable coin = farCoin();
            // The collider turning off marks the coin as collected. Since the player is still in
            // lane 0, the magnet must have pulled the coin across.
            WaitUntil(s, () => !coin.collider.enabled, 10);
            Assert.Equal(0, SplineMove.Instance.currentSpline);
            // It lasts as long as the bonus level, then lets go.
            WaitUntil(s, () => !CharacterManager.Instance.Magnet.activeSelf, GameManager.Instance.BonusLevelTime);
        }

        [Fact]
        public void APickupMetByTheMagnetAndThenThePlayerGoesBackToItsPoolOnce()
        {
            Session s = RunWithPowerUps(0, 0, 0, 1);
            WaitUntil(s, () => CharacterManager.Instance.Magnet.activeSelf, 60);
            // The pool is looked up by the name PShield through FindCashe, the method's name as it
            // stands.
            ObjectCache pool = ObjectManager.Instance.FindCashe("PShield");
            GameObject shield = pool.GetElement();
            Transform player = PlayerMove.Instance.transform;
            // The shield is placed 10 units ahead in the player's lane, so the magnet reaches it
            // first and the player runs into it after.
            shield.transform.position = player.position + new Vector3(0, 0.5f, 10f);
            shield.SetActive(true);
            s.Execute("wait 3");
            Assert.False(shield.activeSelf);
            // The pool's total staying at 2 is how the test checks that meeting both the magnet
            // and the player sent the shield back only once.
            Assert.Equal(2, pool.Available + pool.InUse);
        }

        [Fact]
        public void DoublePointsAddTheirMultiplierToEachStepsPoints()
        {
            Session s = RunWithPowerUps(0, 0, 1, 1);
            // A multiplier of 2 shows that a double-points pickup is active.
            WaitUntil(s, () => GameManager.Instance.PointMultiplier == 2, 60);
            int score = NGuiHud.Score;
            // No command runs between reading the score and this call, so no frame adds points of
            // its own in between and the whole gain comes from this one step.
            NGuiHud.AddPoints();
            // Double points' 2 and the achievements' 1.
            Assert.Equal(score + 3, NGuiHud.Score);
        }

        [Fact]
        public void TheBossBattleReachesTheBossWhoFallsToTheEnergyField()
        {
            // Three saved energy upgrades give the skill button something to spend when it is
            // clicked below.
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_energy", 3));
            // This is changed before the first wait, so the world laid during the wait already
            // sees a first world that is never drawn.
            WorldManager.Instance.Worlds[0].WorldProbability = 0f;
            WaitUntil(s, () => GameManager.Instance.IsBossBattle, 120);
            Transform boss = GameManager.Instance.BossCharacter.transform, player = PlayerMove.Instance.transform;
            // The test waits until the boss is less than 8 units ahead, close enough for the
            // energy field to reach it.
            WaitUntil(s, () => boss.position.z - player.position.z < 8f, 20);
            Assert.True(GameManager.Instance.IsBossBattle);
            int score = NGuiHud.Score;
            // A grenade's berserker boost: the energy field kills the boss it meets.
            s.Execute("click SkillButton");
            // The battle is given 3 seconds to end once the skill is used.
            WaitUntil(s, () => !GameManager.Instance.IsBossBattle, 3);
            Assert.False(boss.gameObject.activeSelf);
            s.Execute("wait 2");
            // The boss is worth at least 100 points, and the player is still alive after the field
            // meets it.
            Assert.True(NGuiHud.Score >= score + 100 && !CharacterManager.Instance.IsDead);
        }

        [Fact]
        public void ARocketFromTheHudDestroysAnEnemyAheadAndSpendsARocket()
        {
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_energy", 3));
            s.Execute("wait 1");
            s.Execute("swipe left");
            Transform player = PlayerMove.Instance.transform;
            // Looks for a living enemy between the player and 20 units ahead, within a rocket's
            // reach.
            Func<StairDismount> ahead = () => UnityEngine.Object.FindObjectsOfType<StairDismount>().FirstOrDefault(e => e.IsAlive
                && e.transform.position.z > player.position.z && e.transform.position.z < player.position.z + 20f);
            WaitUntil(s, () => ahead() != null, 60);
            StairDismount enemy = ahead();
            int rockets = UserData.RocketsCount;
            s.Execute("click RocketsButton");
            s.Execute("wait 2");
            Assert.Equal(rockets - 1, UserData.RocketsCount);
            // The rocket leaves the targeted enemy with no hit points.
            Assert.Equal(0, enemy.GetComponent<EnemyBaseController>().HitPoints);
        }

        [Fact]
        public void ARocketBreaksAnObstacleItStrikesFasterThanItsBreakForce()
        {
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_energy", 3));
            s.Execute("wait 1");
            Transform player = PlayerMove.Instance.transform;
            // Only an obstacle 12 to 25 units ahead whose collider is on and that has not yet
            // collided is chosen. That leaves room for the rocket to reach it well before the
            // player does.
            Func<DestructableObject> ahead = () => UnityEngine.Object.FindObjectsOfType<DestructableObject>().FirstOrDefault(o => o.collider.enabled
                && !o.isCollision && o.transform.position.z > player.position.z + 12f && o.transform.position.z < player.position.z + 25f);
            WaitUntil(s, () => ahead() != null, 60);
            DestructableObject obstacle = ahead();
            // A break force of 5 is lowered so that the rocket's impact exceeds it.
            obstacle.breakForce = 5f;
            s.Execute("click RocketsButton");
            WaitUntil(s, () => obstacle.isCollision, 1);
            // The obstacle is still more than 2 units ahead when it breaks, so the rocket broke it
            // and the player did not run into it.
            Assert.True(obstacle.transform.position.z > player.position.z + 2f);
        }

        [Fact]
        public void TheBonusLevelStartsAndEndsAfterItsTime()
        {
            Session s = RunWithPowerUps(0, 1, 1, 1);
            WaitUntil(s, () => GameManager.IsBonusLevel, 60);
            Assert.True(WorldManager.Instance.BonusLevelEnabled);
            // One second before the bonus time runs out, the level is still on. Detection can lag
            // the start by up to 0.5 s, which this margin covers.
            s.Execute("wait " + (GameManager.Instance.BonusLevelTime - 1f));
            Assert.True(GameManager.IsBonusLevel);
            // Three more seconds carry the total past the bonus time by about 2 seconds. By then
            // both the level and the world's bonus flag are off.
            s.Execute("wait 3");
            Assert.False(GameManager.IsBonusLevel);
            Assert.False(WorldManager.Instance.BonusLevelEnabled);
        }

        [Fact]
        public void AShortBonusSegmentLaysItsCoinsWithinIt()
        {
            Session s = RunWithPowerUps(0, 1, 1, 1);
            // 5 m with 2 m between coins: two coins, 3 m apart.
            WorldManager.Instance.Prototypes.First(p => p.Type == PrefabPrototype.ESegmentType.Bonus).Prefab.GetComponent<CollectableGenerator>().height = 5f;
            WaitUntil(s, () => GameManager.IsBonusLevel, 60);
            s.Execute("wait 1");
            // Collects the coins under every generator in the scene, bonus segments included.
            Collectable[] coins = UnityEngine.Object.FindObjectsOfType<CollectableGenerator>().SelectMany(g => g.GetComponentsInChildren<Collectable>()).ToArray();
            Assert.NotEmpty(coins);
            // Every coin sits at a finite depth, meaning the spacing worked out for the short
            // segment produced real positions.
            Assert.All(coins, c => Assert.True(float.IsFinite(c.transform.position.z)));
        }

        [Fact]
        public void TheTutorialWaitsForItsSwipesAndTapsToItsEndAndThenRunsCount()
        {
            // The Tutorial key is left unset, so the tutorial runs first.
            Session s = Run(tutorialDone: false);
            s.Execute("wait 1");
            Assert.Contains("Welcome to this tutorial", s.Show());
            // The tap dismisses the welcome hint.
            s.Execute("tap");
            WaitUntil(s, () => s.Show().Contains("Swipe Left To Attack On Your Left"), 20);
            // The wrong swipe leaves the tutorial on part 0 with time stopped at scale 0, still
            // waiting for the left swipe it asked for.
            s.Execute("swipe right");
            s.Execute("wait 3");
            Assert.Equal(0, TutorialController.Instance.ActivePart);
            Assert.Equal(0f, Time.timeScale);
            s.Execute("swipe left");
            s.Execute("wait 1");
            Assert.Equal(1, TutorialController.Instance.ActivePart);
            // The tutorial scores no points.
            Assert.Equal(0, NGuiHud.Score);
            // Each hint, then the swipe or tap it asks for.
            foreach (string[] step in new[]
            {
                new[] { "Good Job", "tap" }, new[] { "Swipe Right", "swipe right" }, new[] { "Perfect Hit", "tap" },
                new[] { "Swiping Down", "swipe down" }, new[] { "getting better", "tap" }, new[] { "Swipe Up", "swipe up" },
                new[] { "Attack from above", "swipe down" }, new[] { "Amazing Hit", "tap" }, new[] { "Tap To Throw", "tap" },
                new[] { "Tap Again", "tap" }, new[] { "Nicely done", "tap" }, new[] { "Combo Attack", "swipe down" }
            })
            {
                WaitUntil(s, () => s.Show().Contains(step[0]), 20);
                // The tutorial is not marked done before its final step.
                Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
                s.Execute(step[1]);
            }
            WaitUntil(s, () => s.Show().Contains("ready to go"), 5);
            s.Execute("tap");
            // The final tap saves the tutorial as done.
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
            s.Execute("click Pause");
            s.Execute("click Quit");
            s.Execute("wait 3");
            s.Execute("click SummaryBack");
            // A second Play now starts a normal run.
            Assert.Equal("", s.Execute("click Play"));
            s.Execute("wait 3");
            // Points and distance grow in this run.
            Assert.True(NGuiHud.Score > 0 && PlayerMove.Instance.TotalDistance > 0);
            // The check is lower case, so it catches the welcome text "this tutorial".
            Assert.DoesNotContain("tutorial", s.Show());
        }

        [Fact]
        public void TheImmortalSkillSpendsOneChargeAndEndsWithItsTime()
        {
            // Three saved immortal charges are given, so one can be spent.
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_immortal", 3));
            s.Execute("wait 1");
            s.Execute("swipe left");
            CharacterManager.Instance.SetSkill(CharacterSkills.ECharacterSkills.Immortal);
            // The skill is set and used directly instead of through its button.
            CharacterManager.Instance.OnSkillUse();
            Assert.True(CharacterManager.Instance.IsImmortal);
            // Waiting one second beyond the immortal time is enough for the skill to end.
            s.Execute("wait " + (CharacterManager.Instance._skills.TimeImmortal + 1f));
            Assert.False(CharacterManager.Instance._skills.IsUsingSkill);
            Assert.False(CharacterManager.Instance.IsImmortal);
            // One charge is spent from the saved count: 3 becomes 2.
            Assert.Equal(2, PlayerPrefs.GetInt("upgradeLevel_immortal"));
        }

        [Fact]
        public void BackResumesAPausedRunAndThePauseLeavesNoShakeBehind()
        {
            Session s = Run();
            s.Execute("wait 1");
            // A hit's shake, then a pause in the middle of it.
            SmoothFollow.Instance.ShakeCamera(SmoothFollow.EShakeType.Hit);
            s.Execute("wait 0.1");
            s.Execute("click Pause");
            // Escape on the pause screen resumes the run: it is no longer paused, time runs at
            // scale 1 and the Pause button is back.
            s.Execute("key Escape");
            Assert.False(NGuiHud.Instance.IsPaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("buttons: Pause", s.Show());
            s.Execute("wait 1");
            // A second later the camera is within 0.001 of its resting position tpPosition, so no
            // shake offset is left over from the pause.
            Assert.True((Camera.main.transform.localPosition - SmoothFollow.Instance.tpPosition).magnitude < 0.001f);
        }

        [Fact]
        public void PointsAndDistanceGrowAndEach250mShowsASideNotice()
        {
            Session s = Run();
            s.Execute("wait 1");
            s.Execute("swipe left");
            int points = NGuiHud.Score;
            // No side notice shows at the start.
            Assert.DoesNotContain("SideInfoLabel", s.Show());
            // Waits until just past 250 m, the first notice mark.
            WaitUntil(s, () => PlayerMove.Instance.TotalDistance > 251f, 40);
            string show = s.Show();
            Assert.Contains("SideInfoLabel: 250m", show);
            Assert.Contains("PointsCounter: " + NGuiHud.Score, show);
            // More than 200 points are gained over those 250 m.
            Assert.True(NGuiHud.Score > points + 200);
            // The check matches any distance shown from 250 to 259, such as 251.
            Assert.Contains("distance: 25", show);
        }
    }
}
