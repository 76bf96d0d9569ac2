/*
 * Menu button that starts a run: it answers a locked level 2 or 3, or a character that is not
 * owned, with a message, and otherwise switches GameManager to Run, sets the start camera, hides
 * the menu and plays the run animation.
 */
using UnityEngine;
using System.Collections;

public class Play : MenuButton
{
    public MenuElement NewPlayerMenuElement;
    public MenuElement CharacterMenuElement;
    public GameObject Loading;

    public int LevelIndex;

    public float FlyTime = 1;

    private GameObject character;

    void Awake()
    {
        character = GameObject.Find("Character");
    }

    public void Start()
    {
        UserData.Load();
        // A zero Level1unLocked flag after loading triggers a full UserData.Reset.
        if (UserData.Level1unLocked == 0)
        {
            UserData.Reset();
        }
    }

    public override void OnTouch()
    {
        if ((UserData.Level2unLocked == 0 && LevelIndex == 2) ||
            (UserData.Level3unLocked == 0 && LevelIndex == 3))
        {
            LoadFailed();
            return;
        } else if(!UserData.IsCharacterOwned()){
            PlayerLoadFailed();
            return;
        }

        GameManager.Instance.State = GameManager.EGameState.Run;
        Camera.main.GetComponent<SmoothFollow>().SetStartCamera();
        GameManager.Instance.EnableMenu(false);
        PlayerMove.Instance.PlayRunAnimation();

        // Loading is optional.
        if(Loading != null) { 
        Loading.animation.Play();}
    }

    private void LoadFailed() {
        if (LevelIndex == 2)
        {
            MenuManager.SetText("Buy AquaGear");
        }
        else if (LevelIndex == 3)
        {
            MenuManager.SetText("Buy JetPack");
        }
    }

    private void PlayerLoadFailed() {
        MenuManager.SetText("Character locked");
    }

    /// <summary>
    /// Moves the character forward at 10 units per second until FlyTime runs out, e.g. 10 units for
    /// FlyTime 1, then loads scene LevelIndex.
    /// </summary>
    IEnumerator PlayerStart()
    {
        while(FlyTime > 0)
        {
            character.transform.position += character.transform.forward * 10 * Time.deltaTime;
            FlyTime -= Time.deltaTime;
            yield return 0;
        }

        Application.LoadLevel(LevelIndex);
    }

}
