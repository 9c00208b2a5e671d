/*
 * Turns player input into ball moves: the A and L keys and two on-screen buttons each call
 * BowlingManager.MoveBall, with true meaning left and false meaning right.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DualBowling
{
    public class PlayerInput : MonoBehaviour
    {
        public Button BTN_LeftInput, BTN_RightInput;
        public bool pressed;
        private Vector3 touchStartPos;
        private float touchDif;
        private readonly KeyCode LeftInput = KeyCode.A;
        private readonly KeyCode RightInput = KeyCode.L;
        private readonly float TouchDrag = 30;

        private void Start()
        {
            BTN_LeftInput.onClick.AddListener(OnLeftInput);
            BTN_RightInput.onClick.AddListener(OnRightInput);
        }

        private void Update()
        {
            // Keys are only checked while the game is in progress; the button listeners added in
            // Start are not state-checked here.
            if (BowlingManager.Instance.CurrentGameState == GameState.InProgress)
            {
                if (Input.GetKeyDown(LeftInput))
                {
                    OnLeftInput();
                }

                if (Input.GetKeyDown(RightInput))
                {
                    OnRightInput();
                }
            }
            
        }

        private void OnLeftInput()
        {
            BowlingManager.Instance.MoveBall(true);
        }

        private void OnRightInput()
        {
            BowlingManager.Instance.MoveBall(false);
        }
    }
}
