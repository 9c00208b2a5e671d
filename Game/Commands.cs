using System;
using System.Globalization;
using System.Linq;
using System.Text;
using DualBowling;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Carries out the typed commands, one a line, and prints the screen.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// One frame at 60 frames a second; waits are run in steps of this length.
        /// </summary>
        public const float FrameLength = 1 / 60f;

        /// <summary>
        /// Carries out one line and returns what it prints.
        /// </summary>
        public static string Execute(string line)
        {
            // Runs of spaces count as one separator. An empty line gives no words, so
            // FirstOrDefault is null and the line falls to the default case.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string name = words.Length > 1 ? words[1] : "";
            // Only the last word is parsed, with the invariant culture so that 0.5 reads the same
            // on every machine. Each case checks the word count, so the number is always the word
            // it expects.
            bool numbered = float.TryParse(words.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
            switch (words.FirstOrDefault())
            {
                case "click" when words.Length == 2 && OnScreen<Button>(name) is Button button:
                    button.onClick.Invoke();
                    return "";
                case "slide" when words.Length == 3 && numbered && OnScreen<Slider>(name) is Slider slider:
                    slider.value = number;
                    return "";
                // IsDefined is needed because TryParse also accepts a plain number that names no
                // key.
                case "key" when words.Length == 2 && Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key):
                    Host.Press(key);
                    Host.Frame(FrameLength);
                    return "";
                case "wait" when words.Length == 2 && numbered:
                    // The time is rounded to whole frames: wait 0.5 runs 30 frames and wait 0.1
                    // runs 6. Anything under half a frame, or negative, runs none.
                    for (int frame = 0; frame < Math.Round(number / FrameLength); frame++)
                    {
                        Host.Frame(FrameLength);
                    }
                    return "";
                // Anything but on or off falls to the default message.
                case "focus" when words.Length == 2 && name is "on" or "off":
                    Host.Focus(name == "on");
                    return "";
                // Show is the one command that returns text, and any words after it are ignored.
                case "show":
                    return Show();
                default:
                    return "Not a known command, or nothing of that name is on screen: " + line + "\n";
            }
        }

        /// <summary>
        /// Each enabled canvas and active panel with its texts, buttons and slider values; the
        /// ball, the pins and the playing audio sources.
        /// </summary>
        public static string Show()
        {
            var screen = new StringBuilder();
            foreach (GameObject root in Host.Objects.Where(o => o.transform.parent == null && o.GetComponent<Canvas>() != null))
            {
                ShowTree(root, "", screen);
            }
            BowlingBall ball = Host.Objects.Select(o => o.GetComponent<BowlingBall>()).LastOrDefault(found => found != null);
            if (ball != null)
            {
                screen.AppendLine(FormattableString.Invariant($"Ball: lane {ball.BallPosition}, z {ball.transform.position.z:0.00}"));
                // Only active pins count, so the prefabs under the inactive holder and any pins
                // set aside are left out.
                foreach (Pins pin in Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Pins>()).Where(pin => pin != null))
                {
                    Vector3 position = pin.transform.position;
                    // LaneEdge lies halfway between lanes: a pin at z 2 is LEFT, at z 0 MID and at
                    // z -2 RIGHT.
                    string lane = position.z > LaneEdge ? "LEFT" : position.z < -LaneEdge ? "RIGHT" : "MID";
                    // Ahead is the pin's x less the ball's, so a pin past the ball gives a
                    // negative number.
                    screen.AppendLine(FormattableString.Invariant($"{(pin.IsWhitePin ? "White" : "Dark")} pin: lane {lane}, {position.x - ball.transform.position.x:0.00} ahead"));
                }
            }
            foreach (AudioSource source in Host.Objects.Select(o => o.GetComponent<AudioSource>()).Where(source => source != null && source.isPlaying))
            {
                screen.AppendLine(FormattableString.Invariant($"Playing: {source.clip.name} at volume {source.volume:0.00}"));
            }
            return screen.ToString();
        }

        private const float LaneEdge = Scenes.LaneWidth / 2;

        private static void ShowTree(GameObject o, string indent, StringBuilder screen)
        {
            Canvas canvas = o.GetComponent<Canvas>();
            // A hidden object hides its whole subtree. activeSelf is enough here, since the walk
            // never goes below an inactive parent.
            if (!o.activeSelf || canvas != null && !canvas.enabled)
            {
                return;
            }
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            Slider slider = o.GetComponent<Slider>();
            // Text wins over slider and button, so an object with both a text and a button prints
            // as text.
            screen.AppendLine(indent + (text != null ? o.name + ": " + text.text
                : slider != null ? FormattableString.Invariant($"{o.name} <{slider.value}>")
                : o.GetComponent<Button>() != null ? "[" + o.name + "]"
                : o.name));
            for (int i = 0; i < o.transform.childCount; i++)
            {
                ShowTree(o.transform.GetChild(i).gameObject, indent + "  ", screen);
            }
        }

        /// <summary>
        /// The component of that name on an active object under enabled canvases; where several
        /// are, the one created last, as it is drawn on top.
        /// </summary>
        private static T OnScreen<T>(string name) where T : Component
        {
            return Host.Objects.Where(o => o.name == name && o.activeInHierarchy && InEnabledCanvas(o.transform))
                .Select(o => o.GetComponent<T>()).LastOrDefault(found => found != null);
        }

        private static bool InEnabledCanvas(Transform transform)
        {
            Canvas canvas = transform.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
            // True only when the root is a canvas and no canvas on the way up is disabled, so a
            // disabled inner canvas also hides what is under it.
            return transform.parent == null ? canvas != null : InEnabledCanvas(transform.parent);
        }
    }
}
