/*
 * Shows the end-of-game result on one of two panels, a winning panel when a new high score was set
 * and a losing panel otherwise. Each path plays a matching sound when a SoundsManager exists. The
 * panel's Home and Restart buttons hand control to GameManager, either unloading the scene or
 * loading a new game. On each new-game event both panels are hidden and their score labels reset,
 * so a stale result is never visible at the start of a round.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DualBowling
{
    public class GameEndUI : MonoBehaviour
    {

        public static GameEndUI Instance;

        [SerializeField] private GameObject GameOverCanvas;
        [SerializeField] private TextMeshProUGUI HeaderText;
        [SerializeField] private TextMeshProUGUI SubHeaderText;
        [SerializeField] private GameObject WinningCanvas;
        [SerializeField] private TextMeshProUGUI Won_GameScore;
        [SerializeField] private TextMeshProUGUI Won_HignScore;
        [SerializeField] private GameObject LostCanvas;
        [SerializeField] private TextMeshProUGUI Lost_GameEndScore;
        [SerializeField] private TextMeshProUGUI BestScore;

        /// <summary>
        /// Arrays let several buttons, such as one on each result panel, share the same handler.
        /// </summary>
        [SerializeField] private Button[] BTN_Home;
        [SerializeField] private Button[] BTN_Restart;
        private void Awake()
        {
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            OnNewGameStarted();
            foreach (Button btn_home in BTN_Home)
            {
                btn_home.onClick.AddListener(OnHomeClicked);
            }
            foreach (Button btn_restart in BTN_Restart)
            {
                btn_restart.onClick.AddListener(OnRestartClicked);
            }
            BowlingManager.NewGameStartedEvent += OnNewGameStarted;
        }

        public void OnNewGameStarted()
        {
            WinningCanvas.SetActive(false);
            LostCanvas.SetActive(false);

            Won_GameScore.text = "0";
            Lost_GameEndScore.text = "0";
            BestScore.text = "0";
        }

        /// <summary>
        /// The caller decides the outcome through NewHighScore; this method only chooses which
        /// panel and sound to show and fills in the labels.
        /// </summary>
        public void OnGameCompleted(bool NewHighScore, float CurrentScore, float HighScore)
        {
            if (NewHighScore)
            {
                // The Unity object check lets the result screen work in a scene without a
                // SoundsManager.
                if (SoundsManager.Instance)
                {
                    SoundsManager.Instance.PlayGameSounds(SoundsManager.BowlingSounds.NewHighScore);
                }
                Won_GameScore.text = CurrentScore.ToString();
                // Shows the larger of the two values, so the label is correct whether or not
                // HighScore has already been updated to the current score.
                Won_HignScore.text = HighScore > CurrentScore ? HighScore.ToString() : CurrentScore.ToString();
                WinningCanvas.SetActive(true);
            }
            else
            {
                if (SoundsManager.Instance)
                {
                    SoundsManager.Instance.PlayGameSounds(SoundsManager.BowlingSounds.GameOver);
                }
                Lost_GameEndScore.text = CurrentScore.ToString();
                BestScore.text = HighScore.ToString();
                LostCanvas.SetActive(true);
            }
        }
        private void OnHomeClicked()
        {
            if (SoundsManager.Instance)
            {
                // Spawned sounds are cleared before the scene is unloaded.
                SoundsManager.Instance.DestroyAllSpawned();
            }
            GameManager.Instance.UnloadScene();
        }

        private void OnRestartClicked()
        {
            GameManager.Instance.LoadNewGameScene();
        }

        private void OnDestroy()
        {
            BowlingManager.NewGameStartedEvent -= OnNewGameStarted;
        }
    }
}
