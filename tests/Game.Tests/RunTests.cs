// A run, from the menu's Play through the world, the HUD, pickups, fights, the bonus level and the
// tutorial, driven through the host's commands.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunTests
    {
        /// <summary>A run started from the menu's Play on a profile past the tutorial (unless asked).</summary>
        static Session Run(bool tutorialDone = true, int seed = 1, Action prefs = null)
        {
            IAP.StandInReset();
            Session s = new Session(null, TextWriter.Null);
            if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
            // A saved profile: the legacy Play resets one that never saved (Level1unLocked 0).
            if (prefs != null) { PlayerPrefs.SetInt("Level1unLocked", 1); prefs(); }
            WorldManager.Random = new System.Random(seed);
            s.Start();
            s.Execute("click Skip");
            s.Execute("wait 1");
            Assert.Equal("", s.Execute("click Play"));
            return s;
        }

        static void WaitUntil(Session s, Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f) s.Execute("wait 0.5");
            Assert.True(done());
        }

        [Fact]
        public void TheWorldLaysNodesAheadAndMovesOnAsThePlayerAdvances()
        {
            Session s = Run();
            WorldManager world = WorldManager.Instance;
            MapNode first = world.currentNode;
            int ends = 0;
            world.OnNodeEnd += () => ends++;
            Assert.Equal(world.NodesAhead, Ahead(first));
            WaitUntil(s, () => ends == 2, 30);
            Assert.Same(first.NodeExits[0].NodeExits[0], world.currentNode);
            Assert.True(first.RelatedNode == null);
            Assert.Equal(world.NodesAhead, Ahead(world.currentNode));
        }

        static int Ahead(MapNode node)
        {
            int count = 0;
            for (; node.NodeExits.Count > 0; node = node.NodeExits[0]) count++;
            return count;
        }

        [Fact]
        public void ASwipeChangesTheLaneAndCollectsTheCoinsThere()
        {
            Session s = Run();
            s.Execute("wait 1");
            s.Execute("swipe left");
            s.Execute("wait 5");
            Assert.Equal(0, SplineMove.Instance.currentSpline);
            Assert.True(NGuiHud.Coins >= 4);
            Assert.Contains("CoinCounter: " + NGuiHud.Coins + "$", s.Show());
            int coins = NGuiHud.Coins;
            s.Execute("click Pause");
            s.Execute("click Quit");
            s.Execute("wait 1");
            Assert.Contains("state: MainMenu", s.Show());
            Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
            Assert.Equal(coins, UserData.raceCoins);
        }

        [Fact]
        public void AnObstacleHitWithTooFewDiamondsEndsInTheMenuWithNothingGranted()
        {
            Session s = Run();
            WaitUntil(s, () => s.Show().Contains("Buy 1# more to revive!"), 40);
            s.Execute("click Revive");
            Assert.Single(IAP.StandInPurchaseRequests);
            s.Execute("wait 1");
            Assert.Contains("state: MainMenu", s.Show());
            Assert.Equal(0, UserData.upgradeLevel_diamonds);
        }

        [Fact]
        public void ARevivePaidWithDiamondsGoesOnRunning()
        {
            Session s = Run(prefs: () => PlayerPrefs.SetInt("upgradeLevel_diamonds", 3));
            WaitUntil(s, () => s.Show().Contains("Use 1# to Revive?"), 40);
            s.Execute("click Revive");
            Assert.False(CharacterManager.Instance.IsDead);
            Assert.Equal(2, UserData.upgradeLevel_diamonds);
            float distance = PlayerMove.Instance.TotalDistance;
            s.Execute("wait 3");
            Assert.True(PlayerMove.Instance.TotalDistance > distance);
        }
    }
}
