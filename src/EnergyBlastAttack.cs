/*
 * Runs a charged directional blast. Activation slows time to a tenth, freezes the player's speed
 * limits and starts the charge animation. Animation events then drive the blast and the recovery.
 * canActivate stays false from activation until EndEnergyBlast, so a second charge is refused
 * until then.
 */
using UnityEngine;


public class EnergyBlastAttack : Attack
{
    const float ENERGY_BLAST_DAMAGE = 250f;
    bool canActivate = true;
    int dir;
    Vector2 dirVec;

    public EnergyBlastAttack(Player _player) : base(_player)
    {
        CanBeInterrupted = false;
        CanInterruptSelf = false;
        Type = AttackType.EnergyBlast;
        animController.EnergyBlastedEvent += BlastEnergy;
        animController.EnergyBlastEndedEvent += EndEnergyBlast;
    }

    void EndEnergyBlast()
	{
		canActivate = true;
		player.FreeMovement();
		player.ResetStand();
		physics.CurrentMaxHorizontalSpeed = physics.HorizontalMoveAmount;
		physics.MaxVerticalSpeed = -1f;
	}

	void BlastEnergy(int _dir)
	{
		dir = _dir;
		player.StopTimeScaleAnim(1f);
		// Example: FaceDir 1 and dir 1 give (1, 0.7) normalized, about (0.82, 0.57). The hit
		// circle below sits 5 units along that aim, with radius 10. dir 0 gives a flat aim, which
		// counts as a down hit for ComboHit.
		dirVec = new Vector2(player.FaceDir, 0.7f * dir).normalized;
		camController.Jolt(dirVec * 5f, 0.2f);
		player.HitEnemies(Physics2D.OverlapCircleAll((Vector2)position + dirVec * 5f, 10f), true, HitEnergyBlast);
		AudioManager.PlaySound("energy_blast_blast", position);
	}

	void HitEnergyBlast(Enemy _enemy)
	{
		_enemy.Damage(dirVec * 25f, ENERGY_BLAST_DAMAGE, 0.5f);
		player.GameStateManager.ComboHit(0.1f, dirVec.y > 0f ? AttackType.EnergyBlastUp : AttackType.EnergyBlastDown);
	}

	public override bool IsActive ()
	{
		return !canActivate;
	}

	public override bool OnActivate (object _data)
	{
		if (!canActivate)
			return false;
		player.BlockMovement();
		Time.timeScale = 0.1f;
		physics.CurrentMaxHorizontalSpeed = 0f;
		physics.MaxVerticalSpeed = 0f;
		player.GiveFloat(80f, 1f, false);
		// _data must be a boxed float, or the cast throws.
		animController.TriggerEnergyCharge((float)_data);
		canActivate = false;
		AudioManager.PlaySound("energy_blast_charge", position);
		return true;
	}
}
