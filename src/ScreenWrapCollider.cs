/*
 * While the player-tagged collider stays inside this trigger, marks the existing player controller
 * as wrapped.
 */
using UnityEngine;

public class ScreenWrapCollider : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && PlayerController.instance != null) {
            PlayerController.instance.isWrapped = true;
        }
    }
}
