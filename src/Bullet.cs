/*
 * Projectile and hitbox. FixedUpdate moves it at Speed times Direction, and Update counts down
 * Lifetime and destroys it at zero. Enemies are hit on trigger entry, and also by a repeating
 * overlap sweep of radius HitRange every HitCooldown seconds when HitCooldown is positive. Each
 * hit reports combo value to GameState, damages and knocks back the enemy, and may then destroy
 * the bullet, spawn effects, shake or flash the camera, play a clip and juggle the enemy. Hit uses
 * GameState, and Player when juggling, both hidden from the inspector, so they have to be set
 * before any hit.
 */
using UnityEngine;
using System;

public class Bullet : MonoBehaviour {
    public AttackType Attack;
    public float Damage = 2;
    public float KnockbackStrength = 1.0f;
    public float HitCooldown;
    public float HitRange;
    public bool DestroyOnHit = true;
    /// <summary>
    /// Zero means no limit on how many enemies this bullet may hit.
    /// </summary>
    public int MaxEnemyHitCount;

    public float ShakeStrength = 0.1f;
    public float ShakeDuration = 0.1f;
    public float ComboValue = 0.1f;


    public GameObject[] HitEffects;
    public GameObject HitEffect;
    public AudioClip[] HitClips;
    public string HitClipName;

    public bool RandomHitDirection;


    [HideInInspector]
    public int Direction;
    public Vector2 Speed;
    public float Lifetime;

    public bool HasShake;
    public bool FlashScreen;
    public Color FlashColor;
    public float FlashTime;
    public bool JuggleEnemy;

    [HideInInspector]
    public GameStateManager GameState;
    [HideInInspector]
    public Player Player;

    private int hitEnemies;
    private float cooldownTimer;
    private float remainingLife;
    private CameraController camControl;

    /// <summary>
    /// Runs from 1 at spawn down to 0 at expiry. Boomerang reads it.
    /// </summary>
    public float LifeTimePercentage {
        get {
            return remainingLife / Lifetime;
        }
    }

    void Start() {
        camControl = Camera.main.GetComponent<CameraController>();
        remainingLife = Lifetime;
        cooldownTimer = HitCooldown;
    }

    void Update() {
        remainingLife -= Time.deltaTime;
        if (remainingLife <= 0) {
            Destroy(gameObject);
        }
        if (HitCooldown > 0) {
            // The timer counts down only while it is positive. When it reaches zero it is refilled
            // and one sweep runs.
            if (cooldownTimer > 0) {
                cooldownTimer -= Time.deltaTime;
                if (cooldownTimer <= 0) {
                    cooldownTimer = HitCooldown;
                    HitEnemies(Physics2D.OverlapCircleAll(transform.position, HitRange), Hit);
                }
            }
        }
    }

    private bool HitEnemies(Collider2D[] _colliders, Action<Enemy> _hitFunc) {
        bool hitEnemy = false;
        foreach (Collider2D other in _colliders) {
            Enemy enemy = other.GetComponent<Enemy>();
            // The cap is checked before each enemy. Hit increments hitEnemies, so the cap also
            // applies within a single sweep.
            if (enemy && (MaxEnemyHitCount == 0 || hitEnemies < MaxEnemyHitCount)) {
                _hitFunc(enemy);
                hitEnemy = true;
            }
        }
        return hitEnemy;
    }

    private void Hit(Enemy _enemy) {
        hitEnemies++;
        // Each hit restarts the sweep timer, which pushes back the next periodic sweep.
        this.cooldownTimer = HitCooldown;
        Vector2 force = this.Speed.normalized * this.Direction;
        this.GameState.ComboHit(ComboValue, this.Attack);

        // Randomly launch enemies around a circle centred around the bullet
        if (RandomHitDirection)
        {
            // Picks a random point in the unit circle, then forces x to point along Direction, so
            // enemies fly away from the shooter at a random angle.
            force = UnityEngine.Random.insideUnitCircle;
            force.x = Direction * Mathf.Abs(force.x);
        }

        // Knockback is the normalized Speed times Direction times KnockbackStrength times 2, plus
        // (0,4) when juggling. For example, Speed (10,0), Direction 1 and strength 1 give (2,0),
        // or (2,4) when juggling.
        _enemy.Damage(this.Speed.normalized * this.Direction * this.KnockbackStrength * 2f + (JuggleEnemy ? Vector2.up * 4 : Vector2.zero), this.Damage, force, 0.1f);
        // The bullet is destroyed on any hit when DestroyOnHit is set, or once a nonzero
        // MaxEnemyHitCount is reached.
        if (DestroyOnHit || (MaxEnemyHitCount != 0 && this.hitEnemies >= MaxEnemyHitCount)) {
            Destroy(this.gameObject);
        }

        if (HitEffect != null) {
            Instantiate(HitEffect, this.transform.position, Quaternion.identity);
        }
        
        if ((HitEffects != null) && HitEffects.Length>0) {
            // One of HitEffects is picked at random and spawned on the enemy, while HitEffect
            // spawns at the bullet.
            Instantiate(HitEffects[UnityEngine.Random.Range(0, HitEffects.Length)], _enemy.transform.position, Quaternion.identity);
        }

        if (HasShake) {
            this.camControl.Shake(ShakeDuration, ShakeStrength);
        }
        
        if (FlashScreen) {
            this.camControl.Flash(FlashColor, FlashTime);
        }

        if (HitClips.Length > 0)
        {
            int clipIndex = UnityEngine.Random.Range(0, HitClips.Length);
            AudioManager.PlaySound(HitClips[clipIndex], transform.position);
        }

        // A juggled enemy is given float and marked on the player for 0.5, which ChainAttack reads
        // as its preferred target.
        if (JuggleEnemy) {
            _enemy.GiveFloat(55f, 0.5f);
            this.Player.MarkEnemy(_enemy, 0.5f);
        }
    }

    void OnTriggerEnter2D(Collider2D _other) {
        Enemy enemy = _other.GetComponent<Enemy>();
        if (enemy != null) {
            Hit(enemy);
        }
    }

    void FixedUpdate() {
        // Velocity is set every physics step, so changes Boomerang makes to Speed or Direction
        // take effect on the next step.
        this.rigidbody2D.velocity = Speed * Direction;
    }

}
