// scene_01's settings, records, Facebook, shares, Google Play and summary contents, and the remote
// settings address.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>Where ResourcesManager asks for the remote settings: a server on this machine.</summary>
        public static string RemoteSettingsUrl = Environment.GetEnvironmentVariable("REMOTE_SETTINGS_URL") ?? "http://localhost:8080/getdataviking";

        /// <summary>
        /// Takes each manager through Manager&lt;T&gt;() and fills its inspector fields with labels
        /// and buttons made under the MenuManager's panels. This means MenuManager must be fetched
        /// before any of its panel properties are read.
        /// </summary>
        static void BuildServices(GameObject uiRoot, GameObject menuCamera)
        {
            // A root object: it keeps itself (DontDestroyOnLoad) across the loads of this scene.
            ResourcesManager remote = Manager<ResourcesManager>();
            // Unity keeps only root objects with DontDestroyOnLoad, so the manager is lifted out
            // of its parent before anything else is set on it.
            remote.transform.parent = null;
            // The REMOTE_SETTINGS_URL environment variable, when set, replaces the local address
            // here.
            remote.url = RemoteSettingsUrl;
            MenuManager menu = Manager<MenuManager>();

            GameObject settings = menu.SettingsPanel;
            // MuteSound is handed the objects of its two state labels, and the Mute button calls
            // its "Mute" method.
            MuteSound mute = Kit.Child<MuteSound>("MuteSound", settings);
            mute.SoundOnInfo = Kit.Label("SoundOn", settings, "Sound On").gameObject;
            mute.SoundOffInfo = Kit.Label("SoundOff", settings, "Sound Off").gameObject;
            Kit.Button("Mute", settings, mute, "Mute");
            // DifficultySwitch is set up the same way, with a Hard and an Easy label and a button
            // that calls "Swap".
            DifficultySwitch difficulty = Kit.Child<DifficultySwitch>("DifficultySwitch", settings);
            difficulty.HardInfoObject = Kit.Label("Hard", settings, "Hard").gameObject;
            difficulty.EasyInfoObject = Kit.Label("Easy", settings, "Easy").gameObject;
            Kit.Button("Difficulty", settings, difficulty, "Swap");

            // The settings' legacy 3D buttons, reached by TalvemexInputManager's raycast.
            GameObject legacy = Kit.Go("SettingsButtons3D", settings);
            legacy.AddComponent<Kit.FrontOfCamera>();
            // Legacy returns a plain Component, so the cast is needed to reach deviceSelector's
            // fields. It sits at local (-0.5, 0.8) on the board.
            deviceSelector device = (deviceSelector)Legacy("DeviceHud", legacy, typeof(deviceSelector), -0.5f, 0.8f);
            device.marker = Kit.Go("DeviceMarker", legacy);
            device.deviceType = EDeviceMode.EDM_HUD;
            Legacy("SaveNewPlayer", legacy, typeof(SaveNewPlayer), 0.5f, 0.4f);
            Legacy("ResetProfile", legacy, typeof(reset), 0.5f, -0.8f);
            GameObject field = Kit.Go("NewPlayerName", legacy);
            field.transform.localPosition = new Vector3(-0.3f, 0.4f, 0f);
            // The camera exists only to carry playMenuTextInput. It is disabled so it renders
            // nothing.
            Camera fieldCamera = Kit.Child<Camera>("NameInputCamera", legacy);
            fieldCamera.enabled = false;
            playMenuTextInput input = fieldCamera.gameObject.AddComponent<playMenuTextInput>();
            input.newGameTextField = field;
            // The input style gets a Font carrying its own new Material rather than being left
            // without a font.
            input.inputStyle.font = new Font { material = new Material() };
            // The typed name is shown through a TextMesh that is a child of the NewPlayerName
            // field object.
            input.PlayerNameLabel = Kit.Child<TextMesh>("PlayerName", field);

            InfoBoard board = Manager<InfoBoard>();
            GameObject bar = Kit.Go("InfoBar", menuCamera);
            // Coins and diamonds go through Counter, which adds extra components to the label.
            // Points, rockets and level are plain labels.
            board.CoinsText = Counter("Coins", bar);
            board.DiamondsText = Counter("Diamonds", bar);
            // PoinstText is the InfoBoard field's own spelling.
            board.PoinstText = Kit.Label("Points", bar);
            board.RocketsText = Kit.Label("Rockets", bar);
            board.LevelLabel = Kit.Label("Level", bar);
            GameObject records = menu.RecordsPanel;
            // One label on the records panel for each record InfoBoard writes.
            board.RecBestScore = Kit.Label("BestScore", records);
            board.RecTotalDistance = Kit.Label("TotalDistance", records);
            board.RecLongestDistance = Kit.Label("LongestDistance", records);
            board.RecCollectedCoins = Kit.Label("CollectedCoins", records);
            board.RecTotalKills = Kit.Label("TotalKills", records);
            board.RecTotalTime = Kit.Label("TotalTime", records);
            board.RecBestKillRate = Kit.Label("BestKillRate", records);
            board.RecBannerCollectedParts = Kit.Label("BannerParts", records);
            board.RecMaleSkinCollectedParts = Kit.Label("MaleSkinParts", records);
            board.RecFemaleSkinCollectedParts = Kit.Label("FemaleSkinParts", records);
            board.RecWeaponCollectedParts = Kit.Label("WeaponParts", records);

            FacebookController fb = Manager<FacebookController>();
            GameObject boards = menu.LeaderBoardsPanel;
            fb.InfoTexts = Kit.Label("FacebookInfo", boards);
            fb.FBLogText = Kit.Label("FacebookLog", boards);
            // Connect calls the MenuManager's OnFacebookConnect, not the FacebookController, while
            // Share goes straight to the controller.
            Kit.Button("FacebookConnect", boards, menu, "OnFacebookConnect");
            Kit.Button("FacebookShare", boards, fb, "Share");
            GameObject table = Kit.Go("FacebookTable", boards);
            table.AddComponent<UITable>();
            // Five rows, named FacebookRow1 to FacebookRow5. Only the row objects are stored;
            // their FBName, FBScore and FBPhoto children are found under them.
            fb.ListEntries = new GameObject[5];
            for (int i = 0; i < fb.ListEntries.Length; i++)
            {
                GameObject row = fb.ListEntries[i] = Kit.Go("FacebookRow" + (i + 1), table);
                Kit.Label("FBName", row);
                Kit.Label("FBScore", row);
                Kit.Child<UITexture>("FBPhoto", row);
            }
            // PlayerMark is made after the loop, so it follows the five rows under the table.
            fb.PlayerMark = Kit.Go("PlayerMark", table);
            GameObject debug = menu.FBDebugPanel;
            fb.InitInfo = Kit.Label("InitInfo", debug);
            fb.LoginInfo = Kit.Label("LoginInfo", debug);
            fb.ScoreInfo = Kit.Label("ScoreInfo", debug);
            fb.FriendsInfo = Kit.Label("FriendsInfo", debug);
            fb.PictureInfo = Kit.Label("PictureInfo", debug);
            fb.ErrorInfo = Kit.Label("ErrorInfo", debug);
            fb.ProfilePicture = Kit.Child<UITexture>("ProfilePicture", debug);

            GooglePlayServicesController gpg = Manager<GooglePlayServicesController>();
            Kit.Button("GooglePlaySignIn", boards, gpg, "Authenticate");
            Kit.Button("GooglePlayLeaderboards", boards, gpg, "ShowLeaderboards");
            // The achievements entry gets no click delegate. It is its own OpenAchievements object
            // with a BoxCollider added.
            Kit.Child<OpenAchievements>("GooglePlayAchievements", boards).gameObject.AddComponent<BoxCollider>();

            // Three legacy share buttons in a row at y -0.4, at x -0.5, 0 and 0.5.
            GameObject shares = Kit.Go("ShareButtons3D", menu.MorePanel);
            shares.AddComponent<Kit.FrontOfCamera>();
            Legacy("FacebookShareWeb", shares, typeof(fbShare), -0.5f, -0.4f);
            Legacy("TwitterShare", shares, typeof(twitterShare), 0f, -0.4f);
            // TweeterShare is looked up by name in the assembly that holds GameManager, not named
            // as a type here.
            Legacy("TweeterShare", shares, typeof(GameManager).Assembly.GetType("TweeterShare"), 0.5f, -0.4f);

            SummaryScreenMgr summary = Manager<SummaryScreenMgr>();
            GameObject panel = menu.SummaryPanel;
            summary.PointsLabel = Kit.Label("PointsLabel", panel);
            summary.CoinsLabel = Kit.Label("CoinsLabel", panel);
            summary.DistanceLabel = Kit.Label("DistanceLabel", panel);
            summary.TimeLabel = Kit.Label("TimeLabel", panel);
            summary.KillsLabel = Kit.Label("KillsLabel", panel);
            summary.PassedLabel = Kit.Label("PassedLabel", panel);
            summary.ExpLabel = Kit.Label("ExpLabel", panel);
            summary.LevelLabel = Kit.Label("LevelLabel", panel);
            summary.ExpProgressForeground = Kit.Child<UISprite>("ExpProgressForeground", panel);
            summary.ExpProgressBackgorund = Kit.Child<UISprite>("ExpProgressBackground", panel);
            SummaryAds ads = Kit.Child<SummaryAds>("SummaryAds", panel);
            // The earn button is made with no target and no method. Its three reward labels are
            // its children.
            ads.earnBtn = Kit.Button("SummaryEarn", panel, null, null);
            ads.coins = Kit.Label("DoubleCoins", ads.earnBtn, "x2 Coins").gameObject;
            ads.freeCoins = Kit.Label("FreeCoins", ads.earnBtn, "+50 Coins").gameObject;
            ads.gem = Kit.Label("Gem", ads.earnBtn, "+1 Diamond").gameObject;
            // Play again calls the menu's StartRun, and back calls OnClosePanel.
            ads.playAgainBtn = Kit.Button("SummaryPlayAgain", panel, menu, "StartRun");
            ads.backBtn = Kit.Button("SummaryBack", panel, menu, "OnClosePanel");
        }

        /// <summary>
        /// A counter label carries a LabelPositionKeeper and a UIPlayTween on its own object.
        /// </summary>
        static UILabel Counter(string name, GameObject parent)
        {
            UILabel label = Kit.Label(name, parent);
            label.gameObject.AddComponent<LabelPositionKeeper>();
            label.gameObject.AddComponent<UIPlayTween>();
            return label;
        }

        /// <summary>A legacy 3D button: a Touchable with its collider, at (x, y) on its board.</summary>
        static Component Legacy(string name, GameObject board, Type type, float x, float y)
        {
            GameObject go = Kit.Go(name, board);
            go.transform.localPosition = new Vector3(x, y, 0f);
            // Every legacy button gets the same 0.3 × 0.3 × 0.05 collider. The component of the
            // given type is added last and returned.
            go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.05f);
            return go.AddComponent(type);
        }
    }
}
