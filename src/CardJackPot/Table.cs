/*
 * Deals a round where two face-up cards set a range and a third card decides a bet. Each turn
 * clears the previous cards, deals three and reveals the first two in turn. TurnInit is a
 * coroutine that waits on _turnLocked after each reveal. RotateLeftCard and RotateRightCard
 * release it at once for ranks below 14; for higher ranks they raise RankChoiceEvent and wait for
 * SetRank. Once both ranks are fixed, TableReadyEvent fires after a second and PlayCard judges the
 * third card. Pot and bet are plain storage for the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardJackPot
{
    public class Table : SingletonBehaviour<Table>
    {
        private List<Card> _cardsOnTable = new List<Card>();

        public Transform[] FaceUpCardPlace;

        /// <summary>
        /// Inspector toggles checked every frame in Update: each one runs its action once and then
        /// clears itself.
        /// </summary>
        public bool Debug_Next, Debug_Bet, Debug_Shuffle;

        private int _pot;
        private int _bet;

        public int Pot
        {
            get { return _pot; }
            set { _pot = value; }
        }
        public int Bet
        {
            get { return _bet; }
            set { _bet = value; }
        }

        public ParticleSystem[] CardShowParticle;

        Deck _deck;
        /// <summary>
        /// Both callbacks are checked for null before being raised, and RankChoiceEvent is also
        /// read to decide whether a reveal must wait.
        /// </summary>
        public System.Action RankChoiceEvent, TableReadyEvent;

        GameRoomView _view;
        // Use this for initialization
        void Awake()
        {
            _deck = GetComponentInChildren<Deck>();
            _view = SingletonBehaviour<GameRoomView>.Instance;
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Debug_Next)
            {
                StartTurn();
                Debug_Next = false;
            }
            if(Debug_Bet)
            {
                PlayCard();
                Debug_Bet = false;
            }

            if (Debug_Shuffle)
            {
                _deck.Shuffle();
                Debug_Shuffle = false;
            }
        }

        /// <summary>
        /// Returns this table's cards to the deck's discard pile and empties the list, so the
        /// indices 0 to 2 used by TurnInit refer to the new cards.
        /// </summary>
        private void ClearTable()
        {
            foreach (Card c in _cardsOnTable)
            {
                _deck.Discard(c);
            }
            _cardsOnTable.Clear();
        }

        public void StartTurn()
        {
            ClearTable();

            StartCoroutine("TurnInit");
        }

        IEnumerator TurnInit()
        {
            // With fewer than three cards left, the discard pile is recovered and shuffled before
            // dealing.
            if (_deck.GamePileCount < 3)
            {
                _deck.RecoverDiscarded();
                ShuffleDeck();
                _view.InfoLabel = "Recovering Pile & Shuffle";
            }

            _view.PileCountLabel = _deck.GamePileCount.ToString();

            // Needs at least three FaceUpCardPlace and CardShowParticle entries.
            for (int i = 0; i < 3; ++i)
            {
                _cardsOnTable.Add(Draw());
                _cardsOnTable[i].Position = FaceUpCardPlace[i].position;
                _cardsOnTable[i].RotateReversUp();
                CardShowParticle[i].Play();
            }

            if (_cardsOnTable.Count == 0)
                yield break;

            // Each reveal runs half a second later; _isHigher is reset to true so that an
            // automatic reveal keeps the card's own rank, and the loop yields every frame until
            // the reveal or SetRank clears _turnLocked.
            Invoke("RotateLeftCard", 0.5f);
            _leftCardRank = _cardsOnTable[0].Rank;
            _isHigher = true;
            _turnLocked = true;
            while (_turnLocked)
                yield return 0;

            // A "lower" choice counts the card as rank 1: a left 14 chosen lower with a right 9
            // gives a range from 1 to 9.
            if (!_isHigher)
                _leftCardRank = 1;

            Invoke("RotateRightCard", 0.5f);
            _rightCardRank = _cardsOnTable[1].Rank;
            _isHigher = true;
            _turnLocked = true;
            while (_turnLocked)
                yield return 0; 
            if (!_isHigher)
                _rightCardRank = 1;

            Invoke("TableReady", 1.0f);

            yield return 0;
        }

        void TableReady()
        {
            if (TableReadyEvent != null)
                TableReadyEvent();
        }

        void UnlockTurn()
        {
            _turnLocked = false;
        }

        void RotateLeftCard()
        {
            if (_cardsOnTable.Count > 0)
            {
                _cardsOnTable[0].PlayRotateAnimation();
                if (_cardsOnTable[0].Rank < 14)
                    _turnLocked = false;
                else if (RankChoiceEvent != null)
                    RankChoiceEvent();
                else
                    _turnLocked = false;
            }             
        }

        void RotateRightCard()
        {
            if (_cardsOnTable.Count > 1)
            {
                _cardsOnTable[1].PlayRotateAnimation();
                if (_cardsOnTable[1].Rank < 14)
                    _turnLocked = false;
                else if (RankChoiceEvent != null)
                    RankChoiceEvent();
                else
                    _turnLocked = false;
            }
        }

        public void SetRank(bool isHigher)
        {
            _isHigher = isHigher;
            _view.InfoLabel = isHigher ? "Higher" : "Lower";
            _turnLocked = false;
            _view.HigherLowerPanelActive = false;
        }

        IEnumerator TurnUpCard()
        {
            float animationTime = 1.0f;
            while (animationTime > 0)
            {
               animationTime -= Time.deltaTime;
                var time = 1 - animationTime;

                yield return 0;
            }
            yield return 0;
        }

        /// <summary>
        /// Requires TurnInit to have dealt three cards. The third card wins only when strictly
        /// between the two reference ranks, so a tie with either one loses, and equal reference
        /// ranks can never win. Example: references 4 and 10 let a 7 win, while a 10 loses.
        /// </summary>
        public bool PlayCard()
        {
            bool result = false;
            _cardsOnTable[2].PlayRotateAnimation();

            int lowerRank = _leftCardRank < _rightCardRank ? _leftCardRank : _rightCardRank;
            int higherRank = _leftCardRank > _rightCardRank ? _leftCardRank : _rightCardRank;

            if (_cardsOnTable[2].Rank > lowerRank && _cardsOnTable[2].Rank < higherRank)
            {
                Debug.Log("You Win");
                result = true;
            }  
            else
            {
                Debug.Log("You Lost");
            }

            // Clearing both ranks makes ShownCardsCount report 1 until the next turn sets them
            // again.
            _leftCardRank = _rightCardRank = 0;

            return result;
        }

        /// <summary>
        /// Reference ranks for the current turn, possibly replaced by 1 after a lower choice.
        /// </summary>
        int _leftCardRank, _rightCardRank;
        bool _isHigher;
        bool _turnLocked;

        public int LowerCardRank
        {
            get
            {
                return _leftCardRank < _rightCardRank ? _leftCardRank : _rightCardRank;
            }
        }
        public int HigherCardRank
        {
            get
            {
                return _leftCardRank > _rightCardRank ? _leftCardRank : _rightCardRank;
            }
        }

        public int LeftCardRank
        {
            get
            {
                return _leftCardRank;
            }
        }

        public int RightCardRank
        {
            get
            {
                return _rightCardRank;
            }
        }

        /// <summary>
        /// A zero right rank is taken to mean only one card is showing.
        /// </summary>
        public int ShownCardsCount()
        {
            if (_rightCardRank == 0)
            {
                return 1;
            }

            return 2;
        }

        public Card Draw()
        {
            return _deck.DrawCard();
        }

        public void CheckResult()
        {
            
        }

        public void ShuffleDeck()
        {
            _deck.Shuffle();
        }

        /// <summary>
        /// Takes the cards off the table and recovers the discard pile, so the next game starts
        /// from a full pile.
        /// </summary>
        public void FinishGame()
        {
            ClearTable();
            _deck.RecoverDiscarded();
        }
    }
}
