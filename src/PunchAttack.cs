/*
 * Drives a five-step punch chain on the ground. OnActivate is refused in the air or while a punch
 * is pending. Otherwise it plays a swing sound, triggers the next step's animation and blocks
 * movement. The PunchEvent handler then hits at most one nearby enemy, opens the combo window and
 * frees movement. Update lets that window lapse in attack-speed-scaled time, which sends the next
 * punch back to step one.
 */
using UnityEngine;
using System.Collections.Generic;


public class PunchAttack : Attack
{
    const float COMBO_TIME = 0.8f;
	const float PUNCH_DAMAGE = 130f;
	public const string PUNCH_HIT_SECONDARY = "punch_contact_secondary";
	public static readonly List<string> PUNCH_SOUND = new List<string>() {"punch_woosh_01", "punch_woosh_02", "punch_woosh_03"};
	public static readonly List<string> PUNCH_HIT_SOUND = new List<string>() { "punch_contact_01", "punch_contact_02", "punch_contact_03" };
	int comboCount = 0;
    bool canActivate = true;
    float comboTimer = 0f;

	public PunchAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = true;
        CanInterruptSelf = false;
		Type = AttackType.Punch;
		animController.PunchEvent += Punch;
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	void Punch(int _combo)
	{
		if (player.HitEnemiesLimited(Physics2D.OverlapCircleAll(position, 1.5f), true, HitPunch, 1))
		{

		}
		comboTimer = COMBO_TIME;
		// Example: the event for combo 4 wraps comboCount to 0, so the next TriggerPunch asks for
		// step 1.
		comboCount = (_combo + 1) % 5;
		if (!canActivate)
		{
			canActivate = true;
			player.FreeMovement();
		}
	}

	void HitPunch(Enemy _enemy)
	{
		// Knockback points from the enemy toward a spot one unit in front of the player. It is
		// lifted by 0.3 and scaled by 4.
		Vector2 dir = position + player.FaceDir * Vector3.right - _enemy.transform.position;
		_enemy.Damage((dir + Vector2.up * 0.3f) * 4f, PUNCH_DAMAGE, 0.1f);
		camController.Jolt(player.FaceDir * Vector2.right * 2f, 0.1f);


		GameObject.Instantiate(player.PunchHitPrefab, _enemy.transform.position, Quaternion.identity);
		AttackConnect(ComboLevel);
		AudioManager.PlaySound(PUNCH_HIT_SOUND.GetRandom(), _enemy.transform.position);
		AudioManager.PlaySound(PUNCH_HIT_SECONDARY, _enemy.transform.position);
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate || !physics.IsGrounded)
			return false;
		AudioManager.PlaySound(PUNCH_SOUND.GetRandom(), Vector2.zero, 1f, false, player.transform);
		player.ResetStand();
		animController.TriggerPunch(comboCount + 1);
		player.BlockMovement();
		canActivate = false;
		return true;
	}

	public override void Update ()
	{
		if (comboTimer > 0f)
        {
            comboTimer -= Time.deltaTime * player.GameStateManager.AttackSpeedMultiplier;

			if (comboTimer <= 0f)
			{
				comboTimer = 0f;
				comboCount = 0;
			}
		}
	}

	protected override void OnInterrupt(object _data)
	{
		// Movement is freed only if a punch was still pending.
		if (!canActivate)
		{
			canActivate = true;
			player.FreeMovement();
		}
	}
}
