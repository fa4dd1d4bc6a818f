/*
 * Runs a four-slash sword combo. OnActivate plays a swing sound and triggers the next slash's
 * animation. Each SwordSlashEvent hits enemies within 2 units with that slash's handler, rewards
 * the slash once if anything was hit, advances the combo and re-enables the attack. Update lets
 * the combo window lapse in attack-speed-scaled time, sending the next slash back to the first.
 */
using UnityEngine;
using System.Collections.Generic;


public class SwordAttack : Attack
{
    const float SWORD_COMBO_RESET_TIME = 0.5f;
	const float SWORD_HIT_DAMAGE = 100f;
    bool canActivate = true;
	bool hitAnEnemy = false;
    float swordComboReset = 0f;
	int swordCombo = 0;
	static readonly List<string> SWORD_SOUNDS = new List<string>() { "punch_woosh_01", "punch_woosh_02", "punch_woosh_03" };
	static readonly string SWORD_HIT_SOUND = "sword_contact_combined";

	public SwordAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = true;
		CanInterruptSelf = false;
		Type = AttackType.Sword;
		player.animController.SwordSlashEvent += SlashSword;
	}

	void SlashSword(int _combo)
	{
		// hitAnEnemy collects hits across all enemies of this slash. The float, AttackConnect and
		// hit sound below therefore run once per slash, not once per enemy.
		hitAnEnemy = false;
		Collider2D[] cols = Physics2D.OverlapCircleAll(position, 2f);
		// Combo 0 is the down slash, 1 the up slash, and 2 and 3 the two forward slashes. Any
		// other value hits nothing but still advances the combo.
		switch (_combo)
		{
			case 0:
				player.HitEnemies(cols, true, HitSwordDown);
				break;
			case 1:
				player.HitEnemies(cols, true, HitSwordUp);
				break;
			case 2:
				player.HitEnemies(cols, true, HitSwordForward1);
				break;
			case 3:
				player.HitEnemies(cols, true, HitSwordForward2);
				break;
		}
		if (hitAnEnemy)
		{
			player.GiveFloat(45f, 0.375f, false);
			AttackConnect(ComboLevel);
			AudioManager.PlaySound(SWORD_HIT_SOUND, position);
		}
		swordComboReset = SWORD_COMBO_RESET_TIME;
		// The combo cycles 0 to 3, and OnActivate asks for animation swordCombo + 1, that is 1 to
		// 4.
		swordCombo = (_combo + 1) % 4;
		canActivate = true;
		// A falling player gets an upward impulse of 4 on every slash, hit or not.
		if (physics.Velocity.y < 0f)
			physics.Impulse(Vector2.up * 4f);
	}

	void HitSwordUp(Enemy _enemy)
	{
		// dir runs from the enemy to a point one unit ahead of the player. An enemy exactly on
		// that point gives a zero vector, whose normalized form is zero, so the knockback is (0,
		// 8).
		Vector2 dir = (Vector2)position + new Vector2(player.FaceDir, 0f) - (Vector2)_enemy.transform.position;
		// In the air, the enemy is also floated and the last Damage argument rises from 0.1 to
		// 0.15.
		if (!physics.IsGrounded)
		{
			_enemy.GiveFloat(55f, 0.5f);
			_enemy.Damage((Vector2.up * 2f + dir.normalized) * 4f, SWORD_HIT_DAMAGE, Vector2.up, 0.15f);
		}
		else
			_enemy.Damage((Vector2.up * 2f + dir.normalized) * 4f, SWORD_HIT_DAMAGE, Vector2.up, 0.1f);
        camController.Jolt(Vector2.up * 1.5f, 0.2f);

        hitAnEnemy = true;

		// Each slash uses its own SwordHits entry, indexes 0 to 3 across the four handlers.
		GameObject.Instantiate(player.SwordHits[0], _enemy.transform.position, Quaternion.identity);
        player.AnimateTimeScale(0.7f, 0.7f);
        camController.Spin(player.FaceDir * 3f, 0.1f);
		player.MarkEnemy(_enemy, 0.5f);
	}

	void HitSwordDown(Enemy _enemy)
	{
		Vector2 dir = (Vector2)position + new Vector2(player.FaceDir, 0f) - (Vector2)_enemy.transform.position;
		_enemy.Damage((dir.normalized + Vector2.up * 2f) * 4f, SWORD_HIT_DAMAGE, -Vector2.up, 0.1f);
		if (!physics.IsGrounded)
		{
			_enemy.GiveFloat(55f, 0.5f);
		}
		hitAnEnemy = true;

		camController.Jolt(-Vector2.up * 1.5f, 0.2f);

		GameObject.Instantiate(player.SwordHits[1], _enemy.transform.position, Quaternion.identity);
        player.AnimateTimeScale(0.7f, 0.7f);
        camController.Spin(player.FaceDir * -3f, 0.1f);
		player.MarkEnemy(_enemy, 0.5f);
	}

	void HitSwordForward1(Enemy _enemy)
	{
		Vector2 dir = (Vector2)position + new Vector2(player.FaceDir, 0f) - (Vector2)_enemy.transform.position;
		_enemy.Damage((player.FaceDir * Vector2.right + Vector2.up * 2f + dir.normalized) * 4f, SWORD_HIT_DAMAGE, player.FaceDir * Vector2.right, 0.1f);

		if (!physics.IsGrounded)
			_enemy.GiveFloat(55f, 0.5f);
		hitAnEnemy = true;

		camController.Jolt(Vector2.right * 1.5f * player.FaceDir, 0.2f);

		GameObject.Instantiate(player.SwordHits[2], _enemy.transform.position, Quaternion.identity);
        player.AnimateTimeScale(0.7f, 0.7f);
		player.MarkEnemy(_enemy, 0.5f);
	}

	void HitSwordForward2(Enemy _enemy)
	{
		Vector2 dir = (Vector2)position + new Vector2(player.FaceDir, 0f) - (Vector2)_enemy.transform.position;
		// Unlike the first forward slash, the facing term here is negated, so the push leans
		// against the facing.
		_enemy.Damage((-player.FaceDir * Vector2.right + Vector2.up * 2f + dir.normalized) * 4f, SWORD_HIT_DAMAGE, player.FaceDir * Vector2.right, 0.1f);

		if (!physics.IsGrounded)
			_enemy.GiveFloat(55f, 0.5f);
		hitAnEnemy = true;

		camController.Jolt(Vector2.right * 1.5f * player.FaceDir, 0.2f);

		GameObject.Instantiate(player.SwordHits[3], _enemy.transform.position, Quaternion.identity);
        player.AnimateTimeScale(0.7f, 0.7f);
		player.MarkEnemy(_enemy, 0.5f);
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

    public override bool OnActivate(object _data)
    {
        if (!canActivate)
            return false;
		AudioManager.PlaySound(SWORD_SOUNDS.GetRandom(), position);
		animController.TriggerSword(swordCombo + 1);
		canActivate = false;
		player.ResetStand();
		return true;
	}

	public override void Update ()
	{
		if (swordComboReset > 0f)
        {
			swordComboReset -= Time.deltaTime * player.GameStateManager.AttackSpeedMultiplier;
			if (swordComboReset <= 0f)
			{
				swordComboReset = 0f;
				swordCombo = 0;
			}
		}
	}

	protected override void OnInterrupt(object _data)
	{
		canActivate = true;
	}
}
