// Scene 2, "Tavern": the card game's room and table under "SceneRoot", loaded additively by "TavernLoader".
using CardJackPot;
using UnityEngine;

namespace Host
{
    public static class Tavern
    {
        /// <summary>
        /// Builds everything under SceneRoot, with the table's objects and the NGUI room, and wires
        /// each button to a GameRoomController method.
        /// </summary>
        public static void Build()
        {
            GameObject root = Kit.Go("SceneRoot");
            DynamicSceneController scene = root.AddComponent<DynamicSceneController>();
            Kit.Go("TavernCamera", root).AddComponent<Camera>();

            GameObject tableGo = Kit.Go("Table", root);
            Table table = tableGo.AddComponent<Table>();
            table.FaceUpCardPlace = new Transform[3];
            table.CardShowParticle = new ParticleSystem[3];
            // Three face-up places at local x -1, 0 and 1, each with its own particle system.
            for (int i = 0; i < 3; i++)
            {
                table.FaceUpCardPlace[i] = Kit.Go("FaceUpCardPlace" + i, tableGo).transform;
                table.FaceUpCardPlace[i].localPosition = new Vector3(i - 1, 0, 0);
                table.CardShowParticle[i] = Kit.Child<ParticleSystem>("CardShowParticle" + i, tableGo);
            }
            // The Card prefab is made first so that the Deck can hold its Card component.
            GameObject card = Kit.Prefab("Card", go => go.AddComponent<Card>());
            Kit.Child<Deck>("Deck", tableGo).CardPrefab = card.GetComponent<Card>();

            GameObject ui = Kit.Go("UI Root", root);
            ui.AddComponent<UIRoot>();
            GameObject camera = Kit.Go("Camera", ui);
            // The UI camera is orthographic and carries a UICamera, which is what receives NGUI
            // clicks.
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<UICamera>();
            GameObject roomGo = Kit.Go("GameRoom", camera);
            GameRoomView view = roomGo.AddComponent<GameRoomView>();
            GameRoomController room = roomGo.AddComponent<GameRoomController>();

            view.PlayerSeats = new GameRoomView.PlayerSeatView[4];
            // Four seats, each holding Name, Chips and Status labels.
            for (int i = 0; i < 4; i++)
            {
                GameObject seat = Kit.Go("Seat" + i, roomGo);
                view.PlayerSeats[i] = new GameRoomView.PlayerSeatView
                {
                    _playerName = Kit.Label("Name", seat), _chipsLabel = Kit.Label("Chips", seat), _playerStatus = Kit.Label("Status", seat)
                };
            }
            view.PlayerMark = Kit.Go("PlayerMark", roomGo).transform;
            view._potLabel = Kit.Label("Pot", roomGo);
            view._playerBetLabel = Kit.Label("Bet", roomGo);
            view._infoLabel = Kit.Label("Info", roomGo);
            view._pileCountLabel = Kit.Label("PileCount", roomGo);
            // The slider starts at 0 and calls OnBetValueChange whenever it changes.
            view._betSlider = Slider("BetSlider", roomGo, room, "OnBetValueChange");
            Kit.Button("BetSliderToggle", roomGo, room, "OnBetSilderEnable");
            Kit.Button("Bet25", roomGo, room, "OnOneQuartelBet");
            Kit.Button("Bet50", roomGo, room, "OnTwoQuartelBet");
            Kit.Button("Bet75", roomGo, room, "OnThreeQuartelBet");
            Kit.Button("AllIn", roomGo, room, "OnAllInBet");
            Kit.Button("PlayCard", roomGo, room, "OnPlayCard");
            Kit.Button("Pass", roomGo, room, "OnPass");
            // Exit goes to the DynamicSceneController, not to the room controller.
            Kit.Button("Exit", roomGo, scene, "OnSceneExit");

            // The buy-in panel is stored as the view's menu panel. Its slider, label (starting at
            // "0") and buttons sit inside it.
            GameObject menu = view._menuPanel = Kit.Go("BuyInPanel", roomGo);
            view._buyInSlider = Slider("BuyInSlider", menu, room, "OnBuyInValueChange");
            view._BuyInLabel = Kit.Label("BuyIn", menu, "0");
            Kit.Button("BuyInAdd", menu, room, "OnBuyInAdd");
            Kit.Button("BuyInSub", menu, room, "OnBuyInSubb");
            Kit.Button("BeginGame", menu, room, "OnBeginGame");

            // The higher/lower and summary panels are made with false passed to Kit.Go, unlike the
            // buy-in panel.
            view._higherLower = Kit.Go("HigherLowerPanel", roomGo, false);
            Kit.Button("Higher", view._higherLower, room, "OnHigherRank");
            Kit.Button("Lower", view._higherLower, room, "OnLowerRank");

            GameObject summary = view._summaryPanel = Kit.Go("SummaryPanel", roomGo, false);
            view._summaryGameStateLabel = Kit.Label("SummaryGameState", summary);
            view._summaryPlayerStateLabel = Kit.Label("SummaryPlayerState", summary);
            view._summaryDiamondsLabel = Kit.Label("SummaryDiamonds", summary);
            // The view's play-button panel is the PlayAgain button object itself.
            view._summaryPlayButtonPanel = Kit.Button("PlayAgain", summary, room, "OnSummaryPlay");

            // Kit.Fill runs last, after the whole tree under SceneRoot exists.
            Kit.Fill(root);
        }

        static UISlider Slider(string name, GameObject parent, MonoBehaviour target, string method)
        {
            UISlider slider = Kit.Child<UISlider>(name, parent);
            // A new slider starts at 0 before its change callback is attached.
            slider.value = 0f;
            slider.onChange.Add(new EventDelegate(target, method));
            return slider;
        }
    }
}
