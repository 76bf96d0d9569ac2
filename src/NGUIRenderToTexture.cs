/*
 * Renders the Camera found by GetComponentInChildren into a RenderTexture and copies a centred
 * rectangle of BannerRect's size, converted from UIRoot units to pixels, into a Texture2D that
 * TakeSnapShot puts on _target and GetTexture returns. The banners are the children of
 * BannerParent gathered by ReadBanners; BannerId shows one of them, and Color1 and Color2 tint the
 * UISprites under its "Color 1" and "Color 2" children. Awake must have set _camera and rt before
 * GetTexture is called.
 */
using UnityEngine;

public class NGUIRenderToTexture : SingletonBehaviour<NGUIRenderToTexture>
{
    #region Private
    private Camera _camera;
    private UIRoot _root;
    public UITexture _target;
    public bool Antialiasing;
    public int AntialisaingLevel;
    public UITexture MainTexture;
    public UITexture SecondTexture;
    public UITexture BannerRect;
    public UILabel Label;
    private Vector2 cameraPixelSize;
    private Vector2 screenSize;
    private Vector2 nguiSize;
    private RenderTexture rt;
    #endregion

    #region Banners
    [SerializeField]
    private GameObject[] Banners;
    public GameObject BannerParent;
    #endregion

    private Texture2D screenTex;
    private int _bannerId;

    /// <summary>
    /// Value must be a valid index into Banners, or the setter throws after the old banner is
    /// already hidden.
    /// </summary>
    public int BannerId {
        set
        {
            Banners[_bannerId].SetActive(false);
            _bannerId = value;
            Banners[_bannerId].SetActive(true);
        }
    }

    /// <summary>
    /// The active banner needs a direct child named "Color 1", or FindChild returns null and the
    /// loop throws.
    /// </summary>
    public Color Color1 {
        set {
            Transform color = Banners[_bannerId].transform.FindChild("Color 1");
            foreach (var sprite in color.GetComponentsInChildren<UISprite>()) {
                sprite.color = value;
            }
        }
    }

    public Color Color2 {
        set {
            Transform color = Banners[_bannerId].transform.FindChild("Color 2");
            foreach (var sprite in color.GetComponentsInChildren<UISprite>()) {
                sprite.color = value;
            }
        }
    }

    private void Awake()
    {
        
        _root = GetComponent<UIRoot>();
        _camera = GetComponentInChildren<Camera>();
        // Sized to the camera's current pixel size with a 32-bit depth buffer.
        rt = new RenderTexture(_camera.pixelWidth, _camera.pixelHeight, 32);


    }

    /// <summary>
    /// _bannerId must already be below the new child count, because that banner is shown again
    /// after all are hidden.
    /// </summary>
    [ContextMenu("Load")]
    public void 	ReadBanners()
    {
        Banners = new GameObject[BannerParent.transform.childCount];
        for (int i = 0; i < Banners.Length; i++) {
            Banners[i] = BannerParent.transform.GetChild(i).gameObject;
            Banners[i].SetActive(false);
        }
        Banners[_bannerId].SetActive(true);
    }

    private void Update()
    {
        cameraPixelSize = new Vector2(_camera.pixelWidth, _camera.pixelHeight);
        // A 16:9 screen with activeHeight 720 gives nguiSize 1280 by 720.
        nguiSize = new Vector2((float)Screen.width / (float)Screen.height * GetComponent<UIRoot>().activeHeight, (float)GetComponent<UIRoot>().activeHeight);
        screenSize = cameraPixelSize;
    }

    [ContextMenu("TakeScreen")]
    public void TakeSnapShot()
    {
        _root = GetComponent<UIRoot>();
        _camera = GetComponentInChildren<Camera>();
        // Replacing rt picks up the camera's current size and lets anti-aliasing be set on a
        // texture not yet created.
        Destroy(rt);
        rt = new RenderTexture(_camera.pixelWidth, _camera.pixelHeight, 32);

        
        
        _target.mainTexture = CreateScreenshot(new Vector2(BannerRect.width, BannerRect.height), _camera);
    }

    public Texture2D GetTexture()
    {
        return CreateScreenshot(new Vector2(BannerRect.width, BannerRect.height), _camera);
    }
    
    private Texture2D CreateScreenshot(Vector2 resolution, Camera mycamera)
    {
        UIRoot root = GetComponent<UIRoot>();
        float ratio = (float)Screen.width / (float)Screen.height;
        

        // Anti-aliasing can be set only before the render texture is created, so a texture that
        // already has it is left as it is.
        if (Antialiasing && rt.antiAliasing != AntialisaingLevel)
            rt.antiAliasing = AntialisaingLevel;
        RenderTexture.active = rt;
        mycamera.targetTexture = rt;
        mycamera.Render();
        // Clearing the target lets the camera draw to the screen again; rt stays active for
        // ReadPixels below.
        mycamera.targetTexture = null;

        // A 1440-pixel camera over activeHeight 720 gives 2, and 1080 over 720 gives 1.5.
        float ratioPixelPerPoint = (float)mycamera.pixelHeight / _root.activeHeight;




        // Created once and reused, so every later call overwrites and returns this same texture at
        // the size fixed on its first use.
        screenTex = screenTex ?? CreateTexture(new Vector2(BannerRect.width, BannerRect.height), _camera);


        // Camera 1920 by 1080, activeHeight 720 and BannerRect 400 by 200 give a 600 by 300 read
        // starting at (660, 390), centred in rt.
        screenTex.ReadPixels(
            new Rect(mycamera.pixelWidth / 2 - BannerRect.width * ratioPixelPerPoint / 2, 
                     mycamera.pixelHeight / 2 - BannerRect.height * ratioPixelPerPoint / 2, 
                     (int)(resolution.x * ratioPixelPerPoint), 
                     (int)(resolution.y * ratioPixelPerPoint)), 
                     0, 0);

        screenTex.Apply();
        RenderTexture.active = null;

        return screenTex;
    }

    private Texture2D CreateTexture(Vector2 resolution, Camera mycamera)
    {
        float ratioPixelPerPoint = (float)mycamera.pixelHeight / _root.activeHeight;
        Texture2D newTexture = new Texture2D((int)(resolution.x * ratioPixelPerPoint), (int)(resolution.y * ratioPixelPerPoint), TextureFormat.RGB24, false);
        return newTexture;
    }
}
