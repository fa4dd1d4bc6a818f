/*
 * Plays a three-shot pistol combo with input buffering. OnActivate locks turning, pushes the
 * camera ahead and zooms in. Animation events fire bullets and end each shot. The end handler
 * advances comboCount, restores the camera and, if the button was pressed mid-shot, starts the
 * next shot at once. Update counts down the fire throttle and the combo window; when the window
 * lapses, the combo drops back to the first shot.
 */
using UnityEngine;


public class PistolAttack : Attack
{
    const float COMBO_TIME = 0.9f;
	const float FIRE_COOLDOWN = 0.05f;
	const string PISTOL_01_SOUND = "dual_shot_01";
	const string PISTOL_02_SOUND = "dual_shot_02";
	int comboCount = 0;
    bool canActivate = true;
	float comboTimer = 0f;
	float fireCooldown = 0f;
	bool followUp = false;
	Vector2 oldCamOffset = Vector2.zero;

	public PistolAttack(Player _player) : base(_player)
	{
		CanBeInterrupted = true;
		CanInterruptSelf = true;
		Type = AttackType.Pistol;
		animController.PistolFiredEvent += FirePistol;
		animController.PistolFireEndedEvent += EndPistolFire;
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	void EndPistolFire()
	{
		// The guard stops a second end call from advancing the combo twice or restoring a stale
		// camera offset.
		if (canActivate)
			return;
		canActivate = true;
		// The combo cycles 0, 1, 2, 0. Counts 0 and 1 play animation 1 and the first sound; count
		// 2 plays animation 2 and the second sound.
		comboCount = (comboCount + 1) % 3;
		comboTimer = COMBO_TIME;
		player.FreeTurning();
		camController.FollowOffset = oldCamOffset;
		if (followUp)
			Activate(null);
		else
			camController.Zoom(0.75f, 0f);
	}

	void EndPistolFire(bool _interrupt)
	{
		if (canActivate)
			return;
		canActivate = true;
		comboCount = (comboCount + 1) % 3;
		comboTimer = COMBO_TIME;
		player.FreeTurning();
		camController.FollowOffset = oldCamOffset;
		// An interrupt never chains the buffered shot; it only zooms back out.
		if (followUp && !_interrupt)
			Activate(null);
		else
			camController.Zoom(0.75f, 0f);
	}

	void FirePistol()
	{
		// Fire events closer together than 0.05 s are dropped.
		if (fireCooldown <= 0f)
		{
			player.ResetStand();
			player.GiveFloat(100f, 0.3f, false);
			if (!physics.IsGrounded)
				physics.Knockback(Vector2.up * 5f, 0.4f);
			else
				physics.Knockback(Vector2.zero, 0.2f);
			Vector3 positionOffset = new Vector3(1f, 0.1f + (Random.value - 0.5f) * 0.4f);
			player.SpawnBullet(positionOffset, player.PistolBulletPrefab);

			if (comboCount < 2)
				AudioManager.PlaySound(PISTOL_01_SOUND, position);
			else
				AudioManager.PlaySound(PISTOL_02_SOUND, position);
			fireCooldown = FIRE_COOLDOWN;
		}
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate)
		{
			followUp = true;
			return false;
		}

		player.BlockTurning();
		followUp = false;
		player.ResetStand();

		if (comboCount < 2)
			animController.TriggerPistol(1);
		else
			animController.TriggerPistol(2);
		
		oldCamOffset = camController.FollowOffset;
		// The offset is saved first so that the shot's end can undo this push of 2 units toward
		// the facing.
		camController.FollowOffset += player.FaceDir * Vector2.right * 2f;
		camController.Zoom(0.5f, 0.4f);
		canActivate = false;
		
		return true;
	}

	public override void Update ()
	{
		if (fireCooldown > 0f)
		{
			fireCooldown -= Time.deltaTime;
			if (fireCooldown <= 0f)
				fireCooldown = 0f;
		}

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
		EndPistolFire(true);
	}
}
