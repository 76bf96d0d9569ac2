// The main menu, the coin shop and store, and the characters, driven through the host's commands.
using System;
using System.Globalization;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.Setup;

namespace Game.Tests
{
    public class MenuTests
    {
        public MenuTests()
        {
            IAP.StandInReset();
        }

        /// <summary>
        /// Starts the menu with no prefs file and the given prefs setup, then runs each command in
        /// order and requires an empty reply, so a command the host cannot carry out (such as a
        /// click on an absent button) fails the test at that command.
        /// </summary>
        static Session Run(Action prefs, params string[] commands)
        {
            Session s = Menu(null, prefs);
            foreach (string c in commands) Assert.Equal("", s.Execute(c));
            return s;
        }

        [Fact]
        public void TheStartReachesTheMainMenuWithAFreshProfile()
        {
            // Menu() with no arguments is the fresh-profile start that the asserts below describe.
            string show = Menu().Show();
            Assert.Contains("scene: scene_01", show);
            Assert.Contains("state: MainMenu", show);
            Assert.Contains("buttons: ShopButton, DailyButton, HeroButton", show);
        }

        [Fact]
        public void APanelOpenedByAClickShowsAndPreviousReturns()
        {
            Session s = Run(null, "click FreeCoinsButton");
            Assert.Contains("Title: FreeCoinsPanel", s.Show());
            Assert.DoesNotContain("ShopButton", s.Show());
            s.Execute("click Back");
            Assert.DoesNotContain("FreeCoinsPanel", s.Show());
            Assert.Contains("buttons: ShopButton", s.Show());
        }

        [Fact]
        public void EscapeAsksAndNoStaysWhileYesQuits()
        {
            Session s = Run(null, "key Escape");
            Assert.Contains("Message: Are you scared?", s.Show());
            s.Execute("click No");
            Assert.False(s.Ended);
            Assert.DoesNotContain("Are you scared?", s.Show());
            s.Execute("key Escape");
            s.Execute("click Yes");
            Assert.True(s.Ended);
        }

        [Fact]
        public void AnUpgradeSpendsCoinsAndRaisesItsLevelUntilTheCoinsRunShort()
        {
            // From 600 coins the first energy upgrade leaves 100, so it costs 500; the next level
            // is shown at 1,000.
            Session s = Run(() => PlayerPrefs.SetInt("coins", 600), "click ShopButton", "click UpgradesTab", "click BuyEnergy");
            Assert.Equal(100, UserData.coins);
            Assert.Equal(1, PlayerPrefs.GetInt("upgradeLevel_energy"));
            Assert.Contains("EnergyPrice: 1,000", s.Show());
            s.Execute("click BuyEnergy");
            // With 100 coins against the 1,000 price the purchase is refused and the shortfall
            // reads 1000 - 100 = 900, while coins and level stay as they were.
            Assert.Contains("InfoLabel: Not Enough Coins", s.Show());
            Assert.Contains("You need 900 gold", s.Show());
            Assert.Equal(100, UserData.coins);
            Assert.Equal(1, PlayerPrefs.GetInt("upgradeLevel_energy"));
        }

