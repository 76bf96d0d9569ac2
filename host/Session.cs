// The host's command loop: each command is played into the engine as the player's input, and the
// frames run on. Tests drive the game through the same commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Turns text commands into engine input and frame runs. Each command returns a reply string,
    /// empty on success.
    /// </summary>
    public class Session
    {
        /// <summary>Frames run after a click, key or typed text, so that what it did shows.</summary>
        const float Settle = 0.1f;

        /// <summary>
        /// Ended reflects EngineHost.QuitRequested directly, so it turns true however the quit was
        /// asked for.
        /// </summary>
        public bool Ended { get { return EngineHost.QuitRequested; } }

        /// <summary>A new start of the game. prefsFile: where PlayerPrefs live (null: in memory).</summary>
        public Session(string prefsFile, TextWriter log = null)
        {
            // Reset runs first; the log, the PlayerPrefs file and the scene table are set after
            // it.
            EngineHost.Reset();
            EngineHost.Log = log ?? Console.Error;
            PlayerPrefs.File = prefsFile;
            Scenes.Register();
        }

        public void Start()
        {
            // Scene 0 is the intro, and one frame time is run after it starts.
            EngineHost.Start(0);
            EngineHost.Run(EngineHost.FrameTime);
        }

        public void Quit()
        {
            // Returns without doing anything once ended. Otherwise it runs a single frame after
            // Application.Quit.
            if (Ended) return;
            Application.Quit();
            EngineHost.Frame(EngineHost.FrameTime);
        }

        public string Execute(string line)
        {
            // The line is split at the first space only. "click  Play Now" gives the command
            // "click" and, after trimming, the argument "Play Now". A blank line gives "" and
            // returns "".
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            // Only the command is lowercased; the argument keeps its case for name lookups.
            string command = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (command)
            {
                case "": return "";
                case "click": return Click(arg);
                case "tap": return Tap(arg);
                case "swipe": return Swipe(arg);
                case "key": return Key(arg);
                case "type":
                    EngineHost.Type(arg);
                    EngineHost.Run(Settle);
                    return "";
                case "wait":
                    float seconds;
                    // Invariant culture makes "0.5" parse the same on every locale. A bad number
                    // runs no frames.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait needs seconds";
                    EngineHost.Run(seconds);
                    return "";
                case "show": return Show();
                case "quit":
                    Quit();
                    return "bye";
                default: return "unknown command: " + command;
            }
        }

        string Click(string name)
        {
            GameObject go = UICamera.FindClickable(name);
            // Only objects that UICamera reports as clickable can be clicked.
            if (go == null) return "no button named " + name + " on screen";
            UICamera.Click(go);
            EngineHost.Run(Settle);
            return "";
        }

        /// <summary>A touch at the object's point on the main camera's screen (no name: the screen's middle).</summary>
        string Tap(string name)
        {
            if (name.Length == 0)
            {
                // With no name, the tap lands at the screen's middle.
                EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                PlayInput();
                return "";
            }
            GameObject go = GameObject.Find(name);
            if (go == null || Camera.main == null) return "no object named " + name + " on screen";
            // The collider's bounds centre is used when there is one, otherwise the transform's
            // position.
            Vector3 p = Camera.main.WorldToScreenPoint(go.collider != null ? go.collider.bounds.center : go.transform.position);
            EngineHost.Tap(new Vector2(p.x, p.y));
            PlayInput();
            return "";
        }

        string Swipe(string direction)
        {
            Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Horizontal swipes cover a third of the width and vertical ones a quarter of the
            // height. On 1920 × 1080, "right" goes from (960, 540) to (1600, 540).
            float dx = Screen.width / 3f, dy = Screen.height / 4f;
            Vector2 delta;
            switch (direction.ToLowerInvariant())
            {
                case "left": delta = new Vector2(-dx, 0); break;
                case "right": delta = new Vector2(dx, 0); break;
                case "up": delta = new Vector2(0, dy); break;
                case "down": delta = new Vector2(0, -dy); break;
                default: return "swipe left|right|up|down";
            }
            EngineHost.Swipe(center, center + delta);
            PlayInput();
            return "";
        }

        string Key(string name)
        {
            KeyCode key;
            // Key names are parsed against KeyCode without regard to case.
            if (!Enum.TryParse(name, true, out key)) return "no key named " + name;
            EngineHost.Key(key);
            PlayInput();
            return "";
        }

        /// <summary>
        /// Runs frames until the queued input has been used or a quit is requested, then runs the
        /// settle time.
        /// </summary>
        static void PlayInput()
        {
            while (EngineHost.InputPending && !EngineHost.QuitRequested) EngineHost.Frame(EngineHost.FrameTime);
            EngineHost.Run(Settle);
        }

        /// <summary>The texts on screen, the game's state and the buttons that can be clicked.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene: " + Application.loadedLevelName);
            foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            {
                // Disabled labels and blank labels are left out. Newlines are shown as " / ".
                if (label.enabled && label.text.Trim().Length > 0)
                    sb.AppendLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
            }
            foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            {
                if (!string.IsNullOrWhiteSpace(mesh.text)) sb.AppendLine("  " + mesh.name + ": " + mesh.text.Replace("\n", " / "));
            }
            // The tavern's table as the renderer draws it: each card's rank once it lies face up.
            CardJackPot.Table table = UnityEngine.Object.FindObjectOfType<CardJackPot.Table>();
            if (table != null)
            {
                // _cardsOnTable is private, so it is read through reflection.
                List<CardJackPot.Card> cards = (List<CardJackPot.Card>)typeof(CardJackPot.Table).GetField("_cardsOnTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
                if (cards.Count > 0)
                    sb.AppendLine("  Table: " + string.Join(", ", cards.Select(c => c.transform.localRotation == Quaternion.identity ? c.Rank.ToString() : "face down")));
            }
            GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
            if (game != null)
            {
                PlayerMove player = UnityEngine.Object.FindObjectOfType<PlayerMove>();
                SplineMove lanes = UnityEngine.Object.FindObjectOfType<SplineMove>();
                // Distance has no decimals. Lane reads -1 and distance 0 when there is no
                // SplineMove or PlayerMove.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "state: {0}  score: {1}  coins: {2}  distance: {3:0}  lane: {4}",
                    game.State, NGuiHud.Score, NGuiHud.Coins, player != null ? player.TotalDistance : 0f, lanes != null ? lanes.currentSpline : -1));
            }
            // Clickables that share a name are listed once.
            sb.Append("buttons: " + string.Join(", ", UICamera.FindClickables().Select(g => g.name).Distinct()));
            return sb.ToString();
        }
    }
}
