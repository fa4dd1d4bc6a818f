/*
 * Runs a timed spinning attack that cannot be interrupted. OnActivate starts the spin animation,
 * camera circling, a time-scale effect and a long float, and blocks movement. Each
 * RageWheelTurnEvent then hits every enemy within 2.2 units. While active, Update pins the speed
 * limits. Once RageWheelTime has elapsed in attack-speed-scaled time, Update restores the limits,
 * stops the animation, gives a short float and re-enables the attack.
 */
using UnityEngine;
using System.Collections.Generic;


public class RageWheelAttack : Attack
{
    const float RAGE_WHEEL_DAMAGE = 70f;
    bool canActivate = true;
	float rageWheelTimer = 0f;
    static readonly List<string> PUNCH_SOUND = new List<string>() { "punch_woosh_01", "punch_woosh_02", "punch_woosh_03" };
    static readonly List<string> PUNCH_HIT_SOUND = new List<string>() { "punch_contact_01", "punch_contact_02", "punch_contact_03" };
    public float RageWheelTime = 2f;

	public RageWheelAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = false;
		CanInterruptSelf = false;
		Type = AttackType.RageWheel;
		animController.RageWheelTurnEvent += RageWheelTurn;
	}

	void RageWheelTurn()
	{
		AudioManager.PlaySound(PUNCH_SOUND.GetRandom(), position);
		if (player.HitEnemies(Physics2D.OverlapCircleAll(position, 2.2f), false, HitRageWheel))
        {
			AudioManager.PlaySound(PUNCH_HIT_SOUND.GetRandom(), position);
		}
	}

	void HitRageWheel(Enemy _enemy)
	{
		// Knockback is the player's current velocity times 3, so a still player passes a zero
		// vector.
		_enemy.Damage(physics.Velocity * 3f, RAGE_WHEEL_DAMAGE, 0.3f);
		// Random.Range with ints excludes the upper bound, so any SwordHits entry can be picked.
		GameObject.Instantiate(player.SwordHits[Random.Range(0, player.SwordHits.Length)], _enemy.transform.position, Quaternion.identity);
		AttackConnect(0.1f);
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

    public override void Update()
    {
		if (IsActive())
		{
			physics.CurrentMaxHorizontalSpeed = 0f;
			physics.MaxVerticalSpeed = 3f;
			rageWheelTimer -= Time.deltaTime * player.GameStateManager.AttackSpeedMultiplier;
			if (rageWheelTimer <= 0f)
			{
				physics.CurrentMaxHorizontalSpeed = physics.MaxHorizontalSpeed;
				physics.MaxVerticalSpeed = -1f;
				rageWheelTimer = 0f;
				animController.SetRageWheel(false);
				player.GiveFloat(60f, 0.4f, false);
				player.FreeMovement();
				canActivate = true;
			}
		}
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate)
			return false;
		canActivate = false;
		animController.TriggerRageWheel();
        animController.SetRageWheel(true);
		// The camera circle outlasts the spin by 0.4 s.
		camController.Circle(Vector2.right * 0.6f, RageWheelTime + 0.4f, 3.5f);
		player.AnimateTimeScale(0.35f, 0.16f);
		rageWheelTimer = RageWheelTime;
		player.GiveFloat(100f, RageWheelTime, true);
		player.BlockMovement();
		return true;
	}
}