        [Fact]
        public void AStorePurchaseGrantsOnlyWhenTheStoreReportsItMade()
        {
            Session s = Run(null, "click ShopButton", "click DiamondsTab", "click StoreCoinPack1");
            // The expected price label is built from the store's own product data; the assertion
            // below uses shown at once, so it relies on the callback having run before
            // requestProductData returns.
            string id = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack1), shown = null;
            IAP.requestProductData(null, new[] { id }, p => shown = "StoreCoinPack1Price: " + p[0].price + " " + p[0].currencyCode);
            Assert.Contains(shown, s.Show());
            // The click before the grant must not pay anything.
            Assert.Equal(0, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
            IAP.StandInGrant(id);
            s.Execute("click StoreCoinPack1");
            s.Execute("click StoreCoinPack1");
            // After the grant, the two further clicks must together leave exactly 50 diamonds.
            Assert.Equal(50, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
        }

        [Fact]
        public void AnOwnedStoreProductIsGrantedAgainAtTheNextStart()
        {
            Session s = Menu();
            // The product is granted before the clicks, so the store reports it as made.
            IAP.StandInGrant(ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.doubleCoins));
            foreach (string c in new[] { "click ShopButton", "click DiamondsTab", "click StoreDoubleCoins" }) s.Execute(c);
            Assert.Equal(1, PlayerPrefs.GetInt("doubleCoins"));
            // A second start with an empty prefs setup; doubleCoins must still read 1 after it.
            Menu(null, () => { });
            Assert.Equal(1, PlayerPrefs.GetInt("doubleCoins"));
        }

        [Fact]
        public void ABoughtCharacterIsOwnedAndPlayStartsWithIt()
        {
            // From 6000 coins the second character leaves 1000, so it costs 5000; Play must then
            // start the run with it.
            Session s = Run(() => PlayerPrefs.SetInt("coins", 6000), "click HeroButton", "click NextCharacter", "click BuyCharacter", "click Back", "click Play");
            Assert.Equal(1, PlayerPrefs.GetInt("girlRobo"));
            Assert.Equal(1000, PlayerPrefs.GetInt("coins"));
            Assert.Contains("state: Run", s.Show());
            Assert.Equal("Female", CharacterManager.Instance.chosenCharacter.name);
        }

        [Fact]
        public void TheLegacy3DButtonsBrowseAndBuyACharacterByTap()
        {
            // The same purchase as the test above, by tap commands on the 3D buttons instead of
            // clicks.
            Run(() => PlayerPrefs.SetInt("coins", 6000), "tap CharacterNext3D", "tap BuyRobo");
            Assert.Equal("Female", CharacterManager.Instance.chosenCharacter.name);
            Assert.Equal(1, PlayerPrefs.GetInt("girlRobo"));
            Assert.Equal(1000, PlayerPrefs.GetInt("coins"));
        }

