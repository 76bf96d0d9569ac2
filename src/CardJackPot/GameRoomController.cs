/*
 * Runs a betting card game for one human seat and several AI seats. It takes a buy-in from the
 * player's diamond balance, funds a shared pot and then passes turns around the table. Each
 * PlayerSeatController pairs a player model with its seat view, so chip, name and status changes
 * reach both. OnBeginGame funds the pot and calls OnStartGame, which starts a Table turn. The
 * table calls back through OnRankChoice and OnTableReady, and a bet leads to OnPlayCard, which
 * settles against the pot, moves the turn on and schedules OnStartGame again. A summary screen
 * saves the diamond result and leads back to the buy-in menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardJackPot
{
    public class GameRoomController : SingletonBehaviour<GameRoomController>
    {
        /// <summary>
        /// Binds one seat's BasePlayer model to its seat view; each setter writes the model first
        /// and then copies the value to the matching label, so model and labels stay in step as
        /// long as changes go through these properties.
        /// </summary>
        public class PlayerSeatController
        {
            /// <summary>
            /// Position of the seat in both _players and the view's PlayerSeats array; NextPlayer
            /// and SetActivePlayer rely on the two matching.
            /// </summary>
            public int Index
            {
                set; get;
            } 
            public BasePlayer PlayerSeat;
            public GameRoomView.PlayerSeatView SeatView;

            public int Chips
            {
                get
                {
                    return PlayerSeat.Chips;
                }
                set
                {
                    PlayerSeat.Chips = value;
                    SeatView.ChipsLabel = value.ToString();
                }
            }

            public string Name
            {
                get
                {
                    return PlayerSeat.Name;
                }
                set
                {
                    PlayerSeat.Name = value;
                    SeatView.PlayerName = PlayerSeat.Name;
                }
            }

            public BasePlayer.EPlayerStatus Status
            {
                get
                {
                    return PlayerSeat.Status;
                }
                set
                {
                    PlayerSeat.Status = value;
                    SeatView.PlayerStatus = PlayerSeat.Status.ToString();
                }
            }
        }

        /// <summary>
        /// One controller per view seat, created in Awake in the same order as _view.PlayerSeats.
        /// </summary>
        private List<PlayerSeatController> _players = new List<PlayerSeatController>();
       
        GameRoomView _view;
        Table _gameTable;

        PlayerSeatController _localPlayer;

        /// <summary>
        /// _gameStarted is set when OnStartGame starts a turn and cleared when OnPlayCard settles
        /// it; _potInit records whether InitPot left any chips in the pot.
        /// </summary>
        bool _gameStarted;
        bool _potInit;

        PlayerSeatController _activePlayer;
        bool _localPlayersTurn;
        /// <summary>
        /// Blocks the local player's pass, bet slider and play input; it is cleared only in
        /// OnTableReady on the local player's turn and set again whenever the local turn or the
        /// game ends.
        /// </summary>
        bool _uiLocked;

        /// <summary>
        /// Entry fee each seat pays into the pot; OnBeginGame replaces it with half the chosen
        /// buy-in.
        /// </summary>
        private int _minimumBuyIn = 200;

        public int MinimumBuyIn
        {
            get { return _minimumBuyIn; }
            set { _minimumBuyIn = value; }
        }

        /// <summary>
        /// Reads and writes whichever seat NextPlayer last selected, so bets and wins are settled
        /// against that seat.
        /// </summary>
        public int ActivePlayerChips
        {
            get
            {
                return _activePlayer.Chips;
            }
            set
            {
                _activePlayer.Chips = value;
                _view.PlayerSeats[_activePlayer.Index].ChipsLabel = value.ToString();
            }
        }

        public int LocalPlayerChips
        { 
            get
            {
                return _localPlayer.Chips;
            }
            set
            {
                _localPlayer.Chips = value;
                _view.PlayerSeats[_localPlayer.Index].ChipsLabel = value.ToString();
            }
        }

        /// <summary>
        /// Writing the table's bet and pot through these properties keeps the bet and pot labels
        /// current.
        /// </summary>
        public int GameTableBet
        { 
            get
            {
                return _gameTable.Bet;
            }
            set
            {
                _gameTable.Bet = value;
                _view.PlayerBetLabel = value.ToString();
            }
        }

        public int GameTablePot
        {
            get
            {
                return _gameTable.Pot;
            }
            set
            {
                _gameTable.Pot = value;
                _view.PotLabel = value.ToString();
            }
        }

        /// <summary>
        /// _totalCoins is the diamond balance, reloaded in OnEnable and after each summary;
        /// _buyInCoins is the amount chosen on the buy-in slider, set by BuyInUpdate, which rounds
        /// it down to tens.
        /// </summary>
        private int _totalCoins, _buyInCoins;

        public bool DebugMode;
        public int DebugCoins = 1000;

        /// <summary>
        /// Seat names by index; Awake reads RandomNames[i] for every view seat, so the view can
        /// have at most nine seats, and seat 0, the human, is shown as "You".
        /// </summary>
        static List<string> RandomNames = new List<string>()
        {
            "You",
            "Eric",
            "Bjorn",
            "Olaf",
            "Mark",
            "Tom",
            "All",
            "Ted",
            "Luk"
        };
        /// <summary>
        /// Makes seat 0 a HumanPlayer and every other seat an AIPlayer, then subscribes to the
        /// table's rank-choice and table-ready callbacks. The turn starts with the local player and
        /// input starts locked.
        /// </summary>
        void Awake()
        {
            _view = SingletonBehaviour<GameRoomView>.Instance;
            _gameTable = SingletonBehaviour<Table>.Instance;

            for (int i = 0; i < _view.PlayerSeats.Length; ++i)
            {
                _players.Add(new PlayerSeatController());
                _players[i].Index = i;
                _players[i].SeatView = _view.PlayerSeats[i];

                if (i == 0)
                {
                    _players[i].PlayerSeat = new HumanPlayer();
                }
                else
                {
                    _players[i].PlayerSeat = new AIPlayer();
                }

                _players[i].Name = RandomNames[i];
            }                

            _gameTable.RankChoiceEvent += OnRankChoice;
            _gameTable.TableReadyEvent += OnTableReady;

            _localPlayer = _players[0];
            _activePlayer = _localPlayer;
            _localPlayersTurn = true;
            _uiLocked = true;
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Charges _minimumBuyIn only to seats holding strictly more than it; any other seat is set
        /// to zero chips and Out. Example: minimum 100 and stacks 200, 200, 100, 50 add 200 to the
        /// pot and knock out two seats.
        /// </summary>
        void InitPot()
        {
            _potInit = false;

            for (int i = 0; i < _players.Count; ++i)
            {
                if (_players[i].Chips > _minimumBuyIn)
                {
                    _players[i].Chips -= _minimumBuyIn;
                    GameTablePot += _minimumBuyIn;
                }
                else
                {
                    _players[i].Chips = 0;
                    _players[i].PlayerSeat.Status = BasePlayer.EPlayerStatus.Out;
                }
            }
            // The pot counts as funded only if it ends above zero, so OnStartGame will not start a
            // turn when no seat could pay.
            if (GameTablePot > 0)
            {
                _potInit = true;
            }                
        }

        /// <summary>
        /// Turns a fraction of the active stack into a whole-chip bet capped at the pot. Example:
        /// 400 chips at ratio 0.5 gives 200; with a pot of 150 the bet becomes 150.
        /// </summary>
        void BetUpdate(float ratio)
        {
            int bet = (int)(ActivePlayerChips * ratio);
            if (bet > GameTablePot)
                bet = GameTablePot;

            if (_activePlayer == _localPlayer)
            {
                // When the cap applied, the local player's slider is moved to pot divided by
                // chips, 150 / 400 = 0.375 in the example, so it shows the real bet.
                _view.BetRatio = bet < (int)(ActivePlayerChips * ratio) ? GameTablePot / (float)ActivePlayerChips : ratio;
            }
            
            GameTableBet = bet;
        }

        /// <summary>
        /// Converts a slider ratio into a buy-in rounded down to tens. Example: balance 1234 at
        /// ratio 0.5 gives 617, which becomes 610, and the slider is set to 610 / 1230, measured
        /// against the largest multiple of ten in the balance. A zero balance divides by 1 instead.
        /// </summary>
        void BuyInUpdate(float ratio)
        {
            float value = (ratio * _totalCoins);
            value -= value % 10;
            float r = value / (_totalCoins > 0 ? (_totalCoins - (_totalCoins % 10)) : 1);

            _view.BuyInRatio = r;
            _view.BuyInLabel = value.ToString();
            _buyInCoins = (int)value;
        }

        /// <summary>
        /// Steps the buy-in up by 10 when at least 10 diamonds remain above it, by turning the new
        /// amount back into a ratio and letting BuyInUpdate round and show it.
        /// </summary>
        public void OnBuyInAdd()
        {
            float remaind = _totalCoins - _buyInCoins;
            float value = remaind >= 10 ? 10 : 0;
            float r = (_buyInCoins + value) / (_totalCoins > 0 ? (_totalCoins - (_totalCoins % 10)) : 1);
            BuyInUpdate(r);
        }

        /// <summary>
        /// Steps the buy-in down by 10, stopping at zero, through the same ratio round trip.
        /// </summary>
        public void OnBuyInSubb()
        {
            float remaind = _totalCoins - _buyInCoins;
            float value = _buyInCoins >= 10 ? 10 : 0;
            float r = (_buyInCoins - value) / (_totalCoins > 0 ? (_totalCoins - (_totalCoins % 10)) : 1);
            BuyInUpdate(r);
        }

        /// <summary>
        /// Checks up to _players.Count - 1 following seats and picks the first one still InGame,
        /// updating _localPlayersTurn to match; if none is InGame the active seat stays as it was.
        /// </summary>
        void NextPlayer()
        {
            for(int i = 1; i < _players.Count; i++)
            {
                int index = (_activePlayer.Index + i) % 4;

                if (_players[index].Status == BasePlayer.EPlayerStatus.InGame)
                {
                    _activePlayer = _players[index];
                    if (_activePlayer != _localPlayer)
                    {
                        _localPlayersTurn = false;
                    }
                    else
                    {
                        _localPlayersTurn = true;
                    }
                    break;
                }                    
            }
        }

        /// <summary>
        /// Adds 10 chips to the local stack and, if the pot was never funded, retries InitPot.
        /// </summary>
        public void OnBuyChips()
        {
            LocalPlayerChips += 10;
            if (!_potInit)
            {
                InitPot();
            }  
        }

        /// <summary>
        /// Needs a non-zero buy-in. Every seat gets that stack and the entry becomes half of it, so
        /// 300 gives a 150 entry. The pot is then funded, the deck shuffled and the first turn
        /// started. The balance itself is settled later by SaveDiamonds.
        /// </summary>
        public void OnBeginGame()
        {
            if (_buyInCoins > 0)
            {
                for (int i = 0; i < _players.Count; ++i)
                {
                    _players[i].Chips = _buyInCoins;
                }

                _minimumBuyIn = (int)(_buyInCoins * 0.5f);
                _view.MenuPanelActive = false;

                InitPot();
                _gameTable.ShuffleDeck();
                OnStartGame();
            }
            else
            {
                _view.InfoLabel = "Minimum 10 Diamonds";
            }
            
        }

        public void OnStartGame()
        {
            int activeCount = 0;
            for(int i = 0; i < _players.Count; i++)
            {
                if(_players[i].Status == BasePlayer.EPlayerStatus.InGame)
                {
                    activeCount++;
                }
            }

            // The game ends when at most one seat is still in or the local player is out. A lone
            // local survivor gets a win summary, an out local player with chips still in the pot
            // gets "No Diamonds Left", and every other case gets "Pot Cleared".
            if (activeCount <= 1 || _localPlayer.Status == BasePlayer.EPlayerStatus.Out)
            {
                if (activeCount <= 1 && _localPlayer.Status == BasePlayer.EPlayerStatus.InGame)
                {
                    ShowSummary("No Opponents", true);
                }
                else if (_localPlayer.Status == BasePlayer.EPlayerStatus.Out && GameTablePot > 0)
                {
                    ShowSummary("No Diamonds Left", false);
                }
                else
                {
                    ShowSummary("Pot Cleared", false);
                }
            }
            else if (_potInit)
            {
                // Moves the turn marker, starts the table's deal, and through BetUpdate(0) resets
                // the bet to zero so OnPlayCard refuses until a new bet is made.
                _view.SetActivePlayer(_activePlayer.Index);
                _gameTable.StartTurn();
                _gameStarted = true;

                _view.InfoLabel = _activePlayer.Name + " Play";

                BetUpdate(0);
            }           
        }

        /// <summary>
        /// Hands control to the AI seat's own turn logic.
        /// </summary>
        void AITurn()
        {
            _activePlayer.PlayerSeat.StartTurn();
        }

        /// <summary>
        /// Raised by Table when a revealed card needs a higher or lower choice; the local player
        /// gets the panel, whose buttons reach OnHigherRank and OnLowerRank, while an AI seat
        /// chooses through ChooseCardRank.
        /// </summary>
        public void OnRankChoice()
        {
            if (_localPlayersTurn)
                _view.HigherLowerPanelActive = true;
            else
                _activePlayer.PlayerSeat.ChooseCardRank();
        }

        /// <summary>
        /// Raised once both reference cards are fixed; it either unlocks the local player's input
        /// or lets the AI seat act.
        /// </summary>
        public void OnTableReady()
        {
            if (_localPlayersTurn)
            {
                _uiLocked = false;
            }
            else
            {
                AITurn();
            }
        }

        /// <summary>
        /// Settles the current bet against the third card. It returns early while the local
        /// player's input is locked or when the bet is zero, and does nothing unless a turn is
        /// running.
        /// </summary>
        public void OnPlayCard()
        {
            Debug.Log("CAME0");
            if (_localPlayersTurn && _uiLocked)
            {
                return;
            }

            Debug.Log("CAME1");
            if (GameTableBet == 0)
            {
                _view.InfoLabel = "No Bet!";
                return;
            }

            Debug.Log("CAME2");
            if (_gameStarted)
            {
                if (_gameTable.PlayCard())
                {
                    // A win moves the bet from the pot to the stack: a bet of 50 against a pot of
                    // 300 leaves 250 in the pot.
                    ActivePlayerChips += GameTableBet;
                    GameTablePot -= GameTableBet;
                    _view.InfoLabel = _activePlayer.Name + " Won";
                }
                else
                {
                    GameTablePot += GameTableBet;
                    ActivePlayerChips -= GameTableBet;
                    _view.InfoLabel = _activePlayer.Name + " Lose";

                    // A loss that empties the stack knocks the seat out, so OnStartGame and
                    // NextPlayer skip it.
                    if (ActivePlayerChips == 0)
                    {
                        _activePlayer.Status = BasePlayer.EPlayerStatus.Out;
                    }
                }

                // An empty pot marks the local player Out, which sends the next OnStartGame to the
                // "Pot Cleared" summary; the hand is settled and input stays locked until then.
                if (GameTablePot == 0)
                {
                    _localPlayer.Status = BasePlayer.EPlayerStatus.Out;
                    _gameStarted = false;
                    _uiLocked = true;
                }
                else
                {
                    // The hand is over, so the turn passes on; the bet slider is hidden only after
                    // the local player's own hand.
                    _gameStarted = false;

                    if (_localPlayersTurn)
                    {
                        _uiLocked = true;
                        _view.BetSliderActive = false;
                    }
                    NextPlayer();
                }

                // The next turn starts two seconds later, so the result message has time to show.
                Invoke("OnStartGame", 2.0f);
            }
        }

        /// <summary>
        /// Works only while input is unlocked, that is on the local player's turn after the table
        /// is ready; unlike a zero bet in OnBet, it starts the next turn with no delay.
        /// </summary>
        public void OnPass()
        {
            if(!_uiLocked)
            {
                if (_localPlayersTurn)
                    _uiLocked = true;

                NextPlayer();
                _view.InfoLabel = "PASS";
                OnStartGame();
            }         
        }

        /// <summary>
        /// A positive ratio places a bet and plays the card 1.5 seconds later; a zero ratio passes
        /// and starts the next turn after half a second.
        /// </summary>
        public void OnBet(float ratio)
        {
            if (ratio > 0)
            {
                // Raises a ratio too small to reach one chip to 1 / chips, so the requested amount
                // is at least one chip.
                if (_activePlayer.Chips * ratio < 1.0f)
                {
                    ratio = 1.0f / _activePlayer.Chips;
                }

                BetUpdate(ratio);

                _view.InfoLabel = _activePlayer.Name + ": BET " + GameTableBet;

                Invoke("OnPlayCard", 1.5f);
            }
            else
            {
                _view.InfoLabel = _activePlayer.Name + ": PASS";

                NextPlayer();
                Invoke("OnStartGame", 0.5f);
            }           
        }

        /// <summary>
        /// Preset bet buttons; each goes through BetUpdate, so the pot cap still applies.
        /// </summary>
        public void OnOneQuartelBet()
        {
            BetUpdate(0.25f);
        }

        public void OnTwoQuartelBet()
        {
            BetUpdate(0.50f);
        }

        public void OnThreeQuartelBet()
        {
            BetUpdate(0.75f);
        }

        public void OnAllInBet()
        {
            BetUpdate(1.0f);
        }

        /// <summary>
        /// Feeds the slider position back through the update methods, which may move the slider
        /// again when they cap or round.
        /// </summary>
        public void OnBetValueChange()
        {
            BetUpdate(_view.BetRatio);
        }

        public void OnBuyInValueChange()
        {
            BuyInUpdate(_view.BuyInRatio);
        }

        /// <summary>
        /// The bet slider can be toggled only while input is unlocked.
        /// </summary>
        public void OnBetSilderEnable()
        {
            if (!_uiLocked)
                _view.BetSliderActive = !_view.BetSliderActive;
        }

        /// <summary>
        /// Passes the local player's choice to the table, which releases its waiting deal
        /// coroutine.
        /// </summary>
        public void OnHigherRank()
        {
            _gameTable.SetRank(true);
        }

        public void OnLowerRank()
        {
            _gameTable.SetRank(false);
        }

        /// <summary>
        /// Reloads the balance each time the object is enabled, from DebugCoins in debug mode, and
        /// shows the buy-in menu.
        /// </summary>
        void OnEnable()
        {
            _totalCoins = DebugMode ? DebugCoins : UserData.upgradeLevel_diamonds;

            _view.MenuPanelActive = true;
            _view.SummaryPanelActive = false;
            Debug.Log("OnEnable");
        }

        /// <summary>
        /// Saves a game in progress (the buy-in panel hidden) before OnGameExit clears the pot and
        /// the labels; a buy-in chosen but not played is not taken.
        /// </summary>
        void OnDisable()
        {
            if (!_view.MenuPanelActive)
                SaveDiamonds();
            OnGameExit();
        }

        /// <summary>
        /// Settles the game into the stored balance. Example: balance 1000, buy-in 300 and 450
        /// chips left give a balance of 1150 and a reported gain of 150.
        /// </summary>
        private void SaveDiamonds()
        {
            if (_buyInCoins > 0 || _localPlayer.Chips > 0)
            {
                int lastTotalCoins = _totalCoins;
                _totalCoins -= _buyInCoins;
                _totalCoins += _localPlayer.Chips;

                // Losses are clamped to zero, so the achievement only ever receives a gain.
                int delta = System.Math.Max(0, _totalCoins - lastTotalCoins);

                if (SingletonBehaviour<ScoreScript>.Instance != null)
                    SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.WinInCards, true, delta, false);

                // In debug mode the stored balance is written back unchanged.
                UserData.upgradeLevel_diamonds = DebugMode ? UserData.upgradeLevel_diamonds : _totalCoins;
                UserData.Save();
                // Zeroing the buy-in and the local stack makes a second call do nothing until a
                // new game is played.
                _buyInCoins = 0;
                _localPlayer.Chips = 0;
            }
        }

        /// <summary>
        /// Returns the room to its pre-game state: every seat is InGame with a chips label of "0",
        /// pot and bet are zero, input is locked and the table's cards go back into the deck.
        /// </summary>
        public void OnGameExit()
        {
            _view.BuyInRatio = 0;
            _view.BuyInLabel = "0";
            GameTablePot = 0;
            GameTableBet = 0;
            _uiLocked = true;

            for (int i = 0; i < _players.Count; ++i)
            {
                _players[i].PlayerSeat.Status = BasePlayer.EPlayerStatus.InGame;
                _players[i].SeatView.ChipsLabel = "0";
            }

            _gameTable.FinishGame();
        }

        public void ShowSummary(string gameState, bool playerWin)
        {
            int pastCoins = _totalCoins;
            int newCoins = _totalCoins - _buyInCoins + _localPlayer.Chips;
            // The result is computed before SaveDiamonds, because SaveDiamonds zeroes the buy-in
            // and the local stack; it can be negative.
            newCoins -= pastCoins;

            SaveDiamonds();

            _view.SummaryPanelActive = true;
            _view.SummaryGameStateLabel = gameState;
            _view.SummaryPlayerStateLabel = playerWin ? "You Win:" : "Balance:";
            _view.SummaryDiamondsLabel = newCoins.ToString("N0");

            // Reloads the balance that SaveDiamonds just stored so that the next buy-in is
            // measured against it.
            _totalCoins = DebugMode ? DebugCoins : UserData.upgradeLevel_diamonds;

            // Another game needs at least 10 diamonds, the smallest buy-in step.
            if (_totalCoins < 10)
            {
                _view.SummaryPlayButtonActive = false;
            }
            else
            {
                _view.SummaryPlayButtonActive = true;
            }
        }

        /// <summary>
        /// Repeats the reset in OnGameExit except for clearing the table's cards, then swaps the
        /// summary panel for the buy-in menu.
        /// </summary>
        public void OnSummaryPlay()
        {
            // Clears the chosen buy-in so the next game must pick a new one.
            BuyInUpdate(0);

            _view.BuyInRatio = 0;
            _view.BuyInLabel = "0";
            GameTablePot = 0;
            GameTableBet = 0;
            _uiLocked = true;

            for (int i = 0; i < _players.Count; ++i)
            {
                _players[i].PlayerSeat.Status = BasePlayer.EPlayerStatus.InGame;
                _players[i].SeatView.ChipsLabel = "0";
            }

            _view.SummaryPanelActive = false;
            _view.MenuPanelActive = true;
        }
    }
}
