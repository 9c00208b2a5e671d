/*
 * Moves a pin along its local x axis each frame at MovementSpeed times the manager's game speed,
 * and reacts when the ball touches it. A white pin that touches the ball adds to the score and is
 * destroyed; any other pin ends the game. Start subscribes to GameCompletedEvent, OnDestroy
 * removes the handler, and completion sets the pin's own speed to 0.
 */
using UnityEngine;

namespace DualBowling
    {
        public class Pins : MonoBehaviour
        {
            [SerializeField] private bool WhitePin;

            /// <summary>
            /// The sign sets the direction; for example, -3 at game speed 2 over a 0.02 s frame
            /// moves -0.12 along x.
            /// </summary>
            [SerializeField] private float MovementSpeed =-3f;

            
            /// <summary>
            /// Sums the signed per-frame moves, so with a negative speed it grows more negative.
            /// </summary>
            public float DistanceTravelled;

            public bool IsWhitePin
            {
                get { return WhitePin; }
            }


            void Start()
            {
                BowlingManager.GameCompletedEvent += OnGameCompleted;
            }

            void Update()
            {
                var distance = MovementSpeed * BowlingManager.Instance.CurrentGameSpeed * Time.deltaTime;
                // Translate defaults to the pin's local space.
                transform.Translate(distance * new Vector3(1,0,0));

                DistanceTravelled += distance;
            }

            private void OnGameCompleted()
            {
                MovementSpeed = 0;
            }

            private void OnDestroy()
            {
                BowlingManager.GameCompletedEvent -= OnGameCompleted;
            }

            private void OnTriggerStay(Collider other)
            {
                // After the game ends, touching the ball no longer scores or kills.
                if (BowlingManager.Instance.CurrentGameState == GameState.Finished)
                {
                    return;
                }
                if (other.GetComponent<BowlingBall>() != null)
                {
                    if (WhitePin)
                    {
                        if (SoundsManager.Instance)
                        {
                            SoundsManager.Instance.PlayGameSounds(SoundsManager.BowlingSounds.PinCollected);
                        }
                        BowlingManager.Instance.OnPinCollected();
                        Destroy(gameObject);
                    }
                    else
                        BowlingManager.Instance.OnPlayerDead(gameObject);
                }
            }


        }
    }
