// scene_01's reward panels: missions and achievements, daily prize, daily challenge, weekly hunt,
// chest inventory, mystery box and mystery cards.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>A slot's visuals, by ChestManager.EChestType - 1; the seventh is always hidden.</summary>
        static readonly string[] ChestKinds = { "Standard", "Daily", "Rare", "Epic", "Legendary", "MysteryCard", "Lock" };

        /// <summary>The chest lottery's cards (named as AddItem's prizes), by group: chest kind k draws one from each of the first k + 1.</summary>
        static readonly string[][] PrizeGroups =
        {
            new[] { "Coin1", "Coin2", "Coin3", "Coin4" },
            new[] { "Exp1", "Exp2", "Exp3", "Exp4" },
            new[] { "Diamond1", "Diamond2", "Diamond3", "Diamond4" },
            UserData.PartsName.Values.ToArray(),
            new[] { "Chest1", "Chest2", "Chest3", "Chest4", "Chest5" }
        };

        static void BuildExtras(GameObject uiRoot, GameObject menuCamera)
        {
            GameObject extras = Kit.Go("MenuExtras", uiRoot);
            // These are added before the Manager lookups below, which find them.
            foreach (System.Type type in new[]
            {
                typeof(MenuAchivments), typeof(MenuDailyChallange), typeof(MysteryBoxManager), typeof(MysteryCardsManager),
                typeof(SummaryScreenMgr), typeof(InfoBoard)
            })
            {
                Kit.Go(type.Name, extras).AddComponent(type);
            }
            // The panels are the menu's (BuildMenu runs first); their contents are built here.
            MenuManager menu = Manager<MenuManager>();
            BuildMissions(menu.MissionsPanel);
            // This relies on Scene01.Build naming the HUD camera's object "HudCamera".
            BuildDaily(menu.DailyPanel, uiRoot.transform.Find("HudCamera").gameObject);
            BuildChests(menu.MysteryBoxPanel);
            BuildMysteryBox(menu.MysteryBoxPanel, menu.StaticMenuPanel);
            BuildMysteryCards(menu.MysteryBoxPanel);
            BuildDailyPrize(menu, menuCamera);
        }

        /// <summary>MenuAchivments' row template, named as its Start looks the children up.</summary>
        static void BuildMissions(GameObject panel)
        {
            MenuAchivments list = Manager<MenuAchivments>();
            list.MissionSetInfo = Kit.Label("MissionSetInfo", panel);
            list.MultiplierInfo = Kit.Label("MultiplierInfo", panel);
            list.CountInfo = Kit.Label("CountInfo", panel);
            // The collider makes OpenAchievements clickable.
            Kit.Child<OpenAchievements>("OpenAchievements", panel).gameObject.AddComponent<BoxCollider>();
            list.GridController = Kit.Child<UIGrid>("Grid", panel);
            list.AchivmentsContent = list.GridController.transform;
            // This row is the template. Its children's names are what MenuAchivments looks up, so
            // renaming them breaks the lookup.
            GameObject row = list.ItemObject = Kit.Go("M00", list.GridController.gameObject);
            Kit.Label("Label-Title", row);
            Kit.Label("Label-Description", row);
            for (int i = 1; i <= 3; i++) Kit.Go("Star " + i, row);
            Kit.Child<UISprite>("Mission - ProgressBar", row);
            Kit.Label("Label-Progress", row);
            Kit.Go("Complete-Mark", row);
            GameObject collect = Kit.Go("BTN Collect", row);
            collect.AddComponent<BoxCollider>();
            Kit.Child<UISprite>("Button-Background", collect);
            Kit.Label("Button-Label", collect);
            // Each tier's chest (its name is the prize) plays when collected; the list then refreshes.
            for (int c = 3; c <= 5; c++)
            {
                TweenScale tween = Kit.Child<TweenScale>("Chest" + c, collect);
                tween.enabled = false;
                tween.duration = 0.3f;
                tween.onFinished.Add(new EventDelegate(list, "OnCollect"));
            }
        }

        static void BuildDaily(GameObject panel, GameObject hudCamera)
        {
            MenuDailyChallange daily = Manager<MenuDailyChallange>();
            // MaxTime is in seconds: 24 * 3600 = 86400, one day.
            daily.MaxTime = 24 * 3600;
            daily.TimerText = Kit.Label("ChallengeTimer", panel);
            // There are seven daily prizes, one for each day texture and label below.
            daily.Prizes = new[] { 100, 200, 300, 400, 500, 750, 1000 };
            daily.DaysTextures = new UITexture[7];
            daily.PrizeText = new UILabel[7];
            for (int i = 0; i < 7; i++)
            {
                daily.DaysTextures[i] = Kit.Child<UITexture>("Day" + (i + 1), panel);
                daily.PrizeText[i] = Kit.Label("DayPrize" + (i + 1), daily.DaysTextures[i].gameObject);
            }
            // The piece count comes from DailyChallenge.TotalParts, so both pictures follow it.
            daily.PreviewTexture = Pieces(panel);
            daily.DayMark = Kit.Go("DayMark", panel).transform;

            DailyChallenge challenge = Manager<DailyChallenge>();
            // DailyInfo sits under the HUD camera, so it shows during the run rather than in the
            // menu.
            challenge.DailyInfo = Kit.Go("DailyInfo", hudCamera);
            challenge.PreviewTexture = Pieces(challenge.DailyInfo);

            WeeklyHunt hunt = Kit.Child<WeeklyHunt>("WeeklyHunt", panel);
            // 7 * 24 * 3600 = 604800 seconds, one week.
            hunt.MaxTime = 7 * 24 * 3600;
            hunt.TimerText = Kit.Label("HuntTimer", hunt.gameObject);
            hunt.TimerDescription = Kit.Label("HuntTimerDescription", hunt.gameObject);
            hunt.TimerDescription.gameObject.AddComponent<MeshRenderer>();
            // The four hunt thresholds line up with the four backgrounds and count labels.
            hunt.Value = new[] { 10, 25, 50, 100 };
            hunt.HuntBackground = new UISprite[4];
            hunt.CountText = new UILabel[4];
            for (int i = 0; i < 4; i++)
            {
                hunt.HuntBackground[i] = Kit.Child<UISprite>("Hunt" + (i + 1), hunt.gameObject);
                hunt.CountText[i] = Kit.Label("HuntCount" + (i + 1), hunt.HuntBackground[i].gameObject);
            }
        }

        /// <summary>The four pieces of a challenge picture.</summary>
        static UITexture[] Pieces(GameObject parent)
        {
            return Enumerable.Range(1, DailyChallenge.TotalParts).Select(i => Kit.Child<UITexture>("Piece" + i, parent)).ToArray();
        }

        /// <summary>The 24 slots (Slot_row_column, one visual a chest kind) and the panel that opens a chest.</summary>
        static void BuildChests(GameObject panel)
        {
            ChestManager chests = Manager<ChestManager>();
            // The 24 inventory entries match the 6 rows by 4 columns of slots.
            chests.Inventory = new int[24];
            GameObject root = Kit.Go("Chests", panel);
            chests.ChestsRoot = root.transform;
            for (int r = 1; r <= 6; r++)
            {
                for (int c = 1; c <= 4; c++)
                {
                    string name = "Slot_" + r + "_" + c;
                    GameObject slot = Kit.Go(name, root);
                    slot.AddComponent<BoxCollider>();
                    slot.AddComponent<ChestSlot>();
                    // Every slot gets one label per chest kind, seven in all, in ChestKinds order.
                    // All share the slot's name and differ only in text.
                    foreach (string kind in ChestKinds) Kit.Label(name, slot, kind);
                }
            }

            GameObject open = chests.ChestOpenPanel = Kit.Go("ChestOpenPanel", panel);
            Kit.Button("ChestLottery", open, chests, "OnChestLotteryButton");
            // There are six openable kinds; Lock, the seventh, gets no chest.
            chests.Chests = new GameObject[6];
            chests.ChestsPrizeContainer = new GameObject[6];
            for (int k = 0; k < 6; k++)
            {
                chests.Chests[k] = Kit.Label("Chest", open, ChestKinds[k]).gameObject;
                chests.Chests[k].AddComponent<Animation>();
                // Prize containers start inactive.
                GameObject container = chests.ChestsPrizeContainer[k] = Kit.Go(ChestKinds[k] + "Prizes", open, false);
                // Kind k gets groups 0 to k, capped at the five groups. Standard (0) draws coins
                // only, Rare (2) draws coins, experience and diamonds, and MysteryCard (5) gets
                // the same five groups as Legendary (4).
                for (int g = 0; g <= k && g < PrizeGroups.Length; g++)
                {
                    GameObject group = Kit.Go("Group" + (g + 1), container);
                    group.AddComponent<UIPlayTween>();
                    GameObject cards = Kit.Go("Cards", Kit.Go("Lot", group));
                    // Each card's object is named after its prize, and its label shows the prize.
                    foreach (string prize in PrizeGroups[g]) Kit.Label("Card", Kit.Go(prize, cards), prize);
                }
            }
        }

        static void BuildMysteryBox(GameObject panel, GameObject menuPanel)
        {
            MysteryBoxManager box = Manager<MysteryBoxManager>();
            GameObject part = Kit.Go("MysteryBox", panel);
            box.BoxAnimation = Kit.Child<Animation>("Box", part);
            // All three prize labels are named BoxPrize and differ only in text.
            box.CoinPrize = Kit.Label("BoxPrize", part, "500 Coins").gameObject;
            box.ImmortalPrize = Kit.Label("BoxPrize", part, "Immortal").gameObject;
            box.RevivePrize = Kit.Label("BoxPrize", part, "Revive").gameObject;
            box.WindowCountingText = Kit.Label("MysteryBoxLeft", part);
            Kit.Button("MysteryBoxOpen", part, box, "StartLottery");
            box.MenuCountingText = Kit.Label("MysteryBoxCount", Kit.Go("MysteryBoxBadge", menuPanel));
            box.ImmortalController = Sector("Immortal", EItemType.EIT_IMMORTAL, part);
            box.ReviveController = Sector("Revive", EItemType.EIT_DIAMONDS, part);
            box.MysteryBoxController = Sector("MysteryBoxes", EItemType.EIT_MYSTERYBOX, part);
        }

        /// <summary>A prize sector of the box window: an ItemController of that type showing its count.</summary>
        static ItemController Sector(string name, EItemType type, GameObject parent)
        {
            ItemController item = Kit.Child<ItemController>(name, parent);
            item.itemType = type;
            // An empty array rather than null; Fill never sets arrays.
            item.Markers = new GameObject[0];
            item.CounterText = new[] { Kit.Label(name + "Count", item.gameObject) };
            item.PriceText = Kit.Label(name + "Price", item.gameObject);
            // The price label is kept but disabled.
            item.PriceText.enabled = false;
            return item;
        }

        /// <summary>Five cards (Front/Icon, the dealt prize goes under Icon) and six prizes named as AddItem's.</summary>
        static void BuildMysteryCards(GameObject panel)
        {
            MysteryCardsManager cards = Manager<MysteryCardsManager>();
            GameObject part = Kit.Go("MysteryCards", panel);
            cards.GameInfoLabel = Kit.Label("GameInfoLabel", part);
            cards.GameButtonLabel = Kit.Label("GameButtonLabel", Kit.Button("CardsBegin", part, cards, "OnBegin"));
            // Both buttons call OnBegin.
            cards.NextGamePiceLabel = Kit.Button("CardsNextGame", part, cards, "OnBegin").AddComponent<UILabel>();
            cards.CollectPrizeInfo = Kit.Go("CollectPrizeInfo", part);
            cards.CardsTable = Kit.Child<UIGrid>("Cards", part);
            for (int i = 0; i < 5; i++)
            {
                GameObject card = Kit.Go("Card", cards.CardsTable.gameObject);
                card.AddComponent<BoxCollider>();
                // Assigning onClick replaces any handler already on the card.
                UIEventListener.Get(card).onClick = cards.OnSelect;
                Kit.Go("Icon", Kit.Go("Front", card));
            }
            // The prize items sit inactive until a card deals them.
            cards.ItemContainer = Kit.Go("CardPrizes", part, false).transform;
            foreach (string prize in new[] { "Coin2", "Coin3", "Exp2", "Diamond1", "Diamond2", "Chest3" })
            {
                GameObject item = Kit.Button(prize, cards.ItemContainer.gameObject, cards, "OnCollect");
                item.AddComponent<TweenPosition>().enabled = false;
                item.AddComponent<TweenAlpha>().enabled = false;
                Kit.Label("Prize", item, prize);
            }
        }

        /// <summary>MenuManager's daily prize window; the tween's object is named after the prize it gives.</summary>
        static void BuildDailyPrize(MenuManager menu, GameObject menuCamera)
        {
            // The window sits under MenuCamera and starts hidden.
            menu.DailyPrizeWindow = Kit.Go("DailyPrizeWindow", menuCamera, false);
            menu.DailyPrizeTweenAlpha = menu.DailyPrizeWindow.AddComponent<TweenAlpha>();
            menu.DailyPrizeLabel = Kit.Label("DailyPrizeLabel", menu.DailyPrizeWindow);
            // The tween's object is named Chest2 because that is the prize it gives.
            menu.DailyPrizeTween = Kit.Child<TweenPosition>("Chest2", menu.DailyPrizeWindow);
            Kit.Button("DailyPrizeCollect", menu.DailyPrizeWindow, menu, "OnDailyPrizeCollect");
        }
    }
}
