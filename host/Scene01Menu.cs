// scene_01's menu: MenuManager with its panels and buttons, the coin shop and the store, the
// characters, skins, weapons and banners, and the legacy 3D menu buttons in front of the main camera.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>The characters' models (prefabs), in MenuCharacters' order; index 0 is the default.</summary>
        internal static GameObject[] CharacterPrefabs;

        /// <summary>
        /// WeaponCount sizes both the weapon list of MenuCharacters and the Weapon1 to WeaponN
        /// renderers under each hand of every character model, so the two stay in step. SkinCount
        /// sizes both skin texture arrays and both skin item lists. The weaponCoins table holds
        /// exactly 12 prices, so a WeaponCount above 12 makes the weapon price lookup throw
        /// IndexOutOfRangeException.
        /// </summary>
        const int WeaponCount = 12, SkinCount = 4;

        /// <summary>
        /// Creates the Menu object under uiRoot and creates every panel and popup under menuCamera.
        /// It then hands each object to MenuManager through its fields and wires the buttons.
        /// BuildShop and BuildCharacters must run last, because they read panels such as
        /// ShopUpgradesPanel, HeroPanel and CollectableSettingsPanel, and those fields are set only
        /// by the panel loop.
        /// </summary>
        static void BuildMenu(GameObject uiRoot, GameObject menuCamera)
        {
            GameObject menu = Kit.Go("Menu", uiRoot);
            MenuManager mm = menu.AddComponent<MenuManager>();
            // The audio prefab is set here first. BuildRun creates one only when this field is
            // still null, so building the menu first keeps a single prefab.
            mm.AudioPrefab = Kit.Prefab("Audio", go => go.AddComponent<Audio>());

            // Each name must be spelled exactly like a MenuManager field. SetField looks the field
            // up by that string, and a name with no matching field makes it throw.
            foreach (string name in new[]
            {
                "BackgroundPanel", "StaticMenuPanel", "ShopTabsPanel", "ShopCoinsPanel", "ShopDiamondsPanel", "ShopItemsPanel",
                "ShopUpgradesPanel", "DailyPanel", "HeroPanel", "HowToPlayPanel", "MissionsPanel", "CollectableSettingsPanel",
                "SettingsPanel", "SummaryPanel", "MysteryBoxPanel", "LeaderBoardsPanel", "MorePanel", "MapPanel",
                "FreeCoinsPanel", "RecordsPanel", "FBDebugPanel"
            })
            {
                // Only StaticMenuPanel is created with true as the third argument. Every other
                // panel in the list gets false.
                GameObject panel = Kit.Go(name, menuCamera, name == "StaticMenuPanel");
                SetField(mm, name, panel);
                // The static, background and shop-tab panels get no title and no navigation. Every
                // other panel gets a Title label that shows its own name, plus Back and Close
                // buttons that call OnPreviousPanel and OnClosePanel on the MenuManager.
                if (name.StartsWith("Static") || name.StartsWith("Background") || name.StartsWith("ShopTabs")) continue;
                Kit.Label("Title", panel, name);
                WireButtons(panel, mm, "Back:OnPreviousPanel", "Close:OnClosePanel");
            }
            // Each "Name:Method" entry creates a button called Name under the static panel that
            // calls the MenuManager method after the colon. For example, "Play:StartRun" gives a
            // Play button that calls StartRun.
            WireButtons(mm.StaticMenuPanel, mm, "ShopButton:OnShopCoinsPanel", "DailyButton:OnDailyPanel", "HeroButton:OnHeroPanel",
                "MissionsButton:OnMissionsPanel", "SettingsButton:OnSettingsPanel", "MysteryBoxButton:OnMysteryBoxPanel",
                "LeaderBoardsButton:OnLeaderBoardsPanel", "FBDebugButton:OnFBDebugPanel", "MapButton:OnMapPanel",
                "RecordsButton:OnRecordsPanel", "MoreButton:OnMorePanel", "FreeCoinsButton:OnFreeCoinsPanel",
                "HowToPlayButton:OnHowToPlayPanel", "BannerButton:OnCollectableSettings", "Play:StartRun");
            // Transform.Find looks these buttons up by the names created in the call above, so
            // this loop must come after it. A name missing there makes Find return null, and
            // reading gameObject from that null throws. Only eight of the fifteen wired buttons
            // are also stored in MenuManager fields.
            foreach (string field in new[] { "ShopButton", "DailyButton", "HeroButton", "MissionsButton", "SettingsButton", "MysteryBoxButton", "LeaderBoardsButton", "FBDebugButton" })
                SetField(mm, field, mm.StaticMenuPanel.transform.Find(field).gameObject);
            // The four tabs switch between the coins, diamonds, items and upgrades panels. The
            // coins tab calls the same method as ShopButton on the static panel.
            WireButtons(mm.ShopTabsPanel, mm, "CoinsTab:OnShopCoinsPanel", "DiamondsTab:OnShopDiamondsPanel", "ItemsTab:OnShopItemsPanel", "UpgradesTab:OnShopUpgradesPanel");

            mm.TextObject = Kit.Go("InfoText", menuCamera);
            mm.InfoLabel = Kit.Label("InfoLabel", mm.TextObject);
            mm.ChargeAmount = Kit.Label("ChargeAmount", mm.StaticMenuPanel);
            // Medal1 to Medal5 are created under CoinMedals, which sits inside the Medals root
            // that MenuManager keeps as MedalRoot.
            mm.MedalRoot = Kit.Go("Medals", mm.StaticMenuPanel).transform;
            GameObject medals = Kit.Go("CoinMedals", mm.MedalRoot.gameObject);
            for (int i = 1; i <= 5; i++) Kit.Go("Medal" + i, medals);
            // The popup background and both popups are created with false, like the panels other
            // than the static one. Each popup's close button calls the matching Hide method on the
            // MenuManager.
            mm.PopupBackground = Kit.Go("PopupBackground", menuCamera, false);
            mm.PopupMoreCoins = Kit.Go("PopupMoreCoins", menuCamera, false);
            mm.PopupMoreCoinsLabel = Kit.Label("MoreCoinsText", mm.PopupMoreCoins);
            WireButtons(mm.PopupMoreCoins, mm, "CloseCoinsPopup:HidePopupMoreCoins");
            mm.PopupMoreDiamonds = Kit.Go("PopupMoreDiamonds", menuCamera, false);
            mm.PopupMoreDiamondsLabel = Kit.Label("MoreDiamondsText", mm.PopupMoreDiamonds);
            WireButtons(mm.PopupMoreDiamonds, mm, "CloseDiamondsPopup:HidePopupMoreDiamonds");

            GameObject modal = Kit.Go("ModalYesNo", menuCamera, false);
            mm.ModalWindow = modal.AddComponent<ModalYesNo>();
            // _messageLabel is set through reflection because SetField also searches non-public
            // fields. The Yes and No buttons target the modal component itself, not the
            // MenuManager.
            SetField(mm.ModalWindow, "_messageLabel", Kit.Label("Message", modal));
            WireButtons(modal, mm.ModalWindow, "Yes:OnYes", "No:OnNo");

            BuildShop(mm);
            BuildCharacters(menu, mm);
        }

        /// <summary>Coin shop items (ItemController per EItemType, paid in coins or diamonds) and the store's products.</summary>
        static void BuildShop(MenuManager mm)
        {
            // The loop steps through the enum's integer values from EIT_ENERGY to EIT_IMMORTAL
            // inclusive, so every value in that span becomes an upgrade item. Upgrades cost 0
            // here. The rockets and grenades upgrades get 3 level markers and every other upgrade
            // gets 5.
            for (EItemType type = EItemType.EIT_ENERGY; type <= EItemType.EIT_IMMORTAL; type++)
                CoinShopItem(mm.ShopUpgradesPanel, type, 0, type == EItemType.EIT_ROCKETS_UPGRADE || type == EItemType.EIT_GRENADES_UPGRADE ? 3 : 5);
            int[] packCosts = { 10, 20, 50, 100, 150 };
            // EIT_COIN_PACK_1 + i covers five consecutive enum values priced 10, 20, 50, 100 and
            // 150. With levels 0, these items get no markers and an empty CounterText array.
            for (int i = 0; i < packCosts.Length; i++) CoinShopItem(mm.ShopCoinsPanel, EItemType.EIT_COIN_PACK_1 + i, packCosts[i], 0);
            // Mission skips, the mystery box, chests, the mystery card, grenade and rocket refills; then the level unlocks.
            int[] itemCosts = { 1000, 1000, 1000, 2000, 500, 1000, 2500, 5000, 10000, 1500, 500, 500 };
            // The twelve prices go to twelve consecutive enum values that start at
            // EIT_SKIPMISSION_1. For example, i = 3 gives EIT_SKIPMISSION_1 + 3 at a cost of 2000,
            // and i = 11 gives the last one at 500.
            for (int i = 0; i < itemCosts.Length; i++) CoinShopItem(mm.ShopItemsPanel, EItemType.EIT_SKIPMISSION_1 + i, itemCosts[i], 0);
            // The aqua gear and the jetpack sit outside that consecutive run, so they are added
            // one by one with their own prices.
            CoinShopItem(mm.ShopItemsPanel, EItemType.EIT_AQUAGEAR, 10000, 0);
            CoinShopItem(mm.ShopItemsPanel, EItemType.EIT_JETPACK, 20000, 0);
            // Every value of ShopProductsEnum gets its own ShopButton with a collider and a price
            // label on the diamonds panel. Enum.GetValues returns the values in the order of their
            // underlying numbers.
            foreach (ShopController.ShopProductsEnum product in Enum.GetValues(typeof(ShopController.ShopProductsEnum)))
            {
                // Only the first letter of the product's name is upper-cased and it is prefixed
                // with "Store". A product spelled abc would give StoreAbc, with labels named
                // StoreAbcPrice.
                string name = "Store" + char.ToUpper(product.ToString()[0]) + product.ToString().Substring(1);
                GameObject go = Kit.Go(name, mm.ShopDiamondsPanel);
                go.AddComponent<BoxCollider>();
                ShopButton button = go.AddComponent<ShopButton>();
                button.product = product;
                button.price_textMesh = Kit.Label(name + "Price", go);
            }
        }

        /// <summary>
        /// Builds one shop entry, an object holding an ItemController with its type, cost, price
        /// label, level markers, level label and bought-count label, plus a Buy button that calls
        /// OnBuy on that controller. The caller gets the controller back.
        /// </summary>
        static ItemController CoinShopItem(GameObject panel, EItemType type, int cost, int levels)
        {
            // The name drops the first four characters and splits the rest at each underscore.
            // Each word keeps its first character and has the rest lower-cased, then the words are
            // joined, and the Replace calls restore the inner capitals of a few joined words. For
            // example, EIT_SKIPMISSION_1 gives Skipmission1 and then SkipMission1, and
            // EIT_AQUAGEAR gives Aquagear and then AquaGear.
            string name = string.Concat(type.ToString().Substring(4).Split('_').Select(w => w[0] + w.Substring(1).ToLowerInvariant()))
                .Replace("mission", "Mission").Replace("box", "Box").Replace("level", "Level").Replace("gear", "Gear").Replace("pack", "Pack");
            GameObject go = Kit.Go(name, panel);
            ItemController ic = go.AddComponent<ItemController>();
            ic.itemType = type;
            ic.Cost = cost;
            ic.PriceText = Kit.Label(name + "Price", go);
            // Enumerable.Range(1, levels) yields nothing when levels is 0, so the coin packs and
            // items get an empty Markers array rather than null.
            ic.Markers = Enumerable.Range(1, levels).Select(i => Kit.Go("Marker" + i, go)).ToArray();
            ic.CounterText = levels > 0 ? new[] { Kit.Label(name + "Level", go) } : new UILabel[0];
            // Only chests show the "+1" of a purchase: the others' count label is not drawn.
            ic.BoughtItemCountLabel = Kit.Label(name + "Bought", go);
            // The label is enabled for every type whose name starts with EIT_CHEST and for
            // EIT_MYSTERY_CARD, and disabled for all other types.
            ic.BoughtItemCountLabel.enabled = type.ToString().StartsWith("EIT_CHEST") || type == EItemType.EIT_MYSTERY_CARD;
            Kit.Button("Buy" + name, go, ic, "OnBuy");
            return ic;
        }

        /// <summary>MenuCharacters with the character prefabs, skins, weapons, the hero and banner panels, and the banner.</summary>
        static void BuildCharacters(GameObject menu, MenuManager mm)
        {
            // The order of these three models fixes the index used by Characters, CharactersPrice
            // and CharacterNames. BuildPlayer takes index 0 as the run's model, so BuildCharacters
            // must have run before BuildRun.
            CharacterPrefabs = new[] { CharacterModel("Male"), CharacterModel("Female"), CharacterModel("Valkyrie") };

            // The legacy 3D buttons stay in front of the main camera, where its raycast finds them.
            GameObject legacy = Kit.Go("LegacyMenu", menu);
            // The legacy root carries the component that keeps it 10 units in front of the camera,
            // plus the input manager that its 3D buttons use.
            legacy.AddComponent<Kit.FrontOfCamera>().Distance = 10f;
            legacy.AddComponent<TalvemexInputManager>();
            GameObject mcGo = Kit.Go("MenuCharacters", legacy);
            MenuCharacters mc = mcGo.AddComponent<MenuCharacters>();
            mc.Characters = CharacterPrefabs;
            // The prices line up by index with CharacterPrefabs: Male costs 0, Female costs 5000
            // and Valkyrie is given -1.
            mc.CharactersPrice = new[] { 0, 5000, -1 };
            mc.CharacterNames = CharacterPrefabs.Select(p => p.name).ToArray();
            // Each skin texture is a 1×1 Texture2D that carries only a name, MaleSkin1 to
            // MaleSkin4 here and FemaleSkin1 to FemaleSkin4 below.
            mc.MaleSkins = Enumerable.Range(1, SkinCount).Select(i => (Texture)new Texture2D(1, 1) { name = "MaleSkin" + i }).ToArray();
            mc.FemaleSkins = Enumerable.Range(1, SkinCount).Select(i => (Texture)new Texture2D(1, 1) { name = "FemaleSkin" + i }).ToArray();
            // For a skin index i: i = 0 is free and paid in Coins, i = 1 costs 2500 Coins, and any
            // higher i costs 32 with part MaleSkin1 + i. For example, i = 3 gives a price of 32
            // and the part MaleSkin1 + 3.
            mc.MaleSkin = CharacterItems("Skin", SkinCount, i => i == 0 ? 0 : i == 1 ? 2500 : 32, i => i < 2 ? UserData.EPartsType.Coins : UserData.EPartsType.MaleSkin1 + i);
            mc.FemaleSkin = CharacterItems("Skin", SkinCount, i => i == 0 ? 0 : i == 1 ? 2500 : 32, i => i < 2 ? UserData.EPartsType.Coins : UserData.EPartsType.FemaleSkin1 + i);
            int[] weaponCoins = { 0, 0, 1500, 0, 3000, 0, 6000, 0, 10000, 15000, 25000, 40000 };
            // A weapon takes its price from weaponCoins when that entry is positive or when the
            // index is 0, and 32 otherwise. Odd indices below 8 map to Weapon1 + i / 2, and every
            // other index is paid in Coins. For example, index 1 gives 32 with Weapon1, index 7
            // gives 32 with Weapon4, index 2 gives 1500 Coins and index 9 gives 15000 Coins.
            mc.Weapon = CharacterItems("Weapon", WeaponCount, i => weaponCoins[i] > 0 || i == 0 ? weaponCoins[i] : 32,
                i => i % 2 == 1 && i < 8 ? UserData.EPartsType.Weapon1 + i / 2 : UserData.EPartsType.Coins);

            GameObject hero = mm.HeroPanel;
            // The hero and banner buttons call methods on MenuCharacters, not on the MenuManager,
            // although they sit on MenuManager's panels.
            WireButtons(hero, mc, "NextCharacter:Next", "PrevCharacter:Previous", "BuyCharacter:Buy", "NextSkin:OnNextSkin", "PrevSkin:OnPrevSkin",
                "BuySkin:OnBuySkin", "NextWeapon:OnNextWeapon", "PrevWeapon:OnPrevWeapon", "BuyWeapon:OnBuyWeapon");
            mc.RoboNameText = Kit.Label("CharacterName", hero);
            mc.SkinNameLabel = Kit.Label("SkinName", hero);
            mc.SkinLockLabel = Kit.Label("SkinPrice", hero);
            mc.WeaponNameLabel = Kit.Label("WeaponName", hero);
            mc.WeaponLockLabel = Kit.Label("WeaponPrice", hero);
            mc.CharacterGrid = Kit.Child<UIGrid>("MaleSkins", hero);
            mc.CharacterGridFemale = Kit.Child<UIGrid>("FemaleSkins", hero);
            // Both skin item templates are created with false under the hero panel.
            mc.ItemSkin = SkinItem("ItemSkin", hero);
            mc.ItemSkinFemale = SkinItem("ItemSkinFemale", hero);

            GameObject banners = mm.CollectableSettingsPanel;
            WireButtons(banners, mc, "NextBanner:OnNextBanner", "PrevBanner:OnPrevBanner", "BuyBanner:OnBuyBanner");
            mc.BannerIdLabel = Kit.Label("BannerId", banners);
            mc.BannerPriceLabel = Kit.Label("BannerPrice", banners);
            mc.BannerLockLabel = Kit.Label("BannerLock", banners);
            mc.BannerIcon = Kit.Go("BannerIcon", banners);
            // Each container gets five clickable colour picks (see ColorPicks).
            mc.MainColorPickContainer = ColorPicks("MainColors", banners);
            mc.SecondaryColorPickContainer = ColorPicks("SecondaryColors", banners);

            // The banner's label is drawn by its own UI root and camera into a texture.
            GameObject render = Kit.Go("BannerRenderer", menu);
            render.AddComponent<UIRoot>();
            // The banner camera is orthographic and belongs to the renderer's own UIRoot, not to
            // the menu camera.
            Kit.Child<Camera>("BannerCamera", render).orthographic = true;
            NGUIRenderToTexture rtt = render.AddComponent<NGUIRenderToTexture>();
            rtt.Label = Kit.Label("BannerLabel", render);
            rtt.BannerRect = Kit.Child<UITexture>("BannerRect", render);
            rtt.BannerRect.SetDimensions(256, 128);
            rtt.BannerParent = Kit.Go("Banners", render);
            // Banners is filled through reflection, so it may be non-public. Sixteen banners,
            // Banner1 to Banner16, are created with false. Each holds a Color 1 and a Color 2
            // child with a UISprite, and their number matches the sixteen BannerTransformSettings
            // below.
            SetField(rtt, "Banners", Enumerable.Range(1, 16).Select(i =>
            {
                GameObject b = Kit.Go("Banner" + i, rtt.BannerParent, false);
                Kit.Child<UISprite>("Sprite", Kit.Go("Color 1", b));
                Kit.Child<UISprite>("Sprite", Kit.Go("Color 2", b));
                return b;
            }).ToArray());
            GameObject flag = Kit.Go("Banner", menu);
            flag.AddComponent<MeshFilter>();
            // The flag mesh gets two materials, two named textures and two meshes. BannerShort is
            // one unit tall and BannerLong is two, each a three-vertex triangle.
            flag.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
            BanerMesh banner = flag.AddComponent<BanerMesh>();
            banner.textures = new Texture[] { new Texture2D(1, 1) { name = "Banners1" }, new Texture2D(1, 1) { name = "Banners2" } };
            banner.meshes = new[] { new Mesh { name = "BannerShort", vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } }, new Mesh { name = "BannerLong", vertices = new[] { Vector3.zero, Vector3.up * 2, Vector3.right } } };
            // Settings 0 to 7 use a vertical position of 10 with a size of 200×60, and settings 8
            // to 15 use -10 with a size of 160×100. For example, index 7 gives 10 and 200×60,
            // while index 8 gives -10 and 160×100.
            banner.Settings = Enumerable.Range(0, 16).Select(i => new BannerTransformSettings { VerticalPosition = i < 8 ? 10 : -10, Dimensions = i < 8 ? new Vector2(200, 60) : new Vector2(160, 100) }).ToArray();

            // Legacy 3D buttons, kept off the screen's centre where swipes begin.
            Vector3 Slot(int i) { return new Vector3(i % 2 == 0 ? -1.2f : 1.2f, new[] { 5f, 3.75f, 2.5f, 1.25f, -1.25f, -2.5f, -3.75f, -5f }[i / 2], 0); }
            // The slot counter is shared by Legacy and the swipe content, so each button's
            // position depends on the order of the calls below.
            int slot = 0;
            // Creates a legacy button under the given parent, or under the legacy root when none
            // is given, at the next slot. The button gets a BoxCollider, a MeshRenderer and the
            // button component T. Its slot is a local position, so it is relative to that parent.
            T Legacy<T>(string name, GameObject parent = null) where T : MenuButton
            {
                GameObject go = Kit.Go(name, parent ?? legacy);
                go.transform.localPosition = Slot(slot++);
                go.AddComponent<BoxCollider>();
                go.AddComponent<MeshRenderer>();
                return go.AddComponent<T>();
            }
            // Creates a bar whose Animation holds a 0.3-second clip named after the bar plus
            // "Show", and whose MenuShowHide plays that clip. The main flag is copied into
            // mainPanel.
            MenuShowHide Bar(string name, GameObject parent, bool main)
            {
                GameObject go = Kit.Go(name, parent);
                Animation anim = go.AddComponent<Animation>();
                anim.AddClip(new AnimationClip { name = name + "Show", length = 0.3f }, name + "Show");
                MenuShowHide bar = go.AddComponent<MenuShowHide>();
                bar.animationName = name + "Show";
                bar.mainPanel = main;
                return bar;
            }
            // The side menu carries the bar, a MenuElement and a MenuSwipeBar. The swipe bar
            // points at that element and at the SubBar inside it.
            MenuShowHide side = Bar("SideMenu", legacy, true);
            MenuElement element = side.gameObject.AddComponent<MenuElement>();
            MenuSwipeBar swipe = side.gameObject.AddComponent<MenuSwipeBar>();
            swipe.parentElement = element;
            swipe.bar = Bar("SubBar", side.gameObject, true);
            Legacy<MenuButtonHideBar>("MenuBarButton").bar = side;
            Legacy<MenuNextElement>("NextElement").nextElement = element;
            Legacy<MenuPrevElement>("PrevElement");
            Legacy<MenuPrevNextElement>("PrevNextElement").nextElement = element;
            Legacy<MenuButtonSwitch>("SwitchButton");
            // The use and buy buttons both target the level-1 energy upgrade. The buy button costs
            // 500 and refers to the use button's object, and the use button is given an empty tier
            // list.
            UpgradeUse use = Legacy<UpgradeUse>("UpgradeUse");
            use.itemType = EItemType.EIT_ENERGY;
            use.itemLevel = EItemUpgrade.EIU_LEVEL_1;
            use.otherTierButton = new UpgradeUse[0];
            UpgradeBuy buy = Legacy<UpgradeBuy>("UpgradeBuy");
            buy.itemType = EItemType.EIT_ENERGY;
            buy.itemLevel = EItemUpgrade.EIU_LEVEL_1;
            buy.cost = 500;
            buy.useButton = use.gameObject;
            // Page1 must be one of the clips added to the Animation on the same object below,
            // since the scroll starts from it.
            ScrollAnimTarget scroll = Kit.Child<ScrollAnimTarget>("ShopScroll", legacy);
            scroll.currentAnimationName = "Page1";
            Animation pages = scroll.gameObject.AddComponent<Animation>();
            string[] pageNames = { "Page1", "Page2", "Page3" };
            foreach (string page in pageNames) pages.AddClip(new AnimationClip { name = page, length = 0.5f }, page);
            // Two scroll buttons share the same target, Animation and page names: Increase is
            // named ScrollNext and Decrease is named ScrollPrev.
            foreach (EAnimsType type in new[] { EAnimsType.EAT_Increase, EAnimsType.EAT_Decrease })
            {
                ItemShopScrollButton sb = Legacy<ItemShopScrollButton>(type == EAnimsType.EAT_Increase ? "ScrollNext" : "ScrollPrev");
                sb.animDataHolder = scroll;
                sb.target = pages;
                sb.animNames = pageNames;
                sb.type = type;
            }
            // These two buttons are parented to the MenuCharacters object, so their slot positions
            // are relative to it.
            Legacy<CharacterChangeButton>("CharacterNext3D", mcGo).type = ChangeDirection.Previous;
            Legacy<CharacterChangeButton>("CharacterPrev3D", mcGo).type = ChangeDirection.Next;
            Legacy<BuyRoboButton>("BuyRobo");
            for (int level = 1; level <= 3; level++)
            {
                // Each Play button gets a LevelIndex from 1 to 3 and its own Loading child with an
                // Animation.
                Play play = Legacy<Play>("PlayLevel" + level);
                play.LevelIndex = level;
                // The loading screen whose animation plays as the run starts.
                play.Loading = Kit.Go("Loading", play.gameObject);
                play.Loading.AddComponent<Animation>();
            }
            MenuSwipeContent content = Kit.Go("SwipeContent", legacy).AddComponent<MenuSwipeContent>();
            // The swipe content is not created through Legacy but takes the next slot itself, slot
            // 15, the last of the sixteen.
            content.transform.localPosition = Slot(slot++);
            content.gameObject.AddComponent<BoxCollider>();
            content.SwipeTransform = Kit.Go("Content", content.gameObject).transform;
            content.BarTransform = Kit.Go("ScrollBar", content.gameObject).transform;
        }

        /// <summary>A character model with the bones the code looks up by name and a weapon set in each hand.</summary>
        static GameObject CharacterModel(string name)
        {
            // The hierarchy is Hips, holding both ankles and Spine2, with Spine2 holding LeftHand
            // and RightHand. Each hand holds a weapons object with Weapon1 to WeaponN renderers.
            return Kit.Prefab(name, go =>
            {
                go.AddComponent<Animator>();
                go.AddComponent<AnimatorEvents>();
                Kit.Child<SkinnedMeshRenderer>("Body", go);
                GameObject hips = Kit.Go("Hips", go);
                Kit.Go("LLegAnkle", hips);
                Kit.Go("RLegAnkle", hips);
                GameObject spine = Kit.Go("Spine2", hips);
                foreach (string hand in new[] { "LeftHand", "RightHand" })
                {
                    GameObject h = Kit.Go(hand, spine);
                    GameObject weapons = Kit.Go("weapons", h);
                    for (int i = 1; i <= WeaponCount; i++) Kit.Child<MeshRenderer>("Weapon" + i, weapons);
                    // Only the right hand gets a Grenade child.
                    if (hand == "RightHand") Kit.Go("Grenade", h);
                }
            });
        }

        static MenuCharacters.CharacterItem[] CharacterItems(string name, int count, Func<int, int> price, Func<int, UserData.EPartsType> part)
        {
            // Indices passed to price and part start at 0, while the names start at 1. For
            // example, i = 0 gives "Skin 1" with price(0) and part(0).
            return Enumerable.Range(0, count).Select(i => new MenuCharacters.CharacterItem { Name = name + " " + (i + 1), Price = price(i), PartType = part(i) }).ToArray();
        }

        /// <summary>A skin item template: clicked at its root; its model's parent tweens; the model animates.</summary>
        static GameObject SkinItem(string name, GameObject parent)
        {
            GameObject item = Kit.Go(name, parent, false);
            item.AddComponent<BoxCollider>();
            GameObject model = Kit.Go("Model", item);
            // The TweenScale on the model starts disabled, below the clickable root and above the
            // animated mesh.
            model.AddComponent<TweenScale>().enabled = false;
            GameObject mesh = Kit.Go("Mesh", model);
            mesh.AddComponent<Animator>();
            mesh.AddComponent<SkinnedMeshRenderer>();
            return item;
        }

        static Transform ColorPicks(string name, GameObject parent)
        {
            GameObject box = Kit.Go(name, parent);
            foreach (var c in new[] { Tuple.Create("Red", Color.red), Tuple.Create("Green", Color.green), Tuple.Create("Blue", Color.blue), Tuple.Create("Yellow", Color.yellow), Tuple.Create("White", Color.white) })
            {
                // A pick's name drops "Colors" from the container's name. For example,
                // "MainColors" with Red gives MainRed. Each of the five picks gets a collider and
                // a UISprite tinted with its colour.
                GameObject pick = Kit.Go(name.Replace("Colors", "") + c.Item1, box);
                pick.AddComponent<BoxCollider>();
                pick.AddComponent<UISprite>().color = c.Item2;
            }
            return box.transform;
        }

        /// <summary>NGUI buttons "Name:Method" calling target's methods.</summary>
        static void WireButtons(GameObject parent, MonoBehaviour target, params string[] wiring)
        {
            // Each entry is split at its first colon, so "Back:OnPreviousPanel" gives a button
            // named Back that calls OnPreviousPanel on target. An entry with no colon throws
            // IndexOutOfRangeException, and text after a second colon is ignored.
            foreach (string w in wiring) Kit.Button(w.Split(':')[0], parent, target, w.Split(':')[1]);
        }

        /// <summary>Sets an inspector field by name (private [SerializeField] ones too).</summary>
        static void SetField(object target, string field, object value)
        {
            // GetField searches the runtime type's public and non-public instance fields, but it
            // does not find private fields declared on a base class. A name it cannot find makes
            // it return null, so SetValue then throws NullReferenceException, and a value of the
            // wrong type throws ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
