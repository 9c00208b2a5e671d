using System;
using System.IO;
using System.Linq;
using DualBowling;
using Game;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One test a job of the game, through the start's scenes, commands and screen, each from an
    /// empty stand-in and fresh PlayerPrefs.
    /// </summary>
    public class GameTests : IDisposable
    {
        /// <summary>
        /// One temp file per instance, so stored settings never leak between tests, yet a second
        /// Start inside a test reads the same file back.
        /// </summary>
        private readonly string prefs = Path.GetTempFileName();

        public GameTests()
        {
            Start();
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }

        [Fact]
        public void StartShowsTheMainMenuWithItsMusic()
        {
            Assert.True(Find<Canvas>("MainMenu").enabled);
            Assert.False(Find<Canvas>("Loading").enabled);
            Screen("Playing: MenuMusic at volume 0.50");
        }

        [Fact]
        public void SettingsOpenAndCloseTheWayBack()
        {
            var settings = Find<Canvas>("SettingsCanvas");
            foreach (string back in new[] { "click Close", "key Escape", "click Home" })
            {
                Do("click Settings");
                Assert.True(settings.enabled);
                Do(back);
                Assert.False(settings.enabled);
                Assert.True(Find<Canvas>("MainMenu").enabled);
            }
        }

        [Fact]
        public void SettingsAreStoredAndKeptForTheNextStart()
        {
            // With fresh prefs, vibrations read as on.
            Assert.Equal(1, PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS));
            Do("click Settings", "slide Music 40", "slide SFX 30", "click Vibration");
            Assert.Equal(40, PlayerPrefs.GetInt(Utility.GAME_SOUND));
            Assert.Equal(30, PlayerPrefs.GetInt(Utility.GAME_SFX));
            Assert.Equal(0, PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS));
            // The volumes fit half the stored percentage: Music 40 gives 0.20, as the default
            // gives 0.50.
            Screen("Playing: MenuMusic at volume 0.20", "VibrationStatus: Off");

            // Start resets the host but reuses the prefs file, so this checks the values survive a
            // restart.
            Start();
            Do("click Settings");
            Screen("Music <40>", "SFX <30>", "VibrationStatus: Off", "Playing: MenuMusic at volume 0.20");
            Do("click Vibration");
            Screen("VibrationStatus: On");

            // The test requires that zeros stored here read back as 100 after the next start.
            Do("slide Music 0", "slide SFX 0");
            Start();
            Assert.Equal(100, PlayerPrefs.GetInt(Utility.GAME_SOUND));
            Assert.Equal(100, PlayerPrefs.GetInt(Utility.GAME_SFX));
        }

        [Fact]
        public void PlayLoadsALevelBehindTheLoadingCanvas()
        {
            // Right after Play the loading canvas shows while no BowlingManager exists yet; by 0.1
            // s of waiting the level is present and the canvas hidden.
            Do("click Play");
            Assert.True(Find<Canvas>("Loading").enabled);
            Assert.Null(Find<BowlingManager>());
            Do("wait 0.1");
            Assert.NotNull(Find<BowlingManager>());
            Assert.False(Find<Canvas>("Loading").enabled);
        }

        [Fact]
        public void RoundStartsAfterTheCountdownAndSpeedsUpToItsMax()
        {
            Do("click Play");
            // Each count is checked half-way through its second, so six steps plus 0.5 s leave the
            // timer gone.
            foreach (string count in new[] { "5", "4", "3", "2", "1", "0" })
            {
                Do("wait 0.5");
                Screen("Timer: " + count);
                Do("wait 0.5");
            }
            Do("wait 0.5");
            Assert.DoesNotContain("Timer", Commands.Show());
            Assert.Equal(GameState.InProgress, BowlingManager.Instance.CurrentGameState);
            Screen("Playing: GameMusic at volume 0.50", " pin: lane ");

            // With the ball and DestroyPins objects inactive, speed is sampled at 5 s (1.25), at
            // 45 s (3) and at 55 s, where it must still be 3.
            Find<BowlingBall>().gameObject.SetActive(false);
            Find<DestroyPins>().gameObject.SetActive(false);
            Do("wait 5");
            Assert.Equal(1.25f, BowlingManager.Instance.CurrentGameSpeed);
            Do("wait 40");
            Assert.Equal(3f, BowlingManager.Instance.CurrentGameSpeed);
            Do("wait 10");
            Assert.Equal(3f, BowlingManager.Instance.CurrentGameSpeed);
        }

        [Fact]
        public void BallMovesOneLaneAtATimeWithinTheOuterLanes()
        {
            // Wait 1 ends inside the six-second countdown, so these moves must leave the ball in
            // the middle lane.
            Do("click Play", "wait 1", "key A", "click Left", "wait 0.2");
            Screen("Ball: lane MID, z 0.00");
            Do("wait 5");
            // Lanes sit at z 2, 0 and -2; a second move towards an outer lane keeps the ball where
            // it is.
            foreach (var (input, lane) in new[] { ("key A", "LEFT, z 2.00"), ("key A", "LEFT, z 2.00"), ("key L", "MID, z 0.00"), ("click Right", "RIGHT, z -2.00"), ("click Right", "RIGHT, z -2.00"), ("click Left", "MID, z 0.00") })
            {
                Do(input, "wait 0.2");
                Screen("Ball: lane " + lane);
            }
            Do("click Right", "wait 0.2");
            // A new game sets the ball back to the middle from the right lane.
            BowlingManager.Instance.StartNewGame();
            Do("wait 0.2");
            Screen("Ball: lane MID, z 0.00");
        }

        [Fact]
        public void LightPinsScoreAndDarkPinsAreRemovedAtTheBoundary()
        {
            StartRound();
            // Two white pins in the ball's lane score 10 each, giving 20.
            Pins first = SpawnPin(true, 1.5f, 0), second = SpawnPin(true, 1.8f, 0);
            Do("wait 0.6");
            Assert.False(first || second);
            Screen("Score: 20");
            Pins dark = SpawnPin(false, -2, Scenes.LaneWidth);
            Do("wait 0.5");
            Assert.False(dark);
            Assert.Equal(GameState.InProgress, BowlingManager.Instance.CurrentGameState);
        }

        [Fact]
        public void GameOverShowsTheWinningOrTheLostPanel()
        {
            // One white pin scores 10, then a dark pin in the ball's lane ends the game; the
            // winning panel is absent at once and shown 2 s later with best 10 stored.
            StartRound();
            SpawnPin(true, 1.5f, 0);
            Do("wait 0.6");
            SpawnPin(false, 1.5f, 0);
            Do("wait 0.6");
            Assert.Equal(GameState.Finished, BowlingManager.Instance.CurrentGameState);
            Assert.DoesNotContain("WinningPanel", Commands.Show());
            Do("wait 2");
            Screen("WonScore: 10", "WonBest: 10");
            Assert.Equal(10, PlayerPrefs.GetInt(Utility.SCORE));

            // Restart plus the countdown starts a new round; a white pin placed off the ball's
            // lane ends it with score 0, so the lost panel shows and best stays 10.
            Do("click Restart", "wait 6.1");
            SpawnPin(true, -2, Scenes.LaneWidth);
            Do("wait 2.6");
            Screen("LostScore: 0", "LostBest: 10");
            Assert.DoesNotContain("WinningPanel", Commands.Show());
            Assert.Equal(10, PlayerPrefs.GetInt(Utility.SCORE));
        }

        [Fact]
        public void RestartHomeAndLeaveEndTheRound()
        {
            StartRound();
            SpawnPin(false, 1.5f, 0);
            // Wait 2.6 lets the end panel appear before Restart is clicked.
            Do("wait 2.6", "click Restart", "wait 0.1");
            Screen("Score: 0", "Timer: 5");
            Assert.Equal(GameState.GameStarting, BowlingManager.Instance.CurrentGameState);
            Assert.DoesNotContain("LostPanel", Commands.Show());

            Do("wait 6");
            SpawnPin(false, 1.5f, 0);
            Do("wait 2.6", "click Home", "wait 0.1");
            AtTheMenu();

            StartRound();
            Do("key Escape", "click Leave", "wait 0.1");
            AtTheMenu();

            // The same leave is repeated with the sounds manager destroyed, and must still unload
            // the level.
            StartRound();
            Do("key Escape");
            LeftWithoutSoundsManager("click Leave");

            // A fresh start comes before the last case, which leaves by Home from the end panel,
            // again without a sounds manager.
            Start();
            StartRound();
            SpawnPin(false, 1.5f, 0);
            Do("wait 2.6");
            LeftWithoutSoundsManager("click Home");
        }

        [Fact]
        public void PauseStopsTimeAndResumesAfterACountdown()
        {
            StartRound();
            Do("key Escape");
            // Pausing freezes time, yet the SFX slider still stores its value.
            Assert.Equal(0, Time.timeScale);
            Screen("PausePanel");
            Do("slide SFX 30");
            Assert.Equal(30, PlayerPrefs.GetInt(Utility.GAME_SFX));
            // The resume countdown runs while timeScale is still 0; after 4.1 s in all time runs
            // again.
            Do("click Resume", "wait 0.5");
            Screen("Timer: 3");
            Assert.Equal(0, Time.timeScale);
            Do("wait 3.6");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameState.InProgress, BowlingManager.Instance.CurrentGameState);

            Do("click Pause");
            Assert.Equal(GameState.Paused, BowlingManager.Instance.CurrentGameState);
            // Losing focus after resuming pauses the round again.
            Do("click Resume", "wait 4.1", "focus off");
            Assert.Equal(GameState.Paused, BowlingManager.Instance.CurrentGameState);
            Screen("PausePanel");
        }

        [Fact]
        public void EffectsPlayAtTheirVolumeAndAreRemovedAfterTheirLength()
        {
            Do("click Settings", "slide SFX 50", "click Close");
            // Closing settings leaves a click sound at the 50 % SFX volume, 0.5.
            var click = Find<AudioSource>("Sound");
            Assert.True(click.isPlaying);
            Assert.Equal("ButtonClick", click.clip.name);
            Assert.Equal(0.5f, click.volume);
            Do("wait 1.1");
            // The sound object lives past 1.1 s and is gone by 1.3 s; Assert.False relies on a
            // destroyed object converting to false.
            Assert.True(click);
            Do("wait 0.2");
            Assert.False(click);
        }

        [Fact]
        public void SpawnerTiesTheFirstTwoPrefabsToTheirLanes()
        {
            Do("click Play", "wait 0.1");
            // Spawning is random, so 100 spawns are taken before checking lane positions.
            for (int i = 0; i < 100; i++)
            {
                Spawner.Instance.SpawnPins();
            }
            var pins = Host.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Pins>() != null).ToList();
            Assert.All(pins.Where(pin => pin.name == "WhitePin"), pin => Assert.NotEqual(0, pin.transform.position.z));
            Assert.All(pins.Where(pin => pin.name == "MiddleWhitePin"), pin => Assert.Equal(0, pin.transform.position.z));
            // At least one dark pin must have come in the middle lane.
            Assert.Contains(pins, pin => pin.name == "DarkPin" && pin.transform.position.z == 0);
        }

        private void Start()
        {
            Host.Reset();
            // PrefsFile is set after Reset and before Scenes.Start, so the scenes start against
            // this test's file.
            Host.PrefsFile = prefs;
            Scenes.Start();
        }

        private static void StartRound()
        {
            // 6.1 s covers the six-step countdown with a margin.
            Do("click Play", "wait 6.1");
            Assert.Equal(GameState.InProgress, BowlingManager.Instance.CurrentGameState);
        }

        private static void LeftWithoutSoundsManager(string click)
        {
            UnityEngine.Object.Destroy(SoundsManager.Instance.gameObject);
            // Destroy only queues the object for the end of the frame, so the first wait lets it
            // go before the click.
            Do("wait 0.1", click, "wait 0.1");
            Assert.Null(Find<BowlingManager>());
        }

        private static void AtTheMenu()
        {
            Assert.Null(Find<BowlingManager>());
            Screen("Playing: MenuMusic");
            // Pausing leaves timeScale at 0, so reaching the menu must set it back to 1.
            Assert.Equal(1, Time.timeScale);
        }

        /// <summary>
        /// Has the spawner spawn pins until one of the wanted colour comes, sets the others aside
        /// and puts that one at x, z.
        /// </summary>
        private static Pins SpawnPin(bool white, float x, float z)
        {
            // No cap: the loop ends only when the spawner yields the wanted colour.
            while (true)
            {
                Spawner.Instance.SpawnPins();
                // Find returns the last created pin, which is the one just spawned.
                Pins pin = Find<Pins>();
                if (pin.IsWhitePin == white)
                {
                    pin.transform.position = new Vector3(x, 0, z);
                    return pin;
                }
                // Rejected pins are made inactive, not destroyed, so they stay in the host's
                // objects but leave play.
                pin.gameObject.SetActive(false);
            }
        }

        private static void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                // Any text Execute returns counts as a failure.
                Assert.Equal("", Commands.Execute(line));
            }
        }

        private static void Screen(params string[] expected)
        {
            // The screen is read once and every part must appear in it.
            string screen = Commands.Show();
            foreach (string part in expected)
            {
                Assert.Contains(part, screen);
            }
        }

        private static T Find<T>(string name = null) where T : Component
        {
            // A null name matches any object, inactive ones included; LastOrDefault prefers the
            // newest match and yields null when none has the component.
            return Host.Objects.Where(o => name == null || o.name == name).Select(o => o.GetComponent<T>()).LastOrDefault(found => found != null);
        }
    }
}
