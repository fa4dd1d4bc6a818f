/*
 * Fires a short-range blast. OnActivate only triggers the animation. The ShotgunFiredEvent handler
 * does the shot itself: it re-enables the attack, flashes and jolts the camera, pushes the player
 * backward, spawns the blast effect and damages enemies in a 4-unit circle ahead. A reload sound
 * follows 0.3 s later through a coroutine run on the player.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This attack shoots a close ranged shotgun blast
/// </summary>
public class ShotgunAttack : Attack
{
    const float SHOTGUN_DAMAGE = 250f;
    bool canActivate = true;
    public ShotgunAttack(Player _player) : base(_player)
    {
        CanBeInterrupted = true;
        CanInterruptSelf = false;
        Type = AttackType.Shotgun;
        animController.ShotgunFiredEvent += FireShotgun;
    }

    private void FireShotgun()
    {
        canActivate = true;
        player.ResetStand();
        camController.Flash(Color.white, 0.01f);
        camController.Jolt(Vector2.right * player.FaceDir * 2f, 0.2f);
        physics.Knockback(new Vector2(-player.FaceDir * 2f, 0.5f), 0.3f);

        // The blast effect and the hit circle share this offset, 1.5 units ahead of the player and
        // 0.1 below.
        Vector3 positionOffset = new Vector3(player.FaceDir * 1.5f, -0.1f);
        // Facing left keeps the effect's default rotation; any other FaceDir turns it 180 degrees.
        GameObject.Instantiate(player.ShotgunBlastPrefab, position + positionOffset, player.FaceDir < 0f ? Quaternion.identity : Quaternion.Euler(0f, 0f, 180f));

        player.HitEnemies(Physics2D.OverlapCircleAll(position + positionOffset, 4f), true, ShotgunHit);
        AudioManager.PlaySound("shotgun_shoot", position, 0.8f);
        player.StartCoroutine(DelaySound());
    }

    IEnumerator DelaySound()
	{
        yield return new WaitForSeconds(0.3f);
        AudioManager.PlaySound("shotgun_reload", position, 1.4f);
    }

    private void ShotgunHit(Enemy _enemy)
    {
        // Knockback is purely horizontal along the facing, 24 units.
        _enemy.Damage(Vector2.right * player.FaceDir * 24f, SHOTGUN_DAMAGE, 0.25f);
        GameObject.Instantiate(player.ShotgunContactPrefab, _enemy.transform.position, Quaternion.identity);
        AttackConnect(ComboLevel);
    }

    public override bool IsActive()
    {
        return !canActivate;
    }

    public override bool OnActivate(object _data)
    {
        if (!canActivate)
            return false;
        animController.TriggerShotgun();
        player.ResetStand();
        physics.Knockback(Vector2.zero, 0.25f);
        canActivate = false;
        return true;
    }

    protected override void OnInterrupt(object _data)
    {
        canActivate = true;
    }
}
