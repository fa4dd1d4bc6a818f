/*
 * Turns the collider holder off while the player moves upward and back on once vertical velocity
 * is zero or negative. The colliders therefore block only falling or resting, not rising.
 */
using UnityEngine;

public class OneWayController : MonoBehaviour {
    public EntityPhysics PlayerPhysics;
    public GameObject ColliderHolder;

    void Update () {
        if (ColliderHolder.activeSelf) {
            if (PlayerPhysics.Velocity.y > 0) {
                ColliderHolder.SetActive(false);
            }
        }
        if (!ColliderHolder.activeSelf) {
            if (PlayerPhysics.Velocity.y <= 0) {
                ColliderHolder.SetActive(true);
            }
        }
    }
}
