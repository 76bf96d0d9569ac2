// Tests of the tavern and its card game (jobs 23, 24).
using System.Collections.Generic;
using System.Linq;
using CardJackPot;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the field initializers give every test a fresh
    /// menu and an empty list of cards taken out of the pile.
    /// </summary>
    public class TavernTests
    {
        readonly Session _s = Setup.Menu();
        readonly List<Card> _out = new List<Card>();
        Deck _deck;

        void Open(int diamonds)
        {
            // The diamonds are set on UserData before the click, which is where the tavern checks
            // them.
            UserData.upgradeLevel_diamonds = diamonds;
            _s.Execute("click Tavern");
            _s.Execute("wait 3");
            // The three-second wait lets the tavern scene load, so its Deck can be found.
            _deck = Object.FindObjectOfType<Deck>();
        }

        /// <summary>Takes every card out of the pile, then puts back these ranks, the first on top.</summary>
        void Stack(params int[] ranks)
        {
            // Draws until the pile returns null, keeping every card in _out.
            for (Card c = _deck.DrawCard(); c != null; c = _deck.DrawCard()) _out.Add(c);
            // Discarding in reverse, then recovering the discards, puts the first listed rank on
            // top. Stack(3, 12, 9), for example, discards 9, 12 and 3 in that order.
            foreach (int rank in ranks.Reverse())
            {
                // First throws if no card of that rank is left in _out, so asking for more cards
                // of a rank than the deck holds fails the test.
                Card card = _out.First(c => c.Rank == rank);
                _out.Remove(card);
                _deck.Discard(card);
            }
            _deck.RecoverDiscarded();
        }

        void BuyInTenAndPlay()
        {
            // One BuyInAdd click sets a buy-in of ten.
            _s.Execute("click BuyInAdd");
            _s.Execute("click BeginGame");
            _s.Execute("wait 2.5");
        }

        [Fact]
        public void TheTavernOpensOnlyWithTenDiamonds()
        {
            UserData.upgradeLevel_diamonds = 9;
            _s.Execute("click Tavern");
            // With 9 diamonds the join is refused with a message, and no game room loads.
            Assert.Contains("You need at least 10# to join", _s.Show());
            _s.Execute("wait 3");
            Assert.Null(Object.FindObjectOfType<GameRoomController>());

            Open(10);
            string show = _s.Show();
            Assert.Contains("BeginGame", show);
            Assert.DoesNotContain("Tavern", show);
            _s.Execute("click Exit");
            _s.Execute("wait 3");
            Assert.Contains("Tavern", _s.Show());
            Open(10);
            Assert.Contains("BeginGame", _s.Show());
            // Reopening after Exit leaves a single table in the scene.
            Assert.Single(Object.FindObjectsOfType<Table>());
        }

        [Fact]
        public void AHandWhoseThirdCardFallsBetweenWinsTheBet()
        {
            Open(20);
            Stack(5, 5, 5);
            BuyInTenAndPlay();
            // Three of a kind whatever the shuffle; then the three bots get pairs and pass.
            Stack(6, 6, 6, 7, 7, 7, 8, 8, 8, 3, 12, 9);
            _s.Execute("click Pass");
            _s.Execute("wait 10.5");
            _s.Execute("click AllIn");
            _s.Execute("click PlayCard");
            string show = _s.Show();
            Assert.Contains("You Won", show);
            // After the win the player holds 10 chips, and 15 stay in the pot.
            Assert.Contains("Chips: [99ff00][b]10[/b]", show);
            Assert.Contains("Pot: 15", show);
            _s.Execute("click Exit");
            _s.Execute("wait 3");
            // The saved diamonds are back at 20 after leaving the table.
            Assert.Equal(20, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
        }

        [Fact]
        public void AHandOutsideTheTwoCardsLosesTheBet()
        {
            Open(20);
            Stack(5, 5, 5);
            BuyInTenAndPlay();
            _s.Execute("click AllIn");
            _s.Execute("click PlayCard");
            Assert.Contains("You Lose", _s.Show());
            _s.Execute("wait 2.5");
            string show = _s.Show();
            Assert.Contains("No Diamonds Left", show);
            // Losing the all-in bet of the whole buy-in ends the game with a loss of 10, so 20
            // becomes 10.
            Assert.Contains("SummaryDiamonds: -10", show);
            Assert.Equal(10, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
        }

        [Fact]
        public void ABuyInChosenButNotPlayedCostsNothing()
        {
            Open(20);
            _s.Execute("click BuyInAdd");
            _s.Execute("click Exit");
            _s.Execute("wait 3");
            // Leaving before the game begins takes nothing from the 20 diamonds.
            Assert.Equal(20, UserData.upgradeLevel_diamonds);
        }

        [Fact]
        public void AWinThatEmptiesThePotIsPaidOnceWhenPlayIsPressedAgain()
        {
            Open(20);
            Stack(5, 5, 5);
            BuyInTenAndPlay();
            // Three hands of 3 and 12 with a 9 between win 5, 10, then the last 5 of the pot;
            // between them the three bots get pairs and pass.
            for (int hand = 0; hand < 3; hand++)
            {
                _deck.RecoverDiscarded(); // the hands played so far back to the pile
                Stack(6, 6, 6, 7, 7, 7, 8, 8, 8, 3, 12, 9);
                // Only the first hand needs Pass. The later hands just wait for the deal.
                _s.Execute(hand == 0 ? "click Pass" : "wait 2");
                _s.Execute("wait 10.5");
                _s.Execute("click AllIn");
                _s.Execute("click PlayCard");
            }
            Assert.Contains("Pot: 0", _s.Show());
            // Pressing PlayCard again once the pot is empty ends the game.
            _s.Execute("click PlayCard");
            _s.Execute("wait 2.5");
            string show = _s.Show();
            Assert.Contains("Pot Cleared", show);
            Assert.Contains("SummaryDiamonds: 15", show);
            // The net gain of 15 is added to the 20 diamonds the test started with: 35.
            Assert.Equal(35, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
        }
    }
}
