/*
 * Player boomerang attack. OnActivate starts the throw animation and blocks a second activation.
 * The animation's BoomerangThrownEvent then runs ThrowBoomerang, which spawns the boomerang bullet
 * at a hand offset, plays a random woosh and allows activation again. Interrupting also allows
 * activation again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoomerangAttack : Attack {

    private static readonly List<string> BOOMERANG_THROW_SOUNDS = new List<string> {
        "punch_woosh_01",
        "punch_woosh_02",
        "punch_woosh_03"
    };

    public BoomerangAttack(Player _player)
        : base(_player) {
        this.CanBeInterrupted = true;
        this.CanInterruptSelf = false;
        this.Type = AttackType.Boomerang;
        // The bullet is spawned by this animation event, not by OnActivate, so the throw lines up
        // with the animation.
        this.player.animController.BoomerangThrownEvent += ThrowBoomerang;
    }

    private bool canActivate = true;

    private void ThrowBoomerang() {
        // Throwing ends the active phase, so IsActive turns false here.
        this.canActivate = true;
        Vector3 handPos = new Vector3(1.50f, -0.1f);
        player.SpawnBullet(handPos, player.BoomerangPrefab);
        AudioManager.PlaySound(BOOMERANG_THROW_SOUNDS.GetRandom(), position);
        this.player.ResetStand();
        this.player.GiveFloat(100f, 0.8f, false);
        // When thrown in the air, the player gets a small upward knockback.
        if (!this.physics.IsGrounded) {
            this.physics.Knockback(Vector2.up * 5, 0.8f);
        }
    }

    /// <summary>
    /// The attack counts as active from activation until the throw event fires or it is
    /// interrupted.
    /// </summary>
    public override bool IsActive() {
        return !canActivate;
    }

    public override bool OnActivate(object _data) {
        if (!this.canActivate) {
            return false;
        }
        this.animController.TriggerBoomerang();
        this.canActivate = false;
        return true;
    }

    protected override void OnInterrupt(object _data) {
        this.canActivate = true;
    }
}
