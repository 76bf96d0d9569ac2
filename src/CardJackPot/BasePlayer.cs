/*
 * Holds the state every card-game player shares: who controls it, whether it is still in the game,
 * its name and its chips. It also has empty virtual hooks for starting a turn and choosing a rank,
 * which subclasses such as the AI player override.
 */
using UnityEngine;
using System;

namespace CardJackPot
{
    public class BasePlayer
    {
        public enum EPlayerType
        {
            None,
            Local,
            Network,
            Bot,
        }
        public enum EPlayerStatus
        {
            InGame,
            Out,
        }

        public EPlayerType Type = EPlayerType.None;
        public EPlayerStatus Status = EPlayerStatus.InGame;

        public string Name { get; set; }
        private int _chips;
        public int Chips
        {
            get { return _chips; }
            set { _chips = value; }
        }

        public virtual void StartTurn()
        {
        }

        public virtual void ChooseCardRank()
        {
        }
    }
}
