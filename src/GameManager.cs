/*
 * Sets app-wide frame settings at launch and loads or unloads a randomly chosen game level
 * additively. While an async load or unload runs, the loading canvas is shown. The background clip
 * is switched between the game track and the menu track.
 */
using System.Collections;
using DualBowling;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    
    [SerializeField] 
    private AudioClip MainMenuSound, GameBackgroundSound;
    void Awake()
    {
        Instance = this;
       
    }

    public void Start()
    {
        InitApp();
        UIManager.Instance.ToggleLoadingCanvas(false);
    }

    private static void InitApp()
    {
        Application.runInBackground = true;
        // Requests up to 120 frames per second; runInBackground keeps the app updating when focus
        // is lost.
        Application.targetFrameRate = 120;
    }
    
    
    
    public void LoadGameScene()
    {
        // Utility.GenerateRandomLevel is also called inside IE_LoadGameScene, and the scene that
        // loads is named by that second call's result.
        Utility.GenerateRandomLevel();
        StartCoroutine(IE_LoadGameScene());
    }

    public void LoadNewGameScene()
    {
        // Unloads the level named by Utility.RandomLevel before a new one is chosen.
        SceneManager.UnloadSceneAsync(Utility.RandomLevel.ToString());
        LoadGameScene();
    }
    private IEnumerator IE_LoadGameScene()
    {
        SoundsManager.Instance.BackgroundSound.Stop();
        UIManager.Instance.ToggleLoadingCanvas(true);
        var LoadScene = SceneManager.LoadSceneAsync(Utility.GenerateRandomLevel().ToString(),
            LoadSceneMode.Additive);
        // The game clip is assigned but not played here; BowlingManager starts it after its
        // countdown.
        SoundsManager.Instance.BackgroundSound.clip = GameBackgroundSound;
        while (!LoadScene.isDone)
        {
            yield return null;
        }
        UIManager.Instance.ToggleLoadingCanvas(false);
    }

    public void UnloadScene()
    {
        StartCoroutine(IE_UnloadScene());
    }
    private IEnumerator IE_UnloadScene()
    {
        if (SoundsManager.Instance)
        {
            SoundsManager.Instance.BackgroundSound.Play();
        }
        UIManager.Instance.ToggleLoadingCanvas(true);
        var LoadScene = SceneManager.UnloadSceneAsync(Utility.RandomLevel.ToString());
        if (SoundsManager.Instance)
        {
            SoundsManager.Instance.BackgroundSound.clip = MainMenuSound;
        }
        while (!LoadScene.isDone)
        {
            yield return null;
        }
        UIManager.Instance.ToggleLoadingCanvas(false);
        if (SoundsManager.Instance)
        {
            SoundsManager.Instance.BackgroundSound.Play();
        }
        // Resets timeScale, which a pause may have left at 0.
        Time.timeScale = 1;
    }
}
