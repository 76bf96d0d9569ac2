/*
 * Runs a card lottery: prizes from ItemContainer are placed under a row of cards, the cards are
 * shuffled face down, and the player opens one card and collects its prize into ChestManager. The
 * board moves from Start to Shuffle when OnBegin pays for a round, to Select once StartShuffle has
 * run ShuffleCount times, and back to Start after OnCollect. Each card's name is its current slot
 * index, and _icons and _prizes stay indexed by that name, so a tapped card's name works directly
 * as an index.
 */
using UnityEngine;
using System;

public class MysteryCardsManager : SingletonBehaviour<MysteryCardsManager>
{
    enum EGameState
    {
        Start = 0,
        Shuffle,
        Select,
        Collect,
    }

    public UILabel GameInfoLabel;
    public UILabel GameButtonLabel;
    public UILabel NextGamePiceLabel;

    private Vector3[] _cardsPositions;

    public UIGrid CardsTable;

    public Transform ItemContainer;
    public GameObject CollectPrizeInfo;

    public float ShuffleTime = 0.2f;
    public int ShuffleCount = 3;
    private int _shuffleCounter = 3;
    private int _round;
    /// <summary>
    /// The price of a round in diamonds equals the number of rounds already played, e.g. the third
    /// round costs 2.
    /// </summary>
    private int ShufflePrice
    {
        get { return _round; }
    }

    private Transform[] _cards;
    private Transform[] _prizes;
    private Transform[] _icons;

    /// <summary>
    /// -1 means no card has been opened in the current round.
    /// </summary>
    private int _chosenPrize = -1;

    private EGameState _boardState;

    private void Awake()
    {
        _cardsPositions = new Vector3[CardsTable.transform.childCount];
        _cards = new Transform[CardsTable.transform.childCount];
        _icons = new Transform[CardsTable.transform.childCount];

        _prizes = new Transform[ItemContainer.childCount];
        for (int i = 0; i < ItemContainer.childCount; ++i)
            _prizes[i] = ItemContainer.GetChild(i);

        int index = 0;

        foreach (Transform child in CardsTable.transform)
        {
            // Two-digit names built from the index, e.g. 7 gives "07" and 12 gives "12", so
            // int.Parse recovers the slot.
            child.gameObject.name = "" + index / 10 + "" + index % 10;
            _cards[index] = child;
            // The icon is looked up under the card's first child, so the icon's parent, which
            // OnSelect checks and OnCollect hides, is that child.
            _icons[index] = _cards[index].GetChild(0).FindChild("Icon");
            index++;
        }

        ChooseLotteryPrizes();
        CardsTable.Reposition();

        GameInfoLabel.text = "Tap the button to start lottery!";

        _shuffleCounter = ShuffleCount;

        NextGamePiceLabel.gameObject.SetActive(false);
        GameButtonLabel.transform.parent.gameObject.SetActive(true);
        CollectPrizeInfo.SetActive(false);
    }


    /// <summary>
    /// Returns all prizes to the container, shuffles them, and then moves the first ones of the
    /// shuffled array under the cards.
    /// </summary>
    void ChooseLotteryPrizes()
    {
        foreach (Transform t in _prizes)
        {
            t.parent = ItemContainer;
            t.localPosition = Vector3.zero;
        }

        Shuffle(ref _prizes);

        // Needs at least as many prizes as cards, since prize i is read for every card.
        for (int i = 0; i < _cards.Length; ++i)
        {
            // Card i receives prize i of the shuffled array; the rest stay in the container.
            _prizes[i].parent = _icons[i];
            _prizes[i].localPosition = Vector3.zero;
            _prizes[i].collider.enabled = false;
        }
    }

    /// <summary>
    /// Makes three passes that walk the array from the end, swapping each element with one at the
    /// index drawn by WorldManager.Random.Next(0, i).
    /// </summary>
    public static void Shuffle<T>(ref T[] ObjectArray)
    {
        //mowie, ze robie to trzy razy
        for (int j = 0; j < 3; j++)
        {
            //bierzemy gonia i mieszamy go ze wszystkimi dziecmi
            for (int i = ObjectArray.Length - 1; i > 0; i--)
            {
                //losujemy liczbe z przedzialu dlugosci tablicy kart do przetasowania
                int n = WorldManager.Random.Next(0, i);
                //zapisujemy sobie w zmiennej tymczasowej kilka atrybutow aktualnie rozpatrywanej karty
                T tempCard = ObjectArray[i];
                //swapujemy te atrybuty z obecnie wylosowana karta
                ObjectArray[i] = ObjectArray[n];
                ObjectArray[n] = tempCard;
            }
        }
    }

