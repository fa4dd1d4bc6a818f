/*
 * Zombie enemy. On start it casts its animController to ZombieAnimController and sets its type.
 * Each update it walks at 40 along FaceDir only while grounded, and it plays a death sound when it
 * dies.
 */
using UnityEngine;

public class Zombie : Enemy {

    private ZombieAnimController anim;

    protected override void OnStart() {
        anim = animController as ZombieAnimController;
        Type = EnemyType.Zombie;
    }

    protected override void InternalUpdate() {
        // Zeroing first means an airborne zombie gets no horizontal drive.
        physics.HorizontalMoveAmount = 0f;
        if (physics.IsGrounded) {
            physics.HorizontalMoveAmount = 40 * FaceDir;
        }
    }

    protected override void OnDeath() {
        AudioManager.PlaySound("zombie_die", transform.position, 2f, true);
    }

    protected override void OnDamaged() {
        base.OnDamaged();
    }

}
