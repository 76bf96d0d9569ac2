/*
 * Saves user data and calls Mark, but only once a player name has been entered.
 */
using UnityEngine;

public class SaveNewPlayer : MenuButton
{
    public MenuElement NextMenuElement;

    public override void OnTouch()
    {
        if (UserData.playerName.Length == 0)
        {
            return;
        }

        UserData.Save();

        Mark();
   }

}
