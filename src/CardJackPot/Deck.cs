using System.Collections.Generic;
using UnityEngine;

namespace CardJackPot
{
    /// <summary>
    /// The 52 cards, four of each rank from 2 to 14: a pile to draw from and a discard pile.
    /// </summary>
    public class Deck : MonoBehaviour
    {
        public Card CardPrefab;

        private List<Card> _pile = new List<Card>();
        private List<Card> _discarded = new List<Card>();

        void Awake()
        {
            for (int suit = 0; suit < 4; ++suit)
            {
                for (int rank = 2; rank <= 14; ++rank)
                {
                    Card card = Instantiate(CardPrefab) as Card;
                    card.Rank = rank;
                    card.transform.parent = transform;
                    _pile.Add(card);
                }
            }
        }

        public int GamePileCount
        {
            get { return _pile.Count; }
        }

        public void Shuffle()
        {
            for (int i = _pile.Count - 1; i > 0; --i)
            {
                int j = Random.Range(0, i + 1);
                Card card = _pile[i];
                _pile[i] = _pile[j];
                _pile[j] = card;
            }
        }

        /// <summary>
        /// Takes the top card off the pile, or null when it is empty.
        /// </summary>
        public Card DrawCard()
        {
            if (_pile.Count == 0)
                return null;

            Card card = _pile[_pile.Count - 1];
            _pile.RemoveAt(_pile.Count - 1);
            return card;
        }

        public void Discard(Card card)
        {
            _discarded.Add(card);
        }

        public void RecoverDiscarded()
        {
            _pile.AddRange(_discarded);
            _discarded.Clear();
        }
    }
}
