/*
 * Binds the settings sliders and the vibration button to PlayerPrefs. Each slider change is stored
 * as an int, and a music change also sets the background volume at once. Vibration is a 0/1 flag
 * flipped by the button.
 */
using DualBowling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsHandler : MonoBehaviour
{
    public static SettingsHandler Instance;
    
    [SerializeField] private Slider MusicSlider, SFXSlider;
    [SerializeField] private Button VibrationsButton;
    [SerializeField] private TextMeshProUGUI VibrationStatus;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        
        // Listeners are attached before Init runs, so the values Init writes into the sliders pass
        // through these handlers.
        MusicSlider.onValueChanged.AddListener(delegate
        {
            UpdateMusicSettings(MusicSlider.value);
        });
        SFXSlider.onValueChanged.AddListener(
            delegate
            {
                UpdateSFXSettings(SFXSlider.value);
            });
        VibrationsButton.onClick.AddListener(ToggleVibrations);
        
        Init();
    }

    void Init()
    {
        int musicvolume = PlayerPrefs.GetInt(Utility.GAME_SOUND, 0);
        int sfxVolume = PlayerPrefs.GetInt(Utility.GAME_SFX, 0);
        int vibration = PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS, 0);

        // Both volumes at 0 are taken as first launch, so defaults of 100 and vibration on are
        // shown and stored. A player who set both to 0 gets 100 again next launch.
        if (musicvolume == 0 && sfxVolume == 0)
        {
            sfxVolume = 100;
            musicvolume = 100;
            vibration = 1;
            PlayerPrefs.SetInt(Utility.GAME_VIBRATIONS, vibration);
        }
        
        // Setting a slider's value raises onValueChanged, so on first launch this stores 100 for
        // music and effects and applies the music volume.
        MusicSlider.value = musicvolume;
        SFXSlider.value = sfxVolume;
        VibrationStatus.text = vibration == 0 ? "Off" : "On";
    }

    public void UpdateMusicSettings(float value)
    {
        // The cast truncates, so 55.7 is stored as 55; for the volume, 80 with MaxBackgroundVolume
        // 0.5 gives 0.4.
        PlayerPrefs.SetInt(Utility.GAME_SOUND,(int)value);
        SoundsManager.Instance.BackgroundSound.volume = SoundsManager.Instance.MaxBackgroundVolume * (value / 100);
    }

    public void UpdateSFXSettings(float value)
    {
        // Only stored here; SoundsManager reads it each time an effect is spawned.
        PlayerPrefs.SetInt(Utility.GAME_SFX,(int)value);
    }
    
    public void ToggleVibrations()
    {
        SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
        // Reads the stored flag rather than the label, so the state carries across restarts; any
        // nonzero value counts as on.
        int vibrations = PlayerPrefs.GetInt(Utility.GAME_VIBRATIONS, 0);
        if (vibrations == 0)
        {
            vibrations = 1;
        }
        else
        {
            vibrations = 0;
        }
        PlayerPrefs.SetInt(Utility.GAME_VIBRATIONS,vibrations);
        VibrationStatus.text = vibrations == 0 ? "Off" : "On";
    }
}
