using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DualBowling;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Does the host's part for the scenes: builds in code the objects that the menu and level
    /// scenes hold, sets their serialized fields as the engine's loader would, and registers them.
    /// Missing art is a blank placeholder with a name.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Distance of the outer lanes from the middle one on z; the left lane is at +z.
        /// </summary>
        public const float LaneWidth = 2;

        /// <summary>
        /// Registers the scenes, loads the menu and runs its first frame.
        /// </summary>
        public static void Start()
        {
            // Every GameLevel name builds the same level.
            Host.Register(Utility.MAIN_MENU, BuildMenu);
            foreach (string level in Enum.GetNames(typeof(Utility.GameLevel)))
            {
                Host.Register(level, BuildLevel);
            }
            // The frame after the load lets the menu come up before Start returns, and the tests
            // check it straight after.
            SceneManager.LoadSceneAsync(Utility.MAIN_MENU, LoadSceneMode.Single);
            Host.Frame(Commands.FrameLength);
        }

        private static void BuildMenu()
        {
            // The same clip is GameManager's menu sound and the SoundsManager's own source, which
            // Show lists as MenuMusic.
            var menuMusic = new AudioClip { name = "MenuMusic", length = 60 };
            GameObject mainMenu = NewCanvas("MainMenu");
            Button play = Child("Play", mainMenu).AddComponent<Button>();
            Button settings = Child("Settings", mainMenu).AddComponent<Button>();
            GameObject settingsCanvas = NewCanvas("SettingsCanvas");
            Slider music = NewSlider("Music", settingsCanvas), sfx = NewSlider("SFX", settingsCanvas);
            Button vibration = Child("Vibration", settingsCanvas).AddComponent<Button>();
            var vibrationStatus = Child("VibrationStatus", settingsCanvas).AddComponent<TextMeshProUGUI>();
            Button close = Child("Close", settingsCanvas).AddComponent<Button>();
            Button home = Child("Home", settingsCanvas).AddComponent<Button>();
            Canvas loading = NewCanvas("Loading").GetComponent<Canvas>();
            var spinner = new GameObject("Spinner", typeof(RectTransform));
            spinner.transform.SetParent(loading.transform);
            Set(spinner.AddComponent<Rotator>(), new { IsParentEnabled = loading, RotationSpeed = 360f });
            // Sound must stay the first child of this holder, since SoundPrefab below is taken as
            // child 0.
            GameObject prefabs = Prefabs();
            Child("Sound", prefabs).AddComponent<AudioSource>();

            Set(new GameObject("GameManager").AddComponent<GameManager>(), new { MainMenuSound = menuMusic, GameBackgroundSound = new AudioClip { name = "GameMusic", length = 60 } });
            Set(new GameObject("PageHandler").AddComponent<PageHandler>(), new { BlockedCanvases = new List<Canvas> { settingsCanvas.GetComponent<Canvas>() } });
            Set(new GameObject("UIManager").AddComponent<UIManager>(), new
            {
                GameLoadingCanvas = loading,
                MainMenuCanvas = mainMenu.GetComponent<Canvas>(),
                SettingsCanvas = settingsCanvas.GetComponent<Canvas>(),
                BTN_Home = new[] { home },
                BTN_Settings = new[] { settings },
                BTN_StartGame = new[] { play },
                BTN_Close = new[] { close }
            });
            var sounds = new GameObject("SoundsManager");
            sounds.AddComponent<AudioSource>().clip = menuMusic;
            // There is one clip per BowlingSounds value, named after it and one second long.
            // ButtonClick is the only app clip and lasts 0.2 seconds.
            Set(sounds.AddComponent<SoundsManager>(), new
            {
                SoundPrefab = prefabs.transform.GetChild(0).gameObject,
                BowlingClips = Enum.GetValues<SoundsManager.BowlingSounds>().Select(sound => new BowlingClips { Name = sound, audioClip = new AudioClip { name = sound.ToString(), length = 1 } }).ToList(),
                AppClips = new List<AppClips> { new AppClips { Name = SoundsManager.AppSounds.ButtonClick, audioClip = new AudioClip { name = "ButtonClick", length = 0.2f } } }
            });
            Set(new GameObject("SettingsHandler").AddComponent<SettingsHandler>(), new { MusicSlider = music, SFXSlider = sfx, VibrationsButton = vibration, VibrationStatus = vibrationStatus });
        }

        private static void BuildLevel()
        {
            GameObject canvas = NewCanvas("GameCanvas");
            var score = Child("Score", canvas).AddComponent<TextMeshProUGUI>();
            Button pause = Child("Pause", canvas).AddComponent<Button>();
            Button left = Child("Left", canvas).AddComponent<Button>();
            Button right = Child("Right", canvas).AddComponent<Button>();
            GameObject timerPanel = Child("TimerPanel", canvas);
            var timer = Child("Timer", timerPanel).AddComponent<TextMeshProUGUI>();
            GameObject pausePanel = Child("PausePanel", canvas);
            Slider music = NewSlider("Music", pausePanel), sfx = NewSlider("SFX", pausePanel);
            GameObject winning = Child("WinningPanel", canvas), lost = Child("LostPanel", canvas);

            var ball = new GameObject("Ball");
            ball.AddComponent<Collider>();
            ball.AddComponent<Renderer>();
            // Lanes lie on z with the left lane at +LaneWidth, matching the lane names in Show.
            // Ball refers back to the object that holds the component.
            var bowlingBall = Set(ball.AddComponent<BowlingBall>(), new { LeftPos = LaneWidth, MidPos = 0f, RightPos = -LaneWidth, LerpCurve = AnimationCurve.Linear(0, 0, 1, 1), Ball = ball });
            Set(new GameObject("Shadow").AddComponent<ShadowOffset>(), new { Ball = ball });
            GameObject prefabs = Prefabs();
            var spawner = new GameObject("Spawner");
            // Spawn positions run left, middle, right at x 10. The order of the pin prefabs
            // matters: the tests expect the first only in the outer lanes and the second only in
            // the middle one. SpawmParent must be spelt exactly as the field is, because Set looks
            // fields up by name.
            Set(spawner.AddComponent<Spawner>(), new
            {
                SpawnPositions = new[] { LaneWidth, 0, -LaneWidth }.Select(z => Child("SpawnPosition", spawner, new Vector3(10, 0, z)).transform).ToArray(),
                Pins = new[] { NewPin("WhitePin", true, prefabs), NewPin("MiddleWhitePin", true, prefabs), NewPin("DarkPin", false, prefabs) },
                SpawmParent = new GameObject("SpawnedPins")
            });
            // At x -3, beyond the x -2 where the tests place the pins meant to reach it.
            var boundary = Child("Boundary", null, new Vector3(-3, 0, 0));
            var boundaryCollider = boundary.AddComponent<Collider>();
            boundaryCollider.isTrigger = true;
            // A z size of 4 LaneWidth, which is 8, spans z -4 to 4 and so covers the lanes at -2,
            // 0 and 2 with room to spare.
            boundaryCollider.size = new Vector3(1, 1, 4 * LaneWidth);
            boundary.AddComponent<DestroyPins>();
            var input = new GameObject("PlayerInput").AddComponent<PlayerInput>();
            input.BTN_LeftInput = left;
            input.BTN_RightInput = right;
            Set(new GameObject("BowlingUIManager").AddComponent<BowlingUIManager>(), new { FloorMaterial = new Material { name = "Floor" }, ScoreText = score });
            Set(new GameObject("PauseMenu").AddComponent<PauseMenu>(), new
            {
                PausePanel = pausePanel,
                BTN_Pause = pause,
                MusicSlider = music,
                SFXSlider = sfx,
                Vibrations = Child("Vibration", pausePanel).AddComponent<Button>(),
                VibrationStatus = Child("VibrationStatus", pausePanel).AddComponent<TextMeshProUGUI>(),
                CloseButtons = new[] { Child("Resume", pausePanel).AddComponent<Button>() },
                BTN_LeaveGame = Child("Leave", pausePanel).AddComponent<Button>()
            });
            // Each panel gets its own Home and Restart under the same names. A click reaches only
            // the one on the active panel, because OnScreen skips inactive objects.
            Set(new GameObject("GameEndUI").AddComponent<GameEndUI>(), new
            {
                WinningCanvas = winning,
                Won_GameScore = Child("WonScore", winning).AddComponent<TextMeshProUGUI>(),
                Won_HignScore = Child("WonBest", winning).AddComponent<TextMeshProUGUI>(),
                LostCanvas = lost,
                Lost_GameEndScore = Child("LostScore", lost).AddComponent<TextMeshProUGUI>(),
                BestScore = Child("LostBest", lost).AddComponent<TextMeshProUGUI>(),
                BTN_Home = new[] { winning, lost }.Select(panel => Child("Home", panel).AddComponent<Button>()).ToArray(),
                BTN_Restart = new[] { winning, lost }.Select(panel => Child("Restart", panel).AddComponent<Button>()).ToArray()
            });
            // Created last, so that the Start of every subscriber to NewGameStartedEvent runs first.
            Set(new GameObject("BowlingManager").AddComponent<BowlingManager>(), new
            {
                Ball = bowlingBall,
                BowlingBallTextures = new[] { new Texture { name = "BallTexture" } },
                SpeedIncreaseDelay = 5,
                StartGameSpeed = 1f,
                MaxGameSpeed = 3f,
                GameSpeedMultiplier = 0.25f,
                BlinkDelay = 0.25f,
                MaxVolume = 0.5f,
                TimerPanel = timerPanel,
                TimerText = timer
            });
        }

        private static GameObject NewPin(string name, bool white, GameObject prefabs)
        {
            // Placed under the inactive holder, so the pin prefab is not live and Show does not
            // list it.
            GameObject pin = Child(name, prefabs);
            pin.AddComponent<Collider>().isTrigger = true;
            Set(pin.AddComponent<Pins>(), new { WhitePin = white });
            return pin;
        }

        /// <summary>
        /// An inactive holder, so that the prefabs under it are not live themselves.
        /// </summary>
        private static GameObject Prefabs()
        {
            var prefabs = new GameObject("Prefabs");
            // Show's pin list and OnScreen both go by activeInHierarchy, so nothing under this
            // holder is shown or can be clicked.
            prefabs.SetActive(false);
            return prefabs;
        }

        private static GameObject NewCanvas(string name)
        {
            var canvas = new GameObject(name);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        private static Slider NewSlider(string name, GameObject parent)
        {
            Slider slider = Child(name, parent).AddComponent<Slider>();
            // Values run from 0 to 100, the same numbers the tests find stored in PlayerPrefs.
            slider.maxValue = 100;
            return slider;
        }

        private static GameObject Child(string name, GameObject parent, Vector3 position = default)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent?.transform);
            // Set after parenting, so the position is relative to the parent, or to the world for
            // a root.
            child.transform.localPosition = position;
            return child;
        }

        /// <summary>
        /// Sets the named serialized fields of a component, as the engine's loader does.
        /// </summary>
        private static T Set<T>(T component, object fields)
        {
            foreach (PropertyInfo property in fields.GetType().GetProperties())
            {
                // Property and field names must match exactly. A name with no such field on T
                // makes GetField return null and this line throw, so a misnamed field fails when
                // the scene is built instead of being skipped. Fields are looked up on T itself,
                // so a private field of a base class is not found.
                typeof(T).GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, property.GetValue(fields));
            }
            return component;
        }
    }
}
