/*
 * Ninja enemy AI as a state machine. It walks toward the player, attacks at close range, and
 * sometimes teleports to a spot beside the player before attacking. Animation events from
 * NinjaAnimController drive the attack: Attack performs the damage check, and AttackFinished
 * starts the cooldown and returns the ninja to Moving.
 */
using UnityEngine;

public class Ninja : Enemy {
	
	private enum State {
		Standing,
		Moving,
		Attacking
	};
	
	public GameObject CloudPrefab;
	
	public float AttackCooldown = 1.5f;
	public float TeleportCooldown = 3f;
	public float HitDamage = 100f;
	public float TeleportProbability = 0.6f;
	
	private NinjaAnimController anim;
	
	private float attackTimer = 0f;
	private float teleportTimer = 0f;
	
	private bool canTeleport = true;
	
	private State state;
	
	protected override void OnStart () {
		anim = animController as NinjaAnimController;
		anim.Attack += Attack;
		anim.AttackFinished += AttackFinished;
		
		Type = EnemyType.Ninja;
	}
	
	public override void GoMove () {
		state = State.Moving;
	}
	
	private void GoAttack () {
		// Negated because facing is stored inversely in the sprite scale, so this makes FaceDir
		// equal PlayerDir.
		anim.SetFacing(-PlayerDir());
	
		state = State.Attacking;
		anim.TriggerAttack();
		
		AudioManager.PlaySound("ninja_attack_prep", transform.position, 0.3f, true);
	}
	
	private void GoTeleport () {
		// A cloud appears at both the departure and the arrival position.
		Instantiate(CloudPrefab, transform.position, Quaternion.identity);
		transform.position = GetTeleportPosition();
		Instantiate(CloudPrefab, transform.position, Quaternion.identity);
		
		AudioManager.PlaySound("ninja_teleport", transform.position, 0.75f, true);
		
		GoAttack();
	}
	
	private Vector2 GetTeleportPosition () {
		// The spot lies 1.5 units from the player on the side opposite player.FaceDir.
		return player.transform.position + Vector3.right * -player.FaceDir * 1.5f;
	}
	
	private bool CanTeleport () {
		// Any collider on the Level layer within 0.75 units of the spot blocks the teleport.
		bool obstacle = Physics2D.OverlapCircle(GetTeleportPosition(), 0.75f, 1 << LayerMask.NameToLayer("Level"));
	
		return canTeleport && !obstacle;
	}
	
	private void Attack () {
		AudioManager.PlaySound("ninja_attack", transform.position, 1f, true);
		// Damage lands only if the player is still in front and within 1.5 units when the
		// animation event fires, so moving away during the wind-up avoids the hit.
		if (FaceDir == PlayerDir() && PlayerDist() < 1.5f) {
			player.Damage(HitDamage, Vector2.right * FaceDir * 4f);
		}
	}
	
	private void AttackFinished () {
		// The cooldown starts only once the attack animation finishes.
		attackTimer = AttackCooldown;
		state = State.Moving;
		canTeleport = true;
	}
	
	protected override void InternalUpdate () {
		if (attackTimer > 0f) {
			attackTimer -= Time.deltaTime;
			if (attackTimer <= 0f) {
				attackTimer = 0f;
			}
		}
		
		if (teleportTimer > 0f) {
			teleportTimer -= Time.deltaTime;
			if (teleportTimer <= 0f) {
				teleportTimer = 0f;
			}
		}
		
		switch (state) {
			case State.Standing:
				// Standing is the enum's first value and so the starting state; the ninja wakes
				// once the player is within 10 units.
				if (PlayerDist() < 10f) {
					state = State.Moving;
				}
				break;
			case State.Moving:
				if (player) {
					//Check if the player is close
					if (PlayerDist() > 2f) {
						// Re-faces only when farther than 2 units, so passing through the player
						// doesn't flip it every frame.
						anim.SetFacing(-PlayerDir());
					}
					
					if (PlayerDist() < 1f && physics.IsGrounded && attackTimer == 0f) {
						GoAttack();
					}
					
					//Teleport to the player
					if (player.physics.IsGrounded && PlayerDist() > 5f && PlayerDist() < 15f && CanTeleport()) {
						// One roll is made per eligible frame. Whether or not it succeeds,
						// teleporting is disabled and the cooldown starts, so a probability of 0.6
						// teleports on 60% of attempts.
						if (Random.value < TeleportProbability) {
							GoTeleport();
						}
						canTeleport = false;
						teleportTimer = TeleportCooldown;
					}
					
					// Teleporting re-arms when the player comes within 5 units or the cooldown has
					// run out.
					if (PlayerDist() < 5f || teleportTimer == 0f) {
						canTeleport = true;
					}
				}
				
				physics.HorizontalMoveAmount = 0f;
				if (physics.IsGrounded) {
					// Walks at 130 in the facing direction, and only while grounded.
					physics.HorizontalMoveAmount = 130 * FaceDir;
				}
			break;
			case State.Attacking:
				physics.HorizontalMoveAmount = 0f;
			break;
		}
	}
}
