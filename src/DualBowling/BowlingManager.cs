/*
 * Runs one bowling round: it resets state, counts down, then spawns pins and ramps the game speed
 * until a pin ends the game and a high score is saved. StartNewGame resets and raises
 * NewGameStartedEvent. IE_GameStartDelay then counts down in real time, and its callback switches
 * to InProgress and starts the spawn and speed coroutines. Pins and the kill zone report back
 * through OnPinCollected and OnPlayerDead; the death path stops all coroutines, blinks the pin
 * and, two seconds later, raises GameCompletedEvent and passes the scores to the end screen. Balls
 * and pins read CurrentGameState and CurrentGameSpeed each frame through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DualBowling
{
    public class BowlingManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no duplicate check, so the last manager to wake is the one
        /// everything reads.
        /// </summary>
        public static BowlingManager Instance;

        public GameState CurrentGameState;

        [SerializeField]
        private BowlingBall Ball;

        [SerializeField] private Texture[] BowlingBallTextures;
        [SerializeField] private int MinSpawnTime, MaxSpawnTime;

        [SerializeField] private int SpeedIncreaseDelay;

        /// <summary>
        /// CurrentGameSpeed begins at StartGameSpeed and GameSpeedMultiplier is added, not
        /// multiplied, once every SpeedIncreaseDelay seconds.
        /// </summary>
        [SerializeField] private float StartGameSpeed, MaxGameSpeed, GameSpeedMultiplier;

        [SerializeField] private float BlinkDelay;

        [SerializeField] private float MaxVolume;

        [SerializeField] private GameObject TimerPanel;
        [SerializeField] private TextMeshProUGUI TimerText;

        [SerializeField] private int CurrentPlayerScore;
        public delegate void OnGameCompleted();

        /// <summary>
        /// Invoke on these static delegates throws when no handler is attached, so a subscriber
        /// must be registered before they are raised.
        /// </summary>
        public static OnGameCompleted GameCompletedEvent;

        public delegate void OnStartNewGame();

        public static OnStartNewGame NewGameStartedEvent;

        private float currentGameSpeed;

        public float CurrentGameSpeed
        {
            get { return currentGameSpeed; }
            private set { currentGameSpeed = value; }
        }

        /// <summary>
        /// Handle to the running countdown, so pause and focus loss can stop just that coroutine.
        /// </summary>
        private Coroutine StartDelay;

        void Awake()
        {
            Instance = this;
        }

        public Texture GetRandomBowlingTexture()
        {
            // Random.Range with int arguments excludes the upper bound, giving an index from 0 to
            // Length-1; an empty array throws.
            return BowlingBallTextures[Random.Range(0, BowlingBallTextures.Length)];
        }

        void Start()
        {
            StartNewGame();
        }

        //Resets all internal variables, Game Speed, timertext, Game Score etc
        private void ResetState()
        {
            SetGameState(GameState.GameStarting);
            CurrentGameSpeed = StartGameSpeed;
            CurrentPlayerScore = 0;

            StopCoroutines();

            // Clears the countdown digits left from an earlier round.
            TimerText.text = "";
        }


        //Sets Game state to newGameState
        public void SetGameState(GameState newGameState)
        {
            CurrentGameState = newGameState;
            GameFlow();
        }

        private void GameFlow()
        {
            switch (CurrentGameState)
            {
                case GameState.None:
                    break;
                case GameState.GameStarting:
                    break;
                case GameState.InProgress:
                    break;
                case GameState.Paused:
                    break;
                case GameState.Finished:
                    break;
            }
        }

        #region StartMethods

        /// <summary>
        /// Resets the game and starts a new one after a countdown
        /// </summary>
        public void StartNewGame()
        {
            // A Unity object that is missing or destroyed tests false, so sound cleanup is skipped
            // when no SoundsManager exists.
            if (SoundsManager.Instance)
            {
                SoundsManager.Instance.DestroyAllSpawned();
            }
            

            StopCoroutines();
            ResetState();

            SetGameState(GameState.GameStarting);
            BowlingUIManager.Instance.OnNewGameStarted();
            NewGameStartedEvent.Invoke();
            TimerPanel.SetActive(true);
            // The countdown waits in real time, so it keeps ticking while timeScale is 0.
            StartDelay = StartCoroutine(IE_GameStartDelay(Utility.GameStartDelay, (finished) =>
            {
                if (finished)
                {
                    TimerPanel.SetActive(false);
                    SetSounds();
                    // Resets timeScale, which OnGamePaused sets to 0.
                    Time.timeScale = 1;
                    SetGameState(GameState.InProgress);
                    CurrentGameSpeed = StartGameSpeed;

                    // Both coroutines run until StopCoroutines is called in OnPlayerDead,
                    // StartNewGame or OnDestroy.
                    StartCoroutine(SpawnPins());
                    
                    StartCoroutine(IncreaseGameSpeed());

                    if (SoundsManager.Instance)
                    {
                        SoundsManager.Instance.BackgroundSound.Play();
                    }
                }
            }));
        }

        /// <summary>
        /// Small Delay to allow players to start or move the ball before hitting the pins
        /// </summary>
        private IEnumerator SpawnPins()
        {
            // The state check skips spawning if the game left InProgress during this scaled-time
            // wait.
            yield return new WaitForSeconds(0.2f);
            if (IsGameInProgress())
            {
                Spawner.Instance.SpawnPins();
            }
        }

        /// <summary>
        /// Kept incremental speed increases
        /// </summary>
        private IEnumerator IncreaseGameSpeed()
        {
            // Example with StartGameSpeed 1, GameSpeedMultiplier 0.25 and MaxGameSpeed 1.9: the
            // speed goes 1.25, 1.5, 1.75, then 2.0, and the chain ends there, so the final step
            // can pass MaxGameSpeed. A pause freezes this scaled-time wait.
            yield return new WaitForSeconds(SpeedIncreaseDelay);

            CurrentGameSpeed += GameSpeedMultiplier;
            // Each step starts a fresh coroutine instead of looping inside this one.
            if (CurrentGameSpeed < MaxGameSpeed)
                StartCoroutine(IncreaseGameSpeed());
            else
            {
                StopCoroutine(IncreaseGameSpeed());
            }
        }

        /// <summary>
        /// Toggles the bowlingball position, left or right
        /// </summary>
        public void MoveBall(bool Left)
        {
            // Input is ignored during the countdown, while paused and after death.
            if (!IsGameInProgress()) return;
            if (Left)
                Ball.OnLeftInput();
            else
                Ball.OnRightInput();
        }

        #endregion

        /// <summary>
        /// Called when a dark pin has been hit or a white pin was missed
        /// </summary>
        public void OnPlayerDead(GameObject PinThatKilled)
        {
            if (SoundsManager.Instance)
            {
                SoundsManager.Instance.PlayGameSounds(SoundsManager.BowlingSounds.PlayerKilled);
            }
            // Stopping everything first ends the spawning and the speed ramp before the death
            // sequence starts its own coroutines.
            StopCoroutines();
            StartCoroutine(IE_OnPlayerKilled(PinThatKilled));
        }

        /// <summary>
        /// small delay before calling the gameover method
        /// </summary>
        private IEnumerator IE_OnPlayerKilled(GameObject PinThatKilled)
        {
            // Zero speed halts the pins and the ball's spin, since both scale their motion by
            // CurrentGameSpeed.
            CurrentGameSpeed = 0;
            // The blink keeps rescheduling itself until the next StopCoroutines call.
            StartCoroutine(BlinkPin(PinThatKilled));
            // Finished makes the pin and kill-zone triggers ignore further contact, so the same
            // overlap does not restart this sequence.
            SetGameState(GameState.Finished);

            if (SoundsManager.Instance)
            {
                SoundsManager.Instance.BackgroundSound.Stop();
            }
            yield return new WaitForSeconds(2f);
            // Compared with the stored best before saving, so a score equal to it is not a new
            // high score.
            bool NewHighScore = CurrentPlayerScore > PlayerSavedHighScore();

            GameCompletedEvent.Invoke();
            // The saved best read here is still the old value, because SetNewHighScore runs
            // afterwards.
            GameEndUI.Instance.OnGameCompleted(NewHighScore, CurrentPlayerScore, PlayerSavedHighScore());
            if (NewHighScore)
            {
                SetNewHighScore(CurrentPlayerScore);
            }

        }
        
        
        private int PlayerSavedHighScore()
        {
            // Defaults to 0 when nothing is saved, so any positive first score becomes the high
            // score.
            return PlayerPrefs.GetInt(Utility.SCORE,0);
        }
        
        /// <summary>
        /// Sets the requested score as a new high score
        /// </summary>
        private void SetNewHighScore(int score)
        {
            PlayerPrefs.SetInt(Utility.SCORE,score);
        }

        /// <summary>
        /// Blinks the pin that killed the player in a tempo of BlinkDelay
        /// </summary>
        private IEnumerator BlinkPin(GameObject Pin)
        {
            yield return new WaitForSeconds(BlinkDelay);
            // Toggles the pin's visibility every BlinkDelay seconds.
            Pin.SetActive(!Pin.activeInHierarchy);
            StartCoroutine(BlinkPin(Pin));
        }

        /// <summary>
        /// Called when a bright pin has hit the Ball
        /// </summary>
        public void OnPinCollected()
        {
            // Adds a fixed Utility.PinCollectionPoints per pin and passes the new total to the UI.
            CurrentPlayerScore += Utility.PinCollectionPoints;
            BowlingUIManager.Instance.OnPinCollected(CurrentPlayerScore);
        }
        /// <summary>
        /// One real-time one-second wait reused by every countdown tick; it ignores timeScale.
        /// </summary>
        private readonly WaitForSecondsRealtime waitForSeconds = new WaitForSecondsRealtime(1f);
        /// <summary>
        /// Returns true if the Game is in Progress
        /// </summary>
        private bool IsGameInProgress()
        {
            return CurrentGameState == GameState.InProgress;
        }

        /// <summary>
        /// Called when the game is Paused
        /// </summary>
        public void OnGamePaused()
        {
            // Stops a countdown that is still running, so its callback cannot resume play behind
            // the pause menu.
            if (StartDelay != null)
            {
                StopCoroutine(StartDelay);
            }
            SetGameState(GameState.Paused);
            Time.timeScale = 0;
            SoundsManager.Instance.BackgroundSound.Pause();
        }

        /// <summary>
        /// Called when the game is unpaused
        /// </summary>
        public void OnUnpause()
        {
            // GameStarting makes MoveBall ignore input until the countdown's callback switches
            // back to InProgress.
            SetGameState(GameState.GameStarting);
            TimerPanel.SetActive(true);
            StartDelay = StartCoroutine(IE_GameStartDelay(Utility.UnpauseDelay, (FinishedWait) =>
            {
                if (FinishedWait)
                {
                    SetGameState(GameState.InProgress);
                    TimerPanel.SetActive(false);
                    Time.timeScale = 1;
                    SoundsManager.Instance.BackgroundSound.Play();
                }
            }));
        }

        /// <summary>
        /// Small Delay before the game starts/Unpauses
        /// </summary>
        private IEnumerator IE_GameStartDelay(int delayTime, System.Action<bool> FinishedDelay = null)
        {
            // Counts down inclusively: delayTime 3 shows 3, 2, 1 and 0, about four real seconds,
            // before the callback gets true.
            while (delayTime >= 0)
            {
                TimerText.text = delayTime.ToString();
                delayTime--;
                yield return waitForSeconds;
            }

            // A null FinishedDelay throws here; both callers pass one.
            FinishedDelay.Invoke(true);
        }

        public void SetSounds()
        {
            // The setting is stored as 0 to 100 and divided by 100f to avoid integer division; for
            // example, 80 with MaxVolume 0.5 gives 0.4.
            float MusicVolume = PlayerPrefs.GetInt(Utility.GAME_SOUND) / 100f;

            if (SoundsManager.Instance)
            {
                SoundsManager.Instance.BackgroundSound.volume = MaxVolume * MusicVolume;
            }
        }

        private void OnDestroy()
        {
            StopCoroutines();
        }

        /// <summary>
        /// Called when the Application losses focus, checks if the game is unpaused, then opens up the pausemenu
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            // Only an in-progress game pauses itself on focus loss; countdowns, pauses and
            // finished games are left as they are.
            if (CanPauseGame())
            {
                if (!focus)
                {
                    if (StartDelay != null)
                    {
                        StopCoroutine(StartDelay);
                    }

                    PauseMenu.Instance.OnPauseButtonClicked();
                }
            }
                
        }

        private bool CanPauseGame()
        {
            return CurrentGameState == GameState.InProgress;
        }

        /// <summary>
        /// Stops All the Coroutines In this monobehaviour
        /// </summary>
        private void StopCoroutines()
        {
            StopAllCoroutines();
        }
    }
}
