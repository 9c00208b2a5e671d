/*
 * A trigger zone that ends the game when a white pin reaches it and destroys any other pin that
 * enters. Contact is ignored once the game is Finished, so a lingering pin does not restart the
 * death sequence on each physics step.
 */
using UnityEngine;

namespace DualBowling
{
    public class DestroyPins : MonoBehaviour
    {
        private void OnTriggerStay(Collider other)
        {
            if (BowlingManager.Instance.CurrentGameState == GameState.Finished)
            {
                return;
            }
            var Pin = other.GetComponent<Pins>();
            if (Pin != null)
            {
                if (Pin.IsWhitePin)
                {
                    BowlingManager.Instance.OnPlayerDead(other.gameObject);
                }
                else
                    Destroy(other.gameObject);
            }
        }
    }
}
