/*
 * Holds one looping background AudioSource and spawns short-lived sound objects for game and UI
 * effects. For each effect it checks every entry in the matching clip list, instantiates
 * SoundPrefab for each entry whose name matches, scales that entry's volume by the stored SFX
 * setting and schedules the object's destruction. Spawned sources are tracked so DestroyAllSpawned
 * can remove any still alive when a new round starts. The first object to wake claims the static
 * Instance, and only that object clears it on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DualBowling;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Inspector entry tying a game sound name to a clip with its own pitch and a base volume that is
/// multiplied by the SFX setting.
/// </summary>
[Serializable]
public class BowlingClips
{
    public SoundsManager.BowlingSounds Name;
    public SoundsManager.SoundType Type;
    public AudioClip audioClip;
    public float Pitch = 1;
    public float Volume = 1;
}

[Serializable]
public class AppClips
{
    public SoundsManager.AppSounds Name;
    public SoundsManager.SoundType Type;

    public AudioClip audioClip;
    public float Pitch = 1;
    public float Volume = 1;
}



public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance;
    
    public enum SoundType
    {
        SFX,
        BGMusic
    }

    public enum BowlingSounds
    {
        PinCollected,
        PlayerKilled,
        NewHighScore,
        GameOver
    }

    public enum AppSounds
    {
        ButtonClick
    }

    private void Awake()
    {
        // Later SoundsManager objects leave Instance and its source set-up untouched.
        if (Instance == null)
        {
            Instance = this;
            // Uses the AudioSource on this object; without one backgroundSound keeps its Inspector
            // value.
            if (gameObject.TryGetComponent(out AudioSource source))
            {
                // An AudioSource on this object replaces whatever the Inspector field held.
                backgroundSound = source;
            }
            backgroundSound.loop = true;
        }
    }

    [SerializeField] private List<BowlingClips> BowlingClips;
    [SerializeField] private List<AppClips> AppClips;


    [SerializeField] private GameObject SoundPrefab;

    [SerializeField] private AudioClip backGroundMusic;

    [SerializeField] private AudioSource backgroundSound;

    /// <summary>
    /// Upper bound for music volume; the 0 to 100 setting scales it linearly.
    /// </summary>
    [SerializeField] public float MaxBackgroundVolume = 0.5f;

    public AudioSource BackgroundSound
    {
        get { return backgroundSound; }
        set { backgroundSound = value; }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Lists every spawned effect source. Entries destroyed by ClearAudio stay in the list until
    /// DestroyAllSpawned, which skips them because destroyed Unity objects compare equal to null.
    /// </summary>
    private List<AudioSource> SpawnedSoundPrefabs = new List<AudioSource>();

    private void Start()
    {
        SetMusicVolume();
    }


    public void SetMusicVolume()
    {
        // With no stored setting GetInt returns 0, so the music is silent until a value is saved.
        float MusicVolume = PlayerPrefs.GetInt(Utility.GAME_SOUND) / 100f;
        backgroundSound.volume = MaxBackgroundVolume * MusicVolume;
    }

    public void PlayBackgroundMusic(AudioClip clip)
    {
        backgroundSound.Stop();
        backgroundSound.clip = clip;
        backgroundSound.Play();
    }

    public void PlayGameSounds(BowlingSounds clip)
    {
        float SFXVolume = PlayerPrefs.GetInt(Utility.GAME_SFX) / 100f;

        // Every matching entry plays, so duplicate names play together, and a name with no entry
        // plays nothing.
        foreach (BowlingClips E in BowlingClips)
        {
            if (E.Name == clip)
            {
                GameObject NewSound = Instantiate(SoundPrefab);
                var AudioSource = NewSound.GetComponent<AudioSource>();
                AudioSource.clip = E.audioClip;
                AudioSource.volume = E.Volume * SFXVolume;
                AudioSource.pitch = E.Pitch;
                AudioSource.Play();
                SpawnedSoundPrefabs.Add(AudioSource);
                // Destroyed one second after the clip's length, counted in scaled time, so a pause
                // holds the object longer.
                StartCoroutine(ClearAudio(NewSound, E.audioClip.length + 1));
            }
        }
    }

    public void PlaySound(AppSounds clip)
    {
        float SFXVolume = PlayerPrefs.GetInt(Utility.GAME_SFX) / 100f;
        foreach (AppClips E in AppClips)
        {
            if (E.Name == clip)
            {
                GameObject NewSound = Instantiate(SoundPrefab);
                var AudioSource = NewSound.GetComponent<AudioSource>();
                AudioSource.clip = E.audioClip;
                AudioSource.volume = E.Volume * SFXVolume;
                AudioSource.pitch = E.Pitch;
                AudioSource.Play();
                SpawnedSoundPrefabs.Add(AudioSource);
                StartCoroutine(ClearAudio(NewSound, E.audioClip.length + 1));
            }
        }
    }

    private void DestroyAudioSource(AudioSource source)
    {
        SpawnedSoundPrefabs.Remove(source);
        Destroy(source.gameObject);
    }

    public void DestroyAllSpawned()
    {
        foreach (AudioSource source in SpawnedSoundPrefabs)
        {
            if (source != null)
            {
                Destroy(source.gameObject);
            }
        }
        // Cleared after the loop, since a List cannot be changed while foreach walks it.
        SpawnedSoundPrefabs.Clear();
    }
    private IEnumerator ClearAudio(GameObject Prefab, float Delay)
    {
        yield return new WaitForSeconds(Delay);
        Destroy(Prefab.gameObject);
    }
}