        [Fact]
        public void AWeaponIsCompletedWithDiamondsOnlyAfterYes()
        {
            // With 40 diamonds the next weapon asks for 32; No must leave both the diamonds and
            // the lock as they were.
            Session s = Run(() => PlayerPrefs.SetInt("upgradeLevel_diamonds", 40), "click HeroButton", "click NextWeapon", "click BuyWeapon");
            Assert.Contains("Message: Use 32# to complete this Item?", s.Show());
            s.Execute("click No");
            Assert.Equal(40, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
            Assert.False(UserData.IsWeaponUnlocked(1));
            s.Execute("click BuyWeapon");
            s.Execute("click Yes");
            // After Yes the diamonds read 40 - 32 = 8 and the weapon is unlocked.
            Assert.Equal(8, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
            Assert.True(UserData.IsWeaponUnlocked(1));
            Assert.Contains("WeaponPrice: Owned", s.Show());
        }

        [Fact]
        public void ABannerOutOfOrderIsRefused()
        {
            // Two NextBanner clicks reach banner 2; it is refused because the earlier banners are
            // not owned, and the 5000 coins stay unspent.
            Session s = Run(() => PlayerPrefs.SetInt("coins", 5000), "click BannerButton", "click NextBanner", "click NextBanner", "click BuyBanner");
            Assert.Contains("InfoLabel: You Need Previous Banners", s.Show());
            Assert.Contains("BannerLock: Locked", s.Show());
            Assert.Equal(5000, PlayerPrefs.GetInt("coins"));
            Assert.False(UserData.IsBannerUnlocked(2));
        }

        [Fact]
        public void ABannerColourPickedWhereTheDecimalMarkIsACommaComesBackAtTheNextStart()
        {
            // A culture is built from the invariant one with comma as decimal mark and dot as
            // group mark, and the current culture is kept so the finally block can restore it.
            CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                CultureInfo.CurrentCulture = comma;
                // The same temp file is used for both starts, so the second start reads what the
                // first saved on Quit.
                Session s = Menu(file);
                s.Execute("click BannerButton");
                s.Execute("click MainRed");
                s.Quit();
                Menu(file, () => { });
                Assert.Equal(Color.red, BanerMesh.Instance.mainColor);
                Assert.Equal(new Color(1, 1, 0, 0.75f), BanerMesh.Instance.themeColor);
            }
            finally { CultureInfo.CurrentCulture = culture; File.Delete(file); }
        }

        [Fact]
        public void TheBannerTextureTakesTheCamerasPixelsPerUIPoint()
        {
            Menu();
            Texture texture = BanerMesh.Instance.GetComponent<MeshRenderer>().materials[1].mainTexture;
            // The banner rect's 256 x 128 points at 1136 pixels over the UI's 720 points.
            Assert.Equal(403, texture.width);
            // The height is likewise 128 × 1136 / 720 ≈ 201.96, and the width 256 × 1136 / 720 ≈
            // 403.9; both sizes are truncated, not rounded.
            Assert.Equal(201, texture.height);
        }

        [Fact]
        public void ALegacySwitchButtonStartsWithItsActiveMeshHidden()
        {
            Session s = Menu();
            // The switch button is created after the menu has started, so its setup runs during
            // the wait below.
            GameObject go = new GameObject("NewSwitchButton");
            MenuButtonSwitch button = go.AddComponent<MenuButtonSwitch>();
            button.activeMesh = go.AddComponent<MeshRenderer>();
            s.Execute("wait 0.1");
            Assert.False(button.activeMesh.enabled);
        }

        [Fact]
        public void TheLegacyContentDraggedToItsEndPutsItsBarAtTheOtherEnd()
        {
            Session s = Menu();
            MenuSwipeContent content = UnityEngine.Object.FindObjectOfType<MenuSwipeContent>();
            // The bar offsets are set to -1 and 1 so its two ends differ and the assertion can
            // tell them apart.
            content.barMinOffset = -1;
            content.barMaxOffset = 1;
            // The swipe is given in screen pixels, so the content collider's world centre is
            // converted first; the swipe then moves 20 pixels up from there.
            Vector3 p = Camera.main.WorldToScreenPoint(content.collider.bounds.center);
            EngineHost.Swipe(new Vector2(p.x, p.y), new Vector2(p.x, p.y + 20));
            s.Execute("wait 1");
            // After the drag the content rests at its maxOffset and the bar at the opposite end,
            // barMinOffset.
            Assert.Equal(content.maxOffset, content.SwipeTransform.localPosition.z);
            Assert.Equal(content.barMinOffset, content.BarTransform.localPosition.z);
        }

        [Fact]
        public void AfterARunTheSwipeEventKeepsNoHandlerOfTheMenuLeft()
        {
            // The legacy side menu listens to swipes while it is shown.
            Session s = Run(() => PlayerPrefs.SetInt("Tutorial", 1), "tap MenuBarButton");
            // While the side menu is shown it has a handler on the swipe event.
            Assert.NotNull(TalvemexInputManager.Swipe);
            // Play, pause and quit lead back to the summary panel after the run.
            foreach (string c in new[] { "click Play", "wait 1", "click Pause", "click Quit", "wait 3" }) s.Execute(c);
            Assert.Contains("Title: SummaryPanel", s.Show());
            // A null event has no invocation list, so an empty array stands in for it.
            Delegate[] handlers = TalvemexInputManager.Swipe?.GetInvocationList() ?? new Delegate[0];
            // Unity's overloaded == makes a destroyed object compare equal to null, so this finds
            // any handler whose target has been destroyed.
            Assert.DoesNotContain(handlers, d => d.Target is UnityEngine.Object o && o == null);
        }
    }
}
