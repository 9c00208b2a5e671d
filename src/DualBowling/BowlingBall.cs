/*
 * Moves the ball between three lanes along its local z axis and spins it while a round runs.
 * Manager input steps the lane state one slot left or right. TogglePosition turns that state into
 * a target z, and IE_LerpPos eases the ball there over 0.075 seconds, shaped by LerpCurve. Start
 * subscribes to the manager's static new-game and game-completed events: a new game recentres the
 * ball and restarts the spin, and completion stops any move and the spin. OnDestroy removes both
 * handlers so the static delegates drop this ball.
 */
using System.Collections;
using UnityEngine;

namespace DualBowling
    {
        public class BowlingBall : MonoBehaviour
        {
            [SerializeField] private Vector3 StartPos;
            /// <summary>
            /// LeftPos, RightPos and MidPos are local z coordinates for the three lanes; x and y
            /// keep the ball's current values when a target is built.
            /// </summary>
            [SerializeField] private float LeftPos;
            [SerializeField] private float RightPos;
            [SerializeField] private float MidPos;
            [SerializeField] private bool StartLeft;
            [SerializeField] bool isLeft;

            [SerializeField] private E_BallPosition ballPosition;
            public E_BallPosition BallPosition
            {
                get { return ballPosition; }
            }


            private Vector3 TargetPos;

            private bool Rotate;

            [SerializeField] private GameObject Ball;
            [SerializeField] private AnimationCurve LerpCurve;

            [SerializeField] private new Renderer renderer;

            void Start()
            {
                renderer = GetComponent<Renderer>();
                // Relies on BowlingManager.Instance being assigned by this point.
                renderer.material.mainTexture = BowlingManager.Instance.GetRandomBowlingTexture();
                BowlingManager.GameCompletedEvent += OnGameCompleted;
                BowlingManager.NewGameStartedEvent += OnNewGameStarted;
                // Run once here so the ball is centred and spinning even if the first new-game
                // event was raised before this subscription existed.
                OnNewGameStarted();

            }

            private void OnNewGameStarted()
            {
                // Resetting to MID before TogglePosition makes the target MidPos.
                ballPosition = E_BallPosition.MID;
                Rotate = true;
                TogglePosition();
            }

            public void OnLeftInput()
            {
                // Steps one lane left; from LEFT the switch leaves the state unchanged, and
                // TogglePosition then re-targets the same z.
                switch (ballPosition)
                {
                    case E_BallPosition.MID:
                        ballPosition = E_BallPosition.LEFT;
                        break;
                    case E_BallPosition.RIGHT:
                        ballPosition = E_BallPosition.MID;
                        break;
                }

                TogglePosition();
            }


            public void OnRightInput()
            {
                // Steps one lane right; from RIGHT nothing changes and the ball is re-targeted to
                // RightPos.
                switch (ballPosition)
                {
                    case E_BallPosition.LEFT:
                        ballPosition = E_BallPosition.MID;
                        break;
                    case E_BallPosition.MID:
                        ballPosition = E_BallPosition.RIGHT;
                        break;
                }

                TogglePosition();
            }

            public void TogglePosition()
            {
                switch (BallPosition)
                {
                    case E_BallPosition.LEFT:
                        TargetPos = new Vector3(transform.localPosition.x, transform.localPosition.y, LeftPos);
                        break;

                    case E_BallPosition.MID:
                        TargetPos = new Vector3(transform.localPosition.x, transform.localPosition.y, MidPos);
                        break;

                    case E_BallPosition.RIGHT:
                        TargetPos = new Vector3(transform.localPosition.x, transform.localPosition.y, RightPos);
                        break;
                }

                // Starts from the current localPosition, so a move begun during another lerp
                // continues from wherever the ball is.
                StartCoroutine(IE_LerpPos(transform, transform.localPosition, TargetPos,
                    0.075f));
            }

            

            /// <summary>
            /// Example at 60 fps with LerpTime 0.075: the samples are taken at about 0, 0.22, 0.44,
            /// 0.67 and 0.89 of the way, then ElapsedTime passes 0.075, the loop exits and the ball
            /// snaps to End. The transform parameter hides the component's own transform property.
            /// </summary>
            public IEnumerator IE_LerpPos(Transform transform, Vector3 Start, Vector3 End, float LerpTime)
            {
                transform.localPosition = Start;
                float ElapsedTime = 0;
                while (ElapsedTime <= LerpTime)
                {
                    transform.localPosition =
                        Vector3.Lerp(Start, End, LerpCurve.Evaluate((ElapsedTime / LerpTime)));

                    ElapsedTime += Time.deltaTime;
                    yield return null;
                }

                // Snaps exactly to End, because the last sample in the loop is usually short of
                // ratio 1.
                transform.localPosition = End;
            }

            void Update()
            {
                if (Rotate)
                {
                    // Spins about negative z at a rate scaled by the manager's game speed, so the
                    // spin stops when that speed is set to 0.
                    transform.Rotate(Time.deltaTime * Utility.BallRotationSpeed * BowlingManager.Instance.CurrentGameSpeed * new Vector3(0, 0, -1));
                }
            }

            private void OnGameCompleted()
            {
                StopAllCoroutines();
                Rotate = false;
            }

            private void OnDestroy()
            {
                BowlingManager.GameCompletedEvent -= OnGameCompleted;
                BowlingManager.NewGameStartedEvent -= OnNewGameStarted;
            }
        }
    }
