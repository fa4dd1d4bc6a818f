using UnityEngine;

/// <summary>
/// Sits at a body's feet: tells whether it stands on level or one-way ground and when a wall comes into
/// touch at its left (-1) or right (+1).
/// </summary>
public class EntityFeet : MonoBehaviour {
	
	public float GroundRadius = 0.1f;
	// Wall checks sit this far to each side of the feet and this far above them.
	public Vector2 SideOffset = new Vector2(0.35f, 0.3f);
	public float SideRadius = 0.1f;
	
	public event System.Action<int> HitSide;
	
	private bool touchingLeft = false;
	private bool touchingRight = false;
	
	public bool IsGrounded {
		get {
			return Physics2D.OverlapCircle(transform.position, GroundRadius, (1 << LayerMask.NameToLayer("Level")) | (1 << LayerMask.NameToLayer("OneWay")));
		}
	}
	
	private void CheckSide (int _side, ref bool _touching) {
		Vector2 point = (Vector2)transform.position + new Vector2(SideOffset.x * _side, SideOffset.y);
		bool touching = Physics2D.OverlapCircle(point, SideRadius, 1 << LayerMask.NameToLayer("Level"));
		if (touching && !_touching && HitSide != null) {
			HitSide(_side);
		}
		_touching = touching;
	}
	
	private void FixedUpdate () {
		CheckSide(-1, ref touchingLeft);
		CheckSide(1, ref touchingRight);
	}
}
