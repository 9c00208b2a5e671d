/*
 * Makes a shadow follow the ball along its local z axis while the game is in progress.
 */
using UnityEngine;

namespace DualBowling
{
    public class ShadowOffset : MonoBehaviour
    {
        [SerializeField] private GameObject Ball;
        [SerializeField] private Vector3 Offset;

        // Update is called once per frame
        void Update()
        {
            if(BowlingManager.Instance.CurrentGameState == GameState.InProgress)
            {
                // x and y stay at zero; the shadow stops moving when the game leaves InProgress.
                transform.localPosition = new Vector3(0.0f, 0.0f, Ball.transform.localPosition.z);
            }
        }
    }
}
