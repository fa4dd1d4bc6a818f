/*
 * Dashes the player along a given direction, hitting each enemy once per dash. OnActivate takes
 * the direction, checks the cooldown and blocks movement. Update then drives the dash each frame
 * with a strong knockback and overlap hits until SwordDashTime runs out. It then frees movement,
 * hops the player up and starts a 0.8 s cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SwordDashAttack : Attack
{
	const float DASH_DAMAGE = 100f;
    const float COOLDOWN_TIME = 0.8f;
	float swordDashTimer = 0f;
	float cooldownTimer = 0f;
	int lastActivateDir = 0;
	static readonly List<string> PUNCH_SOUND = new List<string>() { "punch_woosh_01", "punch_woosh_02", "punch_woosh_03" };
	static readonly string SWORD_HIT_SOUND = "sword_contact_combined";
	bool canActivate = true;
	List<Enemy> hitEnemies = new List<Enemy>();
	Vector2 dashDir = Vector2.zero;
	public float SwordDashTime = 0.1f;

	public SwordDashAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = false;
        CanInterruptSelf = false;
		Type = AttackType.SwordDash;
	}

	void HitDash(Enemy _enemy)
	{
		// hitEnemies is cleared on each activation, so an enemy is hit once per dash.
		if (hitEnemies.Contains(_enemy))
			return;
		hitEnemies.Add(_enemy);
		AudioManager.PlaySound(SWORD_HIT_SOUND, _enemy.transform.position);
		GameObject.Instantiate(player.SwordHits[2], _enemy.transform.position, Quaternion.identity);
		_enemy.Damage(Vector2.zero, DASH_DAMAGE, 0.1f);
		AttackConnect(0.4f);
		player.StartCoroutine(DashHitMultiple(_enemy));
	}

	/// <summary>
	/// Each new victim is floated and pushed up four times, 0.1 s apart.
	/// </summary>
	IEnumerator DashHitMultiple(Enemy _enemy)
	{
		for (int i = 0; i < 4; i++)
		{
			// The loop stops early once the enemy is destroyed.
			if (!_enemy)
				break;
			_enemy.GiveFloat(50f, 0.5f);
			_enemy.physics.Knockback(dashDir * 2f + Vector2.up * 6f, 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	public override void Update ()
	{
		// The cooldown branch runs only when no dash is active. OnActivate zeroes cooldownTimer,
		// so an accepted dash always reaches the first branch.
		if (IsActive() && cooldownTimer == 0f)
        {
			physics.MaxVerticalSpeed = 0f;
			swordDashTimer -= Time.deltaTime;
			Vector2 gravCancel = Vector2.zero;
			if (!physics.IsGrounded)
				gravCancel = Vector2.up * 15f;
			physics.Knockback(dashDir * 40f + gravCancel, 0.05f);
			player.HitEnemies(Physics2D.OverlapCircleAll(position, 2f), false, HitDash);
			if (swordDashTimer <= 0f)
            {
				physics.MaxVerticalSpeed = -1f;
				swordDashTimer = 0f;
				player.FreeMovement();
				canActivate = true;
				cooldownTimer = COOLDOWN_TIME;
				player.physics.Knockback(Vector2.up * 7f, 0.5f);
            }
        }
		else if (cooldownTimer > 0f)
        {
			cooldownTimer -= Time.deltaTime;
			if (cooldownTimer <= 0f)
				cooldownTimer = 0f;
		}
	}

	public override bool OnActivate(object _data)
	{
		if (!canActivate)
			return false;
		// _data must be a boxed Vector2, or the cast throws.
		dashDir = (Vector2)_data;
		int dir = (int)Mathf.Sign(dashDir.x);
		// The cooldown blocks only a repeat in the same direction, and Mathf.Sign maps 0 to 1.
		// After a rightward dash, another rightward one within 0.8 s is refused, while a leftward
		// one is accepted and clears the cooldown.
		if (cooldownTimer > 0f && dir == lastActivateDir)
			return false;
		camController.Jolt(dashDir * 2f, 0.2f);
		cooldownTimer = 0f;
		lastActivateDir = dir;
		canActivate = false;
		animController.TriggerSwordDash();
		player.GiveFloat(90f, SwordDashTime * 1.5f, false);
		swordDashTimer = SwordDashTime;
		player.BlockMovement();
		hitEnemies.Clear();
		return true;
	}
}
