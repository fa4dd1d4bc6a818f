/*
 * Holds the behaviour shared by the enemy types. It tracks life, applies knockback and hit
 * animations, and on death spawns a body and a death animation, awards score and destroys itself.
 * Each frame it handles the float effect, pushes apart same-type enemies that face the same way,
 * and counts down stuns. Only when the enemy is not stunned does it call the subclass
 * InternalUpdate. Subclasses hook in through OnStart, OnDamaged, OnDeath and OnHitSide. Start
 * finds the player and the game state by tag and subscribes OnHitSide to the physics feet.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	
	public enum EnemyType {
		Zombie,
		Ninja,
		Raptor
	}
	
	public GameObject DeathAnim;
	public GameObject DeadBodyPrefab;
	
	public EnemyAnimController animController;
	public EntityPhysics physics;
	
	public float MaxLife;
	public int ScoreValue;
	
	private GameStateManager gameState;
	protected Player player;
	
	private float floatAmount = 0f;
	private float floatTime = 0f;
	
	/// <summary>
	/// This is the negated x scale of the animation transform, so SetFacing(_dir) leaves FaceDir at
	/// -_dir. For example, scale -1 gives FaceDir 1, which the movement code multiplies into
	/// HorizontalMoveAmount.
	/// </summary>
	public int FaceDir {
		get {
			return -(int)animController.transform.localScale.x;
		}
	}
	
	private float life;
	
	public EnemyType Type {
		get; 
		protected set;
	}
	
	private float stunTimer;
	
	/// <summary>
	/// Overwrites any remaining stun rather than adding to it.
	/// </summary>
	public void Stun (float _time) {
		stunTimer = _time;
	}
	
	public bool Damage (Vector2 _dir, float _damage, Vector2 _damageDir, float _knockbackTime = 0.1f) {
		// Already dead and waiting for the deferred Destroy: a second hit must not die again.
		if (life <= 0) {
			return false;
		}
		
		physics.Knockback(_dir, _knockbackTime);
		
		// If the hit pushes the enemy the way it already faces, setting the scale to FaceDir flips
		// it, so it turns toward the side the hit came from.
		if (_damageDir.x != 0f && Mathf.Sign(FaceDir) == Mathf.Sign(_damageDir.x)) {
			animController.SetFacing(FaceDir);
		}
		
		// A mostly horizontal hit plays the front animation; otherwise the sign of y picks up or
		// down. For example, (1, 2) plays up and (1, -2) plays down.
		if (Mathf.Abs(_damageDir.x) > Mathf.Abs(_damageDir.y)) {
			animController.TriggerDamagedFront();
		} else if (_damageDir.y > 0f) {
			animController.TriggerDamagedUp();
		} else {
			animController.TriggerDamagedDown();
		}
		
		// gameState stays null when Start found no world-tagged object, and damage is then taken
		// unscaled.
		if (gameState) {
			_damage *= gameState.DamageMultiplier;
		}
		
		life -= _damage;
		
		if (life <= 0) {
			Die(_damageDir);
			return true;
		} else {
			OnDamaged();
			return false;
		}
	}
	
	public void SetFacing (int _dir) {
		animController.SetFacing(_dir);
	}
	
	/// <summary>
	/// Uses the knockback direction as the damage direction as well.
	/// </summary>
	public bool Damage (Vector2 _dir, float _damage, float _knockbackTime = 0.1f) {
		return this.Damage(_dir, _damage, _dir, _knockbackTime);
	}
	
	/// <summary>
	/// Keeps the larger of each value, so overlapping floats never shorten or weaken one another.
	/// </summary>
	public void GiveFloat (float _amount, float _time) {
		if (_amount > floatAmount) {
			floatAmount = _amount;
		}
		if (_time > floatTime) {
			floatTime = _time;
		}
	}
	
	public virtual void GoMove () {}
	
	protected int PlayerDir () {
		return (int)Mathf.Sign(player.transform.position.x - transform.position.x);
	}
	
	protected float PlayerDist () {
		return Vector2.Distance(player.transform.position, transform.position);
	}
	
	protected virtual void OnStart () {}
	protected virtual void OnDamaged () {}
	protected virtual void OnDeath () {}
	protected virtual void InternalUpdate () {}
	protected virtual void OnHitSide (int _side) {
		if (FaceDir == _side) {
			SetFacing(_side);
		}
	}
	
	private void Update () {
		// Reset every frame so the float applies only on frames where it is active and the enemy
		// is falling.
		physics.VerticalMoveAmount = 0f;
		if (floatTime > 0f) {
			floatTime -= Time.deltaTime;
			if (physics.Velocity.y < 0f) {
				physics.VerticalMoveAmount = floatAmount;
			}
			// The float ends on timeout or on landing, whichever comes first.
			if (floatTime <= 0f || physics.IsGrounded) {
				floatTime = 0f;
				floatAmount = 0f;
			}
		}
		
		// Same-type enemies within 0.2 units that face the same way are pushed apart horizontally
		// with a fixed force.
		foreach (Collider2D coll in Physics2D.OverlapCircleAll(transform.position, 0.2f)) {
			Enemy enemy = coll.GetComponent<Enemy>();
			if (enemy && enemy.Type == Type && coll.gameObject != gameObject && enemy.FaceDir == FaceDir) {
				
				
				Vector2 force = transform.position - coll.transform.position;
				// When the positions coincide exactly, a random side is chosen so the pair still
				// separates.
				if (force == Vector2.zero) {
					force.x = Mathf.Sign(Random.value - 0.5f);
				}
				force.Normalize();
				// Because y is zeroed after normalizing, the push weakens when the offset is
				// mostly vertical.
				force.y = 0f;
				
				rigidbody2D.AddForce(force * 190f);
			}
		}
		
		if (stunTimer > 0f) {
			stunTimer -= Time.deltaTime;
			physics.HorizontalMoveAmount = 0f;
			if (stunTimer <= 0f) {
				stunTimer = 0f;
			}
		}
		
		// While stunned, the subclass AI is skipped and horizontal movement is forced to zero.
		if (stunTimer <= 0f) {
			InternalUpdate();
		}
	}
	
	private void Die (Vector2 _damageDir) {
		GameObject body = Instantiate(DeadBodyPrefab);
		body.transform.parent = transform.parent;
		body.transform.position = transform.position;
		
		GameObject anim = Instantiate(DeathAnim);
		anim.transform.parent = transform.parent;
		anim.transform.position = transform.position;
		// The body is launched between the hit direction and straight up, at 5 times the hit
		// vector's length capped at 5. For example, a hit of (2, 0) gives direction (2, 1)/√5 at
		// speed 10.
		body.rigidbody2D.velocity = (_damageDir + Vector2.up).normalized * Mathf.Clamp(_damageDir.magnitude,0 ,5f) * 5f;
		
		Transform renderTrans = body.GetComponentInChildren<SpriteRenderer>().transform;
		Vector2 renderScale = renderTrans.localScale;
		// Mirrors the body sprite so it matches the enemy's facing.
		renderScale.x *= -FaceDir;
		renderTrans.localScale = renderScale;
		
		OnDeath();
		
		AudioManager.PlaySound("enemy_death", transform.position, 2f, true);
		// Destroy takes effect at the end of the frame, so the score call below still runs.
		Destroy(gameObject);
		
		if (gameState) {
			gameState.GiveScore(ScoreValue);
		}
	}
	
	private void Start () {
		life = MaxLife;
		
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		
		if (playerObj) {
			player = playerObj.GetComponent<Player>();
		}
		
		GameObject worldObj = GameObject.FindGameObjectWithTag(Constants.WORLD_TAG);
		
		if (worldObj) {
			gameState = worldObj.GetComponent<GameStateManager>();
		}
		
		// The feet report the side they hit, and OnHitSide uses it to turn the enemy around.
		physics.Feet.HitSide += OnHitSide;
		
		OnStart();
	}
}