    // Shuffle cards
    private void Shuffle()
    {
        // Swaps names between card i and a random card n, then swaps the _icons and _prizes
        // entries at their two old names; e.g. cards "04" and "01" trade names, so entries 4 and 1
        // trade places and _icons[k] still belongs to the card now named k.
        for (int i = _cards.Length - 1; i > 0; i--)
        {
            int n = WorldManager.Random.Next(0, i);
            
            string tempName = _cards[i].name;
            _cards[i].name = _cards[n].name;
            _cards[n].name = tempName;

            // n and m are reused as the old names of card i and card n.
            n = int.Parse(tempName);
            int m = int.Parse(_cards[i].name);

            Transform tempIcon = _icons[m];
            _icons[m] = _icons[n];
            _icons[n] = tempIcon;

            Transform tempPrize = _prizes[m];
            _prizes[m] = _prizes[n];
            _prizes[n] = tempPrize;
        }
    }

    private bool CanShuffle()
    {
        bool returnValue = true;

        // Only the first round after OnOpenPanel is free.
        if (_round > 0)
        {
            returnValue = MenuManager.UpdateDiamonds(-ShufflePrice);
        }

        // The round count grows only when UpdateDiamonds returned true, so a declined payment
        // leaves the price unchanged.
        if (returnValue)
        {
            _round++;
        }
        return returnValue;
        
    }
   
    public void PrizesVisible(bool visible)
    {
        foreach (Transform position in _icons)
        {
            position.gameObject.SetActive(visible);
            position.GetChild(0).collider.enabled = false;
        }
    }

    public void OnSelect(GameObject sender)
    {
        // Taps are ignored during shuffling and after a card has already been chosen.
        if (_boardState != EGameState.Select)
            return;
        if (_chosenPrize != -1)
            return;
        Debug.Log("Sender: " + sender.name);

        int position = int.Parse(sender.name);

        // A collected card has its face hidden and cannot be opened again.
        if (_icons[position].parent.gameObject.activeSelf)
        {
            _icons[position].gameObject.SetActive(true);
            _icons[position].transform.localScale *= 2.0f;
            _icons[position].GetChild(0).collider.enabled = true;

            _chosenPrize = position;

            GameInfoLabel.text = "Tap the prize to collect!";
            CollectPrizeInfo.SetActive(true);
        }
    }

    public void OnCollect()
    {
        if (_boardState != EGameState.Select)
            return;
        if (_chosenPrize == -1)
            return;

        _icons[_chosenPrize].transform.localScale *= 0.5f;
        // we want to disable clicked card, we will inverse it to active later
        _icons[_chosenPrize].parent.gameObject.SetActive(false);
        _icons[_chosenPrize].GetChild(0).collider.enabled = false;

        _icons[_chosenPrize].GetChild(0).GetComponent<TweenPosition>().ResetToBeginning();
        _icons[_chosenPrize].GetChild(0).GetComponent<TweenAlpha>().ResetToBeginning();


        // ChestManager receives the prize by its GameObject name.
        ChestManager.AddItem(_prizes[_chosenPrize].name);
        ResetCards();

        CollectPrizeInfo.SetActive(false);
    }

    void ResetCards()
    {
        PrizesVisible(true);

        _chosenPrize = -1;
        _boardState = EGameState.Start;

        GameInfoLabel.text = "Tap the button to start lottery!";

        NextGamePiceLabel.gameObject.SetActive(true);
        GameButtonLabel.transform.parent.gameObject.SetActive(false);
        NextGamePiceLabel.text = "x" + ShufflePrice;
    }

    public void OnBegin()
    {
        switch (_boardState)
        {
            case EGameState.Start:
                // Shuffles only if the round could be paid for; otherwise the board stays in
                // Start.
                if (CanShuffle())
                {
                    PrizesVisible(false);
                    StartShuffle();
                    GameInfoLabel.text = "Tap on Card to open it!";
                    _boardState = EGameState.Shuffle;
                }
                break;
            case EGameState.Select:
                break;
            case EGameState.Collect:
                break;
        }
    }

    /// <summary>
    /// Calls itself through Invoke until ShuffleCount shuffles are done, e.g. with the defaults
    /// three shuffles at 0, 0.2 and 0.4 s, and only then allows selection.
    /// </summary>
    void StartShuffle()
    {
        Shuffle();
        CardsTable.Reposition();

        _shuffleCounter--;

        if (_shuffleCounter > 0)
        {
            Invoke("StartShuffle", ShuffleTime);
        }
        else
        {
            _shuffleCounter = ShuffleCount;
            _boardState = EGameState.Select;
        }
    }

    public void OnOpenPanel()
    {
        _round = 0;

        ChooseLotteryPrizes();

        PrizesVisible(true);

        foreach (Transform prize in _prizes)
        {
            // Only prizes placed under a card are touched; the card face above the icon is shown
            // again at normal scale.
            if (prize.parent != ItemContainer)
            {
                prize.parent.parent.gameObject.SetActive(true);
                prize.parent.parent.localScale = Vector3.one;
            }
        }

        // A card picked but not collected still has its icon doubled.
        if (_chosenPrize != -1)
            _icons[_chosenPrize].localScale *= 0.5f;

        ResetCards();

        // Overrides the price label set by ResetCards, since the first round is free.
        NextGamePiceLabel.gameObject.SetActive(false);
        GameButtonLabel.transform.parent.gameObject.SetActive(true);
        _boardState = EGameState.Start;
    }
}
