/*
 * Drives a computer-controlled player in the card game. On its turn it turns the gap between the
 * table's higher and lower card ranks into a bet ratio from 0 to 1 and passes it to the game room
 * controller. When asked to choose a rank, it calls the controller's higher or lower handler. It
 * caches both the controller and the table singletons when it is constructed.
 */
using UnityEngine;
using System;

namespace CardJackPot
{
    public class AIPlayer : BasePlayer
    {
        private GameRoomController _game;
        private Table _table;

        //The betting strategy normalized from 0 to 1: number of winning cards * 4/50
        //Values increase at a constant rate up to the AllInThreshold.
        private float _minThreshold;
        private float _allInThreshold = 0.8f;
        private float _betSpread = 0.6f;

        public AIPlayer()
        {
            _game = SingletonBehaviour<GameRoomController>.Instance;
            _table = SingletonBehaviour<Table>.Instance;

            // With the default values, the minimum threshold is 0.8 - 0.6 = 0.2.
            _minThreshold = _allInThreshold - _betSpread;
        }

        void Update()
        {
        }

        public override void ChooseCardRank()
        {
            base.ChooseCardRank();
            // With only one card shown there is nothing to compare against, so it picks higher or
            // lower at even odds.
            if (_table.ShownCardsCount() == 1)
            {
                float probability = UnityEngine.Random.Range(0f, 1f);
                if (probability < 0.5f)
                {
                    _game.OnHigherRank();
                }
                else
                {
                    _game.OnLowerRank();
                }
            }
            else
            {
                // Maps rank 2 to 0 and rank 14 to 1. For example, a left rank of 9 gives 7/12 ≈
                // 0.58, so it picks lower.
                float leftCardRatio = (_table.LeftCardRank - 2) / (float)12;
                if (leftCardRatio > 0.5f)
                {
                    _game.OnLowerRank();
                }
                else
                {
                    _game.OnHigherRank();
                }
            }
        }

        public override void StartTurn()
        {
            base.StartTurn();

            Bet();
        }

        //Bet the amount proportional to the odds of winning vs odds of losing.
        private void Bet()
        {
            // Counts the ranks strictly between the two cards, so equal or adjacent ranks give
            // zero or less.
            int totalWinCards = (_table.HigherCardRank - _table.LowerCardRank - 1);

            float winningProbability = totalWinCards * 4 / (float)50;
            float ratio = 1;

            if (winningProbability < _minThreshold)
            {
                //Total decline
                ratio = 0;
            }
            else if (winningProbability < _allInThreshold)
            {
                // Rises linearly between the thresholds. For example, ranks 4 and 10 give 5 cards,
                // a probability of 20/50 = 0.4, and a ratio of 1 - 0.4/0.6 ≈ 0.33. At 0.8 or above
                // the ratio stays 1.
                ratio = 1 - (_allInThreshold - winningProbability) / (_allInThreshold - _minThreshold);
            }
            Debug.Log("Bet Ratio: " + ratio + " winProbability: " + winningProbability + "winCards: " + totalWinCards + " _minThreshold: " + _minThreshold);
            _game.OnBet(ratio);
        }

        private void Decision()
        {
            _game.OnPlayCard();
        }
    }
}
