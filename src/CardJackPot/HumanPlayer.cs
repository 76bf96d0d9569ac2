using UnityEngine;

namespace CardJackPot
{
    /// <summary>
    /// The local player at seat 0; the room's buttons play its turns.
    /// </summary>
    public class HumanPlayer : BasePlayer
    {
        public HumanPlayer()
        {
            Type = EPlayerType.Local;
        }
    }
}
