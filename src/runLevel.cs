/*
 * Menu button that starts loading its scene only when the saved flag named by unlockingParamName
 * is nonzero, unless DEBUG_forceRunLevel is set.
 */
using UnityEngine;

public class runLevel : MenuButton 
{
    public string levelName;
    public int levelNumber;
    public string unlockingParamName;
    public MenuElement loadingElem;
    public GameObject lockElem;

    public bool DEBUG_forceRunLevel = false;

    public override void OnTouch(){

        Debug.Log(levelName + " unlocked: " + UserData.getIntByName(unlockingParamName));
        Debug.Log("userdata bool: " + UserData.Level1unLocked + " " + UserData.Level2unLocked + " " + UserData.Level3unLocked + " ");

        if ((UserData.getIntByName(unlockingParamName) == 0) && (!DEBUG_forceRunLevel))
        {
            
            return;
        }

        loading.StartLoading(levelName);
    }

    /// <summary>
    /// Unity calls this when a renderer becomes visible; for levels 2 and 3 the lock object is
    /// hidden once that level is unlocked, and this method never shows it again.
    /// </summary>
    public void OnBecameVisible() {
        switch (levelNumber)
        {
            case 2:
                if (UserData.Level2unLocked == 1)
                {
                    lockElem.active = false;
                }
                break;

            case 3:
                if (UserData.Level3unLocked == 1)
                {
                    lockElem.active = false;
                }
                break;
            default:
                break;
        }
    }
}
