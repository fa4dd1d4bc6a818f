/*
 * Fires a missile with recoil. OnActivate only starts the animation. The MissileFiredEvent handler
 * pushes the player back, spawns the bullet and starts a 0.5 s cooldown. The attack stays active
 * until Update runs that cooldown down in scaled time, or until an interrupt clears it.
 */
using UnityEngine;


public class MissileAttack : Attack
{
    const float COOLDOWN_TIME = 0.5f;
    bool canActivate = true;
	float cooldownTimer = 0f;

	public MissileAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = true;
		CanInterruptSelf = false;
		Type = AttackType.Missile;
		player.animController.MissileFiredEvent += FireMissile;
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	void FireMissile()
	{
		// The recoil below is doubled again. Facing right, this gives (-16, 6) on the ground and
		// (-40, 15) in the air.
		float knockbackAmount = physics.IsGrounded ? 2f : 5f;
		physics.Knockback(new Vector2(-player.FaceDir * 4f, 1.5f) * knockbackAmount * 2f, 0.3f);
		player.ResetStand();
		player.SpawnBullet(new Vector2(1f, 0f), player.MissileBullet);
		camController.Shake(0.5f, 0.15f);
		AudioManager.PlaySound("missile_fire", position);
		cooldownTimer = COOLDOWN_TIME;
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate)
			return false;
		player.animController.TriggerMissile();
		canActivate = false;
		return true;
	}

	public override void Update () {
		if (cooldownTimer > 0f)
		{
			cooldownTimer -= Time.deltaTime;

			if (cooldownTimer <= 0f)
			{
				canActivate = true;
				cooldownTimer = 0f;
			}
		}
	}

	protected override void OnInterrupt(object _data)
	{
		canActivate = true;
	}
}
