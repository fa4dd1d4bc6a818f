/*
 * Raptor enemy AI as a four-state machine. It walks toward a distant player, backs away once
 * within 7 units, and between 4 and 8 units winds up an attack whose animation event launches a
 * leap. The leap deals damage at most once on contact with the player's body layer and ends on
 * landing or stalling. Being hit returns it to Moving, which cancels a wind-up.
 */
using UnityEngine;

public class Raptor : Enemy {
	
	private enum State {
		Standing,
		Moving,
		Attacking,
		Leaping
	};
	
	public float AttackCooldown = 1.5f;
	public float HitDamage = 100f;
	
	private RaptorAnimController anim;
	
	private float attackTimer = 0f;
	
	private float leapTimer = 0f;
	
	/// <summary>
	/// Seconds since the last leap ended. For the first second after landing the raptor keeps its
	/// facing instead of turning to back away.
	/// </summary>
	private float timeSinceLeapLand;
	
	private bool hasDamagedPlayer;
	
	private State state;
	
	protected override void OnStart () {
		anim = animController as RaptorAnimController;
		anim.Attack += Attack;
		anim.AttackFinished += AttackFinished;
		
		Type = EnemyType.Raptor;
	}
	
	public override void GoMove () {
		state = State.Moving;
	}
	
	protected override void OnDamaged () {
		GoMove();
	}
	
	private void GoAttack () {
		
		anim.SetFacing(-PlayerDir());
		
		state = State.Attacking;
		anim.TriggerAttack();
		
		AudioManager.PlaySound("raptor_attack_prep", transform.position, 2f, true);
	}
	
	private void GoLeap () {
		if (!physics.IsGrounded) {
			GoMove();
			return;
		}
		
		// Launches up and forward in the facing direction; for example, FaceDir 1 gives (12, 9),
		// applied through Knockback for 0.6 s.
		physics.Knockback(new Vector2(FaceDir, 0.75f) * 12f, 0.6f);
		
		state = State.Leaping;
		
		hasDamagedPlayer = false;
		// The cooldown also starts at launch, so AttackFinished later only restarts it.
		attackTimer = AttackCooldown;
		leapTimer = 1f;
	}
	
	private void Attack () {
		
		GoLeap();
	}
	
	private void AttackFinished () {
		
		attackTimer = AttackCooldown;
		state = State.Moving;
	}
	
	protected override void OnHitSide (int _side) {
		base.OnHitSide(_side);
		
		// A wall bump counts as long past landing, so the raptor may turn at once.
		timeSinceLeapLand = 2f;
	}
	
	protected override void OnDeath () {
		AudioManager.PlaySound("raptor_die", transform.position, 1f, true);
	}
	
	protected override void InternalUpdate () {
		if (attackTimer > 0f) {
			attackTimer -= Time.deltaTime;
			if (attackTimer <= 0f) {
				attackTimer = 0f;
			}
		}
		
		if (leapTimer > 0f) {
			leapTimer -= Time.deltaTime;
			if (leapTimer <= 0f) {
				leapTimer = 0f;
			}
		}
		
		timeSinceLeapLand += Time.deltaTime;
		
		switch (state) {
			case State.Standing:
				if (PlayerDist() < 10f) {
					state = State.Moving;
				}
				break;
			case State.Moving:
				if (player) {
					//Check if the player is close
					if (PlayerDist() > 7f) {
						// When far away, faces so that FaceDir equals PlayerDir and walks in.
						anim.SetFacing(-PlayerDir());
					} else if (timeSinceLeapLand > 1f) {
						// When closer, faces away to retreat, but only once a second has passed
						// since the last leap.
						anim.SetFacing(PlayerDir());
					}
					
					// Attacks only in the 4 to 8 unit band, while grounded and off cooldown.
					if (PlayerDist() < 8f && PlayerDist() > 4f && physics.IsGrounded && attackTimer == 0f) {
						GoAttack();
					}
				}
				
				physics.HorizontalMoveAmount = 0f;
				if (physics.IsGrounded) {
					physics.HorizontalMoveAmount = 160 * FaceDir;
				}
			break;
			case State.Attacking:
				physics.HorizontalMoveAmount = 0f;
			break;
			case State.Leaping:
				// Applied every frame of the leap to counter some of the fall.
				physics.Accelerate(Vector2.up * 50f);
				
				// The hasDamagedPlayer flag limits the leap to one hit.
				if (!hasDamagedPlayer && Physics2D.OverlapCircle(transform.position, 1f, 1 << LayerMask.NameToLayer("PlayerBody"))) {
					hasDamagedPlayer = true;
					player.Damage(4f, physics.Velocity);
				}
				
				// The leap ends when the timer is out and the raptor is grounded, or earlier if it
				// has nearly stopped moving.
				if ((leapTimer <= 0f && physics.IsGrounded) || Mathf.Abs(physics.Velocity.magnitude) < 0.3f) {
					GoMove();
					timeSinceLeapLand = 0f;
				}
			break;
		}
	}
}
