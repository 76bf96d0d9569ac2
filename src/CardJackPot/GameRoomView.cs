/*
 * Holds the card room's widget references and exposes them as mostly write-only properties, so
 * game code sets text, slider values and panel visibility without touching the widgets directly.
 * Seat labels and the info label wrap their text in colour and bold markup, the info label hides
 * itself one second after the latest message, and SetActivePlayer moves the turn marker between
 * seats.
 */
using UnityEngine;
using System;

namespace CardJackPot
{
    public class GameRoomView : SingletonBehaviour<GameRoomView>
    {
        /// <summary>
        /// Serializable, so each seat's three labels can be assigned in the inspector as one
        /// element of PlayerSeats.
        /// </summary>
        [Serializable]
        public class PlayerSeatView
        {
            public UILabel _chipsLabel;
            public UILabel _playerName;
            public UILabel _playerStatus;
            /// <summary>
            /// Callers pass plain text; the setter adds an opening colour tag, bold tags and a
            /// closing colour tag around it.
            /// </summary>
            public string ChipsLabel
            {
                set
                {
                    _chipsLabel.text = "[99ff00][b]" + value + "[/b][-]";
                }
            }

            public string PlayerName
            {
                set
                {
                    _playerName.text = "[99ff00][b]" + value + "[/b][-]";
                }
            }

            /// <summary>
            /// The status uses a different colour from the name and chips labels.
            /// </summary>
            public string PlayerStatus
            {
                set
                {
                    _playerStatus.text = "[999999][b]" + value + "[/b][-]";
                }
            }
        }        

        /// <summary>
        /// The order of this array defines the seat indices the controller uses, and its length
        /// sets how many players take part.
        /// </summary>
        public PlayerSeatView[] PlayerSeats;

        public UnityEngine.Transform PlayerMark;

        public UILabel _playerChipsLabel;
        public UILabel _playerBetLabel;
        public UILabel _potLabel;
        public UILabel _infoLabel;
        public UILabel _pileCountLabel;

        public UISlider _betSlider;
        public UISlider _buyInSlider;
        public UILabel _BuyInLabel;

        public GameObject _menuPanel;
        public GameObject _higherLower;

        public GameObject _summaryPanel, _summaryPlayButtonPanel;
        public UILabel _summaryPlayerStateLabel, _summaryGameStateLabel, _summaryDiamondsLabel;

        public string PlayerChipsLabel
        {
            set
            {
                _playerChipsLabel.text = value;
            }
        }

        public string PlayerBetLabel
        {
            set
            {
                _playerBetLabel.text = value;
            }
        }


        public string PotLabel
        {
            set
            {
                _potLabel.text = value;
            }
        }

        /// <summary>
        /// Each message restarts the timer: CancelInvoke drops any pending hide, so the label stays
        /// for a full second after the latest message and not the first.
        /// </summary>
        public string InfoLabel
        {
            set
            {
                _infoLabel.text = "[ff4400][b]" + value + "[/b][-]";
                _infoLabel.gameObject.SetActive(true);
                CancelInvoke("HideInfoLabel");
                Invoke("HideInfoLabel", 1);         
            }
        }

        public string PileCountLabel
        {
            set
            {
                _pileCountLabel.text = value;
            }
        }

        public bool BetSliderActive
        {
            get
            {
                return _betSlider.gameObject.activeSelf;
            }
            set
            {
                _betSlider.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Both ratios are the raw slider values; the controller reads them and may write corrected
        /// values back.
        /// </summary>
        public float BetRatio
        {
            get
            {
                return _betSlider.value;
            }
            set
            {
                _betSlider.value = value;
            }
        }

        public float BuyInRatio
        {
            get
            {
                return _buyInSlider.value;
            }
            set
            {
                _buyInSlider.value = value;
            }
        }

        public string BuyInLabel
        {
            set
            {
                _BuyInLabel.text = value;
            }
        }

        /// <summary>
        /// The panel getters report activeSelf, the object's own flag, not whether a parent has
        /// hidden it.
        /// </summary>
        public bool MenuPanelActive
        {
            get
            {
                return _menuPanel.activeSelf;
            }
            set
            {
                _menuPanel.SetActive(value);
            }
        }

        public bool HigherLowerPanelActive
        {
            get
            {
                return _higherLower.activeSelf;
            }
            set
            {
                _higherLower.SetActive(value);
            }
        }

        public bool SummaryPanelActive
        {
            get
            {
                return _summaryPanel.activeSelf;
            }
            set
            { 
                _summaryPanel.SetActive(value);
            }
        }

        public bool SummaryPlayButtonActive
        {
            get
            {
                return _summaryPlayButtonPanel.activeSelf;
            }
            set
            {
                _summaryPlayButtonPanel.SetActive(value);
            }
        }

        public string SummaryPlayerStateLabel
        {
            set
            {
                _summaryPlayerStateLabel.text = value;
            }
        }

        public string SummaryGameStateLabel
        {
            set
            {
                _summaryGameStateLabel.text = value;
            }
        }

        public string SummaryDiamondsLabel
        {
            set
            {
                _summaryDiamondsLabel.text = value;
            }
        }

        /// <summary>
        /// Setting Transform.parent keeps the world position, so the saved local position is
        /// applied again to place the marker at the same offset under the new seat's name label.
        /// </summary>
        public void SetActivePlayer(int index)
        {
            Vector3 localPos = PlayerMark.localPosition;
            PlayerMark.parent = PlayerSeats[index]._playerName.transform;
            PlayerMark.localPosition = localPos;
        }

        /// <summary>
        /// Called through Invoke by its string name, so renaming it means changing those strings
        /// too.
        /// </summary>
        void HideInfoLabel()
        {
            _infoLabel.gameObject.SetActive(false);
        }
    }
}
