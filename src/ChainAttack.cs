/*
 * Chain throw attack. OnActivate reads a bool from _data to choose dash mode, starts the throw
 * animation, lifts the player when airborne and blocks reactivation. The animation's
 * ChainThrownEvent runs ThrowChain. It spawns the chain, subscribes to its end event, targets the
 * player's marked enemy or else the furthest enemy within radius 10, builds the chain and parents
 * it to the player. When the chain ends, OnChainEnd unsubscribes and allows activation again.
 * CanBeInterrupted is false, so Interrupt returns false while a chain is out.
 */
using UnityEngine;

public class ChainAttack : Attack {

    private Chain chain;
    private bool isChainDash;
    private Enemy furthestEnemy;

    private bool canActivate = true;

    public ChainAttack(Player _player)
        : base(_player) {
        this.CanBeInterrupted = false;
        this.CanInterruptSelf = false;
        this.Type = AttackType.Chain;
        this.animController.ChainThrownEvent += ThrowChain;
    }

    private void OnChainEnd() {
        // Unsubscribing before clearing the reference keeps this chain from calling back again.
        chain.ChainEndedEvent -= OnChainEnd;
        chain = null;
        canActivate = true;
    }

    private void ThrowChain() {
        var obj = GameObject.Instantiate(player.ChainPrefab, position, Quaternion.identity);

        chain = obj.GetComponent<Chain>();
        chain.ChainEndedEvent += OnChainEnd;

        var offset = new Vector2(player.FaceDir * 0.7f, -0.3f);

        // A marked enemy, set by juggling bullets, takes priority over the distance search.
        furthestEnemy = player.MarkedEnemy;

        if (!furthestEnemy) {
            // Sends colliders within radius 10 through the player's hit routine, with
            // FindFurthestHit as the callback that keeps the most distant enemy.
            player.HitEnemies(Physics2D.OverlapCircleAll(position, 10), true, FindFurthestHit);
        }

        var chainDir = new Vector2(player.FaceDir, 0);
        this.animController.SetPullChain(true);
        if (furthestEnemy != null) {
            chainDir = (furthestEnemy.transform.position - position).normalized;
            // With a target, the chain ends 2.5 units past the enemy along the line from the
            // player.
            chain.BuildChain(position + (Vector3)offset, furthestEnemy.transform.position + (Vector3)(chainDir * 2.5f), isChainDash, player, null);
        } else {
            // Without a target, the chain reaches 5 units straight ahead in the facing direction.
            chain.BuildChain(position + (Vector3)offset, position + (Vector3)(chainDir * 5f), isChainDash, player, null);
        }

        obj.transform.parent = player.transform;
        // Parenting keeps the chain on the player as they move; the local offset puts it at the
        // hand.
        obj.transform.localPosition = Vector2.zero + offset;

        if (!this.physics.IsGrounded) {
            this.physics.Knockback(Vector2.up * 3, 0.7f);
            this.player.AnimateTimeScale(0.7f, 0.7f);
        }
    }

    private void FindFurthestHit(Enemy _enemy) {
        // Ties keep the enemy found first; only a strictly greater distance replaces it.
        if (furthestEnemy == null || (position - _enemy.transform.position).magnitude > (position - furthestEnemy.transform.position).magnitude) {
            furthestEnemy = _enemy;
        }
    }

    public override bool IsActive() {
        return !canActivate;
    }

    public override bool OnActivate(object _data) {
        if (!this.canActivate) {
            return false;
        }
        // _data must be a boxed bool. Any other value, or null, throws when it is unboxed.
        this.isChainDash = (bool)_data;
        this.animController.SetChainDash(isChainDash);
        this.animController.TriggerChainThrow();
        if (!this.physics.IsGrounded) {
            this.physics.Knockback(Vector2.up * 3, 0.7f);
            this.player.AnimateTimeScale(0.7f, 0.7f);
        }
        this.canActivate = false;
        return true;
    }

    protected override void OnInterrupt(object _data) {
        this.canActivate = true;
    }
}
