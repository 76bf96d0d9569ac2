/*
 * Opens a tavern scene on top of the menu once the diamond upgrade level reaches 10. The screen
 * fades to black, the scene is loaded additively once, and OnSceneLoaded stores its root and hooks
 * its exit event. DisplayTavern then turns off both cameras, shows the tavern root, applies tavern
 * fog and lighting, and fades back. Closing fades out, hides the tavern and restores the fog saved
 * in Awake. The loader, flag and root are static, so a later menu instance reuses the loaded
 * tavern.
 */
using UnityEngine;

public class TavernMenu : MonoBehaviour
{
    public static LevelLoader _tavernLoader;
    public static bool IsTavernLoaded = false;

    private static DynamicSceneController _tavernController;
    public static GameObject _tavernRoot;

    private Camera _menuCamera;
    private Camera _mainCamera;

    private Color _mainFogColor;
    private float _mainFogStart;
    private float _mainFogEnd;
    private Color _mainFogLightColor;

    void Awake()
    {
        // The first instance finds the loader; a later instance rebinds the exit event of an
        // already loaded tavern to its own OnTavernClose.
        if(_tavernLoader == null)
        {
            _tavernLoader = GameObject.Find("TavernLoader").GetComponent<LevelLoader>();
        }
        else if(_tavernLoader.IsLevelLoaded)
        {
            _tavernController.SceneExitEvent = OnTavernClose;
        }

        // Each instance reassigns the load callback to itself.
        _tavernLoader.SceneLoadedEvent = OnSceneLoaded;

        _menuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
        _mainCamera = Camera.main;

        // The menu's fog and ambient settings are saved so SetTavernFog(false) can put them back.
        _mainFogColor = RenderSettings.fogColor;
        _mainFogStart = RenderSettings.fogStartDistance;
        _mainFogEnd = RenderSettings.fogEndDistance;
        _mainFogLightColor = RenderSettings.ambientLight;
    }

	// Update is called once per frame
	void Update () {
	
	}

    void SetTavernFog(bool enabled)
    {
        if (enabled)
        {
            RenderSettings.fogColor = new Color(41F / 255F, 48F / 255F, 64F / 255F, 1F);
            RenderSettings.fogStartDistance = 2.5F;
            RenderSettings.fogEndDistance = 7.5F;
            RenderSettings.ambientLight = new Color(20F / 255F, 28F / 255F, 53F / 255F, 1F);
        }
        else
        {
            RenderSettings.fogColor = _mainFogColor;
            RenderSettings.fogStartDistance = _mainFogStart;
            RenderSettings.fogEndDistance = _mainFogEnd;
            RenderSettings.ambientLight = _mainFogLightColor;
        }
    }

    void DisplayTavern(bool display)
    {
        // Both cameras are switched off while the tavern shows and back on when it hides.
        _mainCamera.gameObject.SetActive(!display);
        _menuCamera.gameObject.SetActive(!display);

        _tavernRoot.gameObject.SetActive(display);
        SetTavernFog(display);
        CameraFade.StartAlphaFade(Color.black, true, 1.0F, 0.1F, RemoveFadeSystem);
    }

    void RemoveFadeSystem()
    {
        CameraFade.Die();
    }

    void LoadTavern()
    {
        // The flag is set as soon as loading starts, so later opens only redisplay; the first
        // display happens in OnSceneLoaded.
        if (!IsTavernLoaded)
        {
            _tavernLoader.LoadAdditive();
            IsTavernLoaded = true;
        }
        else
        {
            DisplayTavern(true);
        }
    }

    void UnloadTavern()
    {
        DisplayTavern(false);
    }

    public void OnTavernOpen()
    {
        if(UserData.upgradeLevel_diamonds >= 10)
        {
            // LoadTavern is given to the fade as its callback.
            CameraFade.StartAlphaFade(Color.black, false, 1.0F, 0.1F, LoadTavern);
            Audio.Instance.EnableTavernMusic(true);
        }
        else
        {
            MenuManager.SetText("You need at least 10# to join\n\"In Between Game\"");
        }
    }

    public void OnSceneLoaded()
    {
        _tavernRoot = _tavernLoader.LoadedLevelRoot;
        _tavernController = _tavernRoot.GetComponentInChildren<DynamicSceneController>();
        _tavernController.SceneExitEvent = OnTavernClose;
        DisplayTavern(true);
    }

    public void OnTavernClose()
    {
        CameraFade.StartAlphaFade(Color.black, false, 1.0F, 0.1F, UnloadTavern);
        Audio.Instance.EnableTavernMusic(false);
    }
}
