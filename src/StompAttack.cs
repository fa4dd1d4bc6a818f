/*
 * Slams the player to the ground below and hits enemies around the landing. OnActivate first
 * strikes airborne enemies within 3 units. It then snaps the player onto the first Level or OneWay
 * surface straight down and strikes grounded enemies. Turning and movement stay blocked until
 * EndStompEvent frees them.
 */
using UnityEngine;


public class StompAttack : Attack
{
    bool canActivate = true;

	public StompAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = false;
		CanInterruptSelf = false;
		Type = AttackType.Stomp;
		player.animController.EndStompEvent += EndStomp;
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	void EndStomp()
	{
		canActivate = true;
		player.FreeMovement();
		player.FreeTurning();
	}

	void HitStompAir(Enemy _enemy)
	{
		// The two handlers split targets by the enemy's grounded state. Airborne enemies are
		// driven down; grounded ones are launched up and pushed away.
		if (_enemy.physics.IsGrounded)
			return;
		_enemy.Damage(-Vector2.up * 15f, 100f, 0.5f);
		camController.Shake(0.3f, 1f);
	}

	void HitStomp(Enemy _enemy)
	{
		if (!_enemy.physics.IsGrounded)
			return;

		Vector2 xDir = _enemy.transform.position - position;
		// Zeroing y keeps only which side the enemy is on, so the push is 2 units left or right.
		xDir.y = 0f;
		_enemy.Damage(Vector2.up * 15f + xDir.normalized * 2f, 100f, 0.5f);
		camController.Shake(0.3f, 1f);
		AttackConnect(0.1f);
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate)
			return false;
		
		player.HitEnemies(Physics2D.OverlapCircleAll(position, 3f), false, HitStompAir);

		RaycastHit2D stompHit = Physics2D.Raycast(position, -Vector2.up, float.PositiveInfinity, (1 << LayerMask.NameToLayer("Level")) | (1 << LayerMask.NameToLayer("OneWay")));
		// The ray hits only Level and OneWay layers; with no hit the player stays where it is.
		if (stompHit)
			player.transform.position = stompHit.point + Vector2.up * 0.65f;

		animController.TriggerStomp();
		
		player.HitEnemies(Physics2D.OverlapCircleAll(position, 3f), false, HitStomp);
		
		canActivate = false;
		player.BlockTurning();
		player.BlockMovement();
		player.physics.Knockback(Vector2.zero, 0.01f);
		AudioManager.PlaySound("stomp", position);
		return true;
	}

	protected override void OnInterrupt(object _data)
	{
		if (IsActive())
			EndStomp();
	}
}
