/*
 * Plays a chain of intro parts while loading "scene_01" in the background with activation held
 * back. Each step schedules the next with Invoke: Init, then SetFog(false), then PlayPartAnimation
 * halfway through the fog tween, then OnNextPart after the clip's length. SetFog(true) follows,
 * then NextPart after the full fog tween, which moves to the next part. After the last part, or on
 * skip, OnSkipIntro cancels the pending steps, hides the intro, plays the loading tween and lets
 * the loaded scene activate.
 */
using System.Collections;
using UnityEngine;

public class IntroManager : MonoBehaviour {
    public UITweener FogTween;
    public GameObject[] IntroParts;

    private int _partIndex;
    private GameObject _playingPart;

    public UITweener LoadingTween;
    AsyncOperation asyncMenu;
    AsyncOperation asyncLevel;

    public GameObject menuRoot;
    public GameObject levelRoot;

    public UILabel percentage;

    private bool isNight;
    public bool isDebugNight;
    public int _hour;
    
    void Start()
    {
        Load();

        // Init waits half a second after the load starts; it does not activate part 0 itself, it
        // only starts the fog and animation chain on it.
        Invoke("Init", 0.5f);
    }

    void Init()
    {
        _playingPart = IntroParts[_partIndex];

        SetFog(false);
    }

    void NextPart()
    {
        if (_playingPart != null)
            _playingPart.SetActive(false);

        _partIndex++;
        // Running past the last part ends the intro the same way a skip does.
        if (_partIndex < IntroParts.Length)
        {
            _playingPart = IntroParts[_partIndex];
            _playingPart.SetActive(true);
            SetFog(false);
        }
        else
        {
            OnSkipIntro();
        }
    }

    void SetFog(bool enable)
    {
        if(enable)
        {
            // The true branch plays the tween backwards, then moves to the next part once the
            // whole tween has run.
            FogTween.PlayReverse();
            Invoke("NextPart", FogTween.duration);
        }
        else
        {
            FogTween.PlayForward();
            Invoke("PlayPartAnimation", FogTween.duration * 0.5f);
        }
    }

    private void PlayPartAnimation()
    {
        _playingPart.animation.Play();
        // The wait uses the length of the part's default clip.
        Invoke("OnNextPart", _playingPart.animation.clip.length);
    }
    
    public void OnNextPart()
    {
        SetFog(true);
    }
    public void OnSkipIntro()
    {
        // The parts' pending steps are dropped, so the hidden intro does not go on or end twice.
        CancelInvoke("Init");
        CancelInvoke("PlayPartAnimation");
        CancelInvoke("OnNextPart");
        CancelInvoke("NextPart");
        // Deactivating the first part's parent hides every part that shares that parent.
        IntroParts[0].transform.parent.gameObject.SetActive(false);
        LoadingTween.PlayForward();
        Invoke("SwitchScene", 0.1f);
    }

    void SwitchScene()
    {
        // Once activation is allowed, the load started in Start finishes switching scenes.
        asyncLevel.allowSceneActivation = true;
    }

    void Load()
    {
        StartCoroutine("LoadLevel");
    }

    void Update()
    {
        // Z and X swap between the level root and the menu root.
        if(Input.GetKeyDown(KeyCode.Z))
        {
            Debug.Log("Level is " + (levelRoot == null ? "null" : "not null"));
            Debug.Log("Menu is " + (menuRoot == null ? "null" : "not null"));

            levelRoot.SetActive(false);
            menuRoot.SetActive(true);
        }
        else if (Input.GetKeyDown(KeyCode.X))
        {


            Debug.Log("Level is " + (levelRoot == null ? "null" : "not null"));
            Debug.Log("Menu is " + (menuRoot == null ? "null" : "not null"));
            levelRoot.SetActive(true);
            menuRoot.SetActive(false);

           
        }

        // An async load with activation disallowed stops at 0.9 progress, so 0.9 means the scene
        // is ready.
        if (asyncLevel != null && percentage != null )
        {
            // Update the percentage
            percentage.text = asyncLevel.progress >= 0.9f ? "Tap to Continue" : "Loading.. ";
        }
        else if(percentage != null)
        {
            percentage.text = "Loading.. ";
        }
    }
    
    IEnumerator LoadLevel()
    {
        Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
        
        asyncLevel  = Application.LoadLevelAsync("scene_01");
        // Activation stays blocked until SwitchScene allows it.
        asyncLevel.allowSceneActivation = false;

        yield return asyncLevel;
    }

    IEnumerator LoadMenu()
    {
        // Waiting one frame lets the additively loaded objects exist before Find looks for Menu
        // Root.
        Application.LoadLevelAdditive("GameMenu");
        yield return 0;

        menuRoot = GameObject.Find("Menu Root");
        menuRoot.SetActive(false);
        
    }
}
