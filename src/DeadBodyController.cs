/*
 * Lets a corpse fall until it lands on the ground, then plays its death animation and destroys the
 * object five seconds later, fading the sprite out over the last second.
 */
using UnityEngine;

public class DeadBodyController : MonoBehaviour {
	
	private static readonly Color TRANSPARENT = new Color(0f, 0f, 0f, 0f);
	
	private Animator anim;
	/// <summary>
	/// Counts down only after the landing trigger. Its last second is used as the fade's lerp
	/// factor, so 0.5 s left gives a half-grey sprite at half alpha.
	/// </summary>
	private float disappearTimer = 5f;
	private bool triggeredDead = false;
	
	private SpriteRenderer renderer;
	
	private void Start () {
		anim = GetComponentInChildren<Animator>();
		renderer = GetComponentInChildren<SpriteRenderer>();
	}
	
	private void Update () {
		if (triggeredDead) {
			disappearTimer -= Time.deltaTime;
			if (disappearTimer < 1f) {
				renderer.color = Color.Lerp(TRANSPARENT, Color.white, disappearTimer);
			}
			if (disappearTimer <= 0f) {
				Destroy(gameObject);
			}
		}
	}
	
	//Check if the body is on the ground
	private void OnCollisionEnter2D (Collision2D _coll) {
		if (triggeredDead) {
			return;
		}
		ContactPoint2D[] contacts = _coll.contacts;
		bool onGround = true;
		
		// A single contact whose normal is too far from straight up (dot below 0.3) counts as a
		// wall or ceiling hit, and the trigger then waits for a later collision.
		foreach (ContactPoint2D contact in contacts) {
			if (Vector2.Dot(contact.normal, Vector2.up) < 0.3f) {
				onGround = false;
				break;
			}
		}
		
		if (onGround) {
			anim.SetTrigger("dead");
			triggeredDead = true;
		}
	}
}
