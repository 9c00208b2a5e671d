/*
 * Keeps the in-game HUD moving: it scrolls the floor texture every frame at a rate scaled by the
 * game speed, and animates the score text toward each new total. BowlingManager's new-game event
 * resets both the scroll offset and the displayed score to zero. Score updates arrive through
 * OnPinCollected, which restarts a short coroutine each time.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DualBowling
{
    public class BowlingUIManager : MonoBehaviour
    {
        public static BowlingUIManager Instance;

        [SerializeField] private Material FloorMaterial;
        [SerializeField] private float ScrollSpeed = 3f;
        /// <summary>
        /// Accumulated texture offset; only its y component changes, so the floor scrolls along one
        /// axis.
        /// </summary>
        private Vector2 FloorOffset;

        [SerializeField] private TextMeshProUGUI ScoreText;
        private Coroutine ScoreLerp;
        private void Awake()
        {
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            OnNewGameStarted();
            BowlingManager.NewGameStartedEvent += OnNewGameStarted;
        }

       
        public void OnNewGameStarted()
        {
            FloorOffset = Vector2.zero;
            ScoreText.text = "0";
        }

        // Update is called once per frame
        void Update()
        {
            OffsetFloor();
        }

        public void OnPinCollected(int ScoreToUpdate)
        {
            // A running animation is stopped first, so the new one starts from whatever
            // intermediate value is currently on screen.
            if (ScoreLerp != null)
            {
                StopCoroutine(ScoreLerp);
            }
            ScoreLerp = StartCoroutine(IE_LerpScoreText(ScoreToUpdate));
        }

        IEnumerator IE_LerpScoreText(int TargetScore)
        {
            // The starting value is read back from the label, so the text must always hold a plain
            // integer; OnNewGameStarted's "0" keeps that true.
            int CurrentScore = int.Parse(ScoreText.text);
            float ElapsedTime = 0;

            while(ElapsedTime <= 0.25f)
            {
                // Eases over 0.25 seconds with the fraction truncated by the int cast: going from
                // 10 to 20 with 0.1 s elapsed shows (int)(10 + 10 × 0.4) = 14.
                ScoreText.text = ((int)Mathf.Lerp(CurrentScore, TargetScore, ElapsedTime / 0.25f)).ToString();
                ElapsedTime += Time.deltaTime;
                yield return null;
            }

            // The loop can exit before the fraction reaches 1, so the exact target is written at
            // the end.
            ScoreText.text = TargetScore.ToString();
        }
        private void OffsetFloor()
        {
            // With ScrollSpeed 3 and game speed 1, a 60 fps frame adds about 0.05 to the offset;
            // the value keeps growing until a new game resets it.
            FloorOffset.y += Time.deltaTime * ScrollSpeed * BowlingManager.Instance.CurrentGameSpeed;
            FloorMaterial.SetTextureOffset("_MainTex", FloorOffset);
        }

        private void OnDestroy()
        {
            BowlingManager.NewGameStartedEvent -= OnNewGameStarted;
        }
    }
}
