/*
 * Runs the mystery box lottery: the number of boxes lives in UserData.MysteryBoxes, and opening
 * one draws a prize, plays the box animation and then shows the prize object. StartLottery ties
 * the steps together with timed Invokes: ShowPrize swaps the box for the prize after 0.35 s, and
 * ResetAnimation brings the box back 3 s later. Both pending Invokes are cancelled when a new
 * lottery starts, so timers from an earlier opening do not fire during a new one. SetHudInfo
 * refreshes the three counters after every change of the count.
 */
using UnityEngine;

public class MysteryBoxManager : SingletonBehaviour<MysteryBoxManager> {

    //Labels for sectors
    public ItemController ImmortalController;
    public ItemController ReviveController;
    public ItemController MysteryBoxController;
    
    //Objects to spawn
    public GameObject ImmortalPrize;
    public GameObject RevivePrize;
    public GameObject CoinPrize;

    //Animation of box rotation
    public Animation BoxAnimation;

    //BoxLabels
    public UILabel WindowCountingText;
    public UILabel MenuCountingText;

    //Box Effect
    public ParticleSystem BoxEffect;

    public bool animate;
    public bool Debug_AddBox;

    public float animationTime = 1.0f;
    private float _animationTimer= 1.0f;

    private GameObject CurrentObject;

    public static int MysteryBoxCount = 0;

    private void Start()
    {
        SetHudInfo();
        ImmortalPrize.SetActive(false);
        RevivePrize.SetActive(false);
        CoinPrize.SetActive(false);
    }

    //Fill Labels
    private void SetHudInfo()
    {
        // With no boxes the menu counter's parent is hidden and every counter reads 0.
        if (UserData.MysteryBoxes > 0)
        {
            //ItemController
            MysteryBoxController.CounterText[0].text = UserData.MysteryBoxes.ToString();

            //OpenWindowText
            WindowCountingText.text = "Left: " + UserData.MysteryBoxes.ToString();

            //GameMenuText
            MenuCountingText.transform.parent.gameObject.SetActive(true);
            MenuCountingText.text = "" + UserData.MysteryBoxes.ToString();
        }
        else
        {
            //ItemController
            MysteryBoxController.CounterText[0].text = "0";

            //OpenWindowText
            WindowCountingText.text = "Left: 0";
            
            //GameMenuText
            MenuCountingText.transform.parent.gameObject.SetActive(false);
            MenuCountingText.text = "" + UserData.MysteryBoxes.ToString();
        }
    }

    void Update()
    {
        // Inspector toggle: adds one box on the frame it is set, then clears itself.
        if (Debug_AddBox)
        {
            AddMysteryBox();
            Debug_AddBox = false;
        }
    }

    //Dezaktywuje jeden z bonusow i aktywuje "box"
    public void ResetAnimation()
    {
        CancelInvoke("ResetAnimation");
        BoxAnimation.gameObject.SetActive(true);
        if (CurrentObject != null)
        {
            CurrentObject.SetActive(false);
        }
        BoxAnimation.Play("idle");
    }

    public void PlayMysteryScene()
    {
        AddMysteryBox();
    }

    public void AddMysteryBox()
    {
        UserData.MysteryBoxes++;
        UserData.Save();
        SetHudInfo();
    }

    public void GetPrize()
    {
        // Three roughly equal bands of a value in [0,1): e.g. 0.2 gives 500 coins, 0.5 an immortal
        // item and 0.8 a revive.
        double value = WorldManager.Random.NextDouble();
        _animationTimer = animationTime;

        if (value < 0.333)
        {
            CurrentObject = CoinPrize;
            UserData.coins += 500;
            UserData.Save();
        }
        else if (value < 0.666)
        {
            CurrentObject = ImmortalPrize;
            ImmortalController.AddItem();
        }
        else
        {
            CurrentObject = RevivePrize;
            ReviveController.AddItem();
        }
        animate = true;
    }

    public void StartLottery()
    {
        if (UserData.MysteryBoxes > 0)
        {
            //Anuluje wyswietlenie "prize" gdy przywrocony zostanie box
            CancelInvoke("ShowPrize");

            // Must run before GetPrize, because it hides the previous prize held in CurrentObject
            // before that field is replaced.
            ResetAnimation();
            
            GetPrize();
            BoxAnimation.Play("MysteryBox_open");

            //Aktualizacja licznika
            UserData.MysteryBoxes--;
            UserData.Save();

            SetHudInfo();

            //Efekt "wysuwania" boxa 
            BoxEffect.Stop();
            BoxEffect.Play();

            //Wyswietlenie bonusu
            Invoke("ShowPrize", 0.35f); 
        }
        else
        {
            // With no boxes left only a message is shown; the count and the animation stay as they
            // are.
            MenuManager.SetText("0 Mystery Spheres");
            BoxEffect.Stop();
        }
    }

    private void ShowPrize()
    {
        BoxAnimation.gameObject.SetActive(false);
        // CurrentObject was set by GetPrize in the same StartLottery call.
        CurrentObject.SetActive(true);
        Invoke("ResetAnimation", 3);
    }

}
