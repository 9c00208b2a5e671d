/*
 * Holds shared settings: PlayerPrefs keys, tuning values for ball rotation, scoring and delays,
 * the main menu scene name, and the random level choice. GameState and E_BallPosition are declared
 * alongside.
 */
using UnityEngine;

namespace DualBowling
{
    public class Utility : MonoBehaviour
    {
        public const string GAME_SOUND = "gamesound";
        public const string GAME_SFX = "sfx";
        public const string GAME_VIBRATIONS = "gamevibrations";

        public static float BallRotationSpeed = 600;
        public static int PinCollectionPoints = 10;
        public static float ScoreMultiplier = 0.1f;

        public static string SCORE = "Score";
        public static int GameStartDelay = 5;

        public static int UnpauseDelay = 3;


        public static string MAIN_MENU = "SCENE_MAINMENU";


        public static GameLevel RandomLevel = GameLevel.SCENE_HIPPO;

        /// <summary>
        /// Numbering starts at 1 so that the values match the range drawn in GenerateRandomLevel.
        /// </summary>
        public enum GameLevel
        {
            SCENE_HIPPO=1,
            SCENE_LION,
            SCENE_DONKEY
        }

        public static GameLevel GenerateRandomLevel()
        {
            // Random.Range(1, 4) gives 1, 2 or 3, which covers all three levels; the result is
            // also stored in RandomLevel.
            RandomLevel = (GameLevel)Random.Range(1, 4);
            return RandomLevel;
        }
    }
}

public enum GameState
{
    None,
    GameStarting,
    InProgress,
    Paused,
    Finished
}

public enum E_BallPosition
{
    LEFT,
    MID,
    RIGHT
}
