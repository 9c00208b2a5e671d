/*
 * Runs the pause panel and its audio and vibration settings. Init loads the stored values into the
 * controls before Start attaches any change listeners, so filling in the sliders does not write
 * settings straight back. Pausing, through the pause button or the Escape key, only happens while
 * the game is in progress and goes through BowlingManager.OnGamePaused. Closing the panel resumes
 * the game with OnUnpause. Slider and vibration changes are passed to SettingsHandler, which is
 * expected to store them under the keys in Utility.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DualBowling
{
    public class PauseMenu : MonoBehaviour
    {
        public static PauseMenu Instance;
        [SerializeField] private GameObject PausePanel;
        [SerializeField] private Button BTN_Pause;
        [SerializeField] private Button[] CloseButtons;

        [SerializeField] private Slider MusicSlider;
        [SerializeField] private Slider SFXSlider;
        [SerializeField] private Button Vibrations;
        [SerializeField] private TextMeshProUGUI VibrationStatus;
        [SerializeField] private Button BTN_LeaveGame;

        private void Awake()
        {
            Instance = this;
        }

        void Init()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch reads zeros for
            // all three values.
            int TmpMusic = PlayerPrefs.GetInt(Utility.GAME_SOUND);
            int TmpSfx = PlayerPrefs.GetInt(Utility.GAME_SFX);
            int TmpVibrations = PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS);

            // When music and SFX are both zero, the controls show full volume and vibrations on
            // instead; this does not write anything to PlayerPrefs.
            if(TmpMusic == 0 && TmpSfx == 0)
            {
                TmpSfx = 100;
                TmpMusic = 100;
                TmpVibrations = 1;
            }

            MusicSlider.value = TmpMusic;
            SFXSlider.value = TmpSfx;
            VibrationStatus.text = (TmpVibrations == 0) ? "Off" : "On";

            BTN_LeaveGame.onClick.AddListener(OnLeaveClicked);
        }

        void Update()
        {
            // The active-panel check stops Escape from pausing again while the panel is open;
            // Escape does not close it.
            if(Input.GetKeyDown(KeyCode.Escape) && !PausePanel.activeInHierarchy)
            {
                OnPauseButtonClicked();
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Init must run before the slider listeners below are added; otherwise setting the
            // slider values would call SettingsHandler.
            Init();
            PausePanel.SetActive(false);
            BTN_Pause.onClick.AddListener(OnPauseButtonClicked);
            
            foreach(Button btn in CloseButtons)
            {
                btn.onClick.AddListener(OnCloseButtonClicked);
            }

            MusicSlider.onValueChanged.AddListener((float x) => { OnSoundsChanged(); });
            SFXSlider.onValueChanged.AddListener((float x) => { OnSFXChanged(); });
            Vibrations.onClick.AddListener(OnVibrationsChanged);
        }

        public void OnPauseButtonClicked()
        {
            // Clicks in any other state, such as during the start countdown or after the game
            // ends, are ignored.
            if(BowlingManager.Instance.CurrentGameState == GameState.InProgress)
            {
                if (SoundsManager.Instance)
                {
                    SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
                }
                BowlingManager.Instance.OnGamePaused();
                PausePanel.SetActive(true);
            }
        }

        private void OnCloseButtonClicked()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            PausePanel.SetActive(false);
            BowlingManager.Instance.OnUnpause();
        }


        private void OnSoundsChanged()
        {
            SettingsHandler.Instance.UpdateMusicSettings(MusicSlider.value);
        }

        private void OnSFXChanged()
        {
            SettingsHandler.Instance.UpdateSFXSettings(SFXSlider.value);
        }

        private void OnVibrationsChanged()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            SettingsHandler.Instance.ToggleVibrations();
            // The label is read back from PlayerPrefs after the toggle, so it shows the stored
            // state rather than flipping its own text.
            int TmpVibrations = PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS);
            VibrationStatus.text = (TmpVibrations == 0) ? "Off" : "On";
        }

        private void OnLeaveClicked()
        {
            if (SoundsManager.Instance)
            {
                SoundsManager.Instance.DestroyAllSpawned();
            }
            GameManager.Instance.UnloadScene();
        }
    }
}
