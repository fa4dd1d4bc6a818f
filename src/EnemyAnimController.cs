/*
 * Drives an enemy's Animator from its physics (speed and grounded flags), sets facing by flipping
 * the x scale, and fires the hit triggers that Enemy.Damage chooses.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EnemyAnimController : MonoBehaviour {
	
	public EntityPhysics physics;
	
	protected Animator anim;
	
	public bool FacingChanged {
		get; private set;
	}
	
	private void Start () {
		anim = GetComponent<Animator>();
	}
	
	public void SetFacing (int _dir) {
		// Compares the truncated scale, so a repeat call with the same direction changes nothing
		// and leaves FacingChanged untouched.
		if ((int)transform.localScale.x != _dir) {
			transform.localScale = new Vector3(_dir, 1f, 1f);
			FacingChanged = true;
		}
	}
	
	public void TriggerDamagedUp () {
		anim.SetTrigger("damagedUp");
	}
	
	public void TriggerDamagedDown () {
		anim.SetTrigger("damagedDown");
	}
	
	public void TriggerDamagedFront () {
		anim.SetTrigger("damagedFront");
	}
	
	private void Update () {
		anim.SetFloat("speed", Mathf.Abs(physics.Velocity.x));
		anim.SetBool("grounded", physics.IsGrounded);
		// Cleared on every Update, so the flag only reports a flip made since this component's
		// last update.
		FacingChanged = false;
	}
}
