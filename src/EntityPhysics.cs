using UnityEngine;

/// <summary>
/// Moves a body through its Rigidbody2D: the owner's move forces, speed caps, knockbacks and jumps.
/// </summary>
public class EntityPhysics : MonoBehaviour {
	
	public EntityFeet Feet;
	
	public float MaxHorizontalSpeed = 5f;
	// Below 0 there is no vertical cap.
	public float MaxVerticalSpeed = -1f;
	
	[HideInInspector] public float CurrentMaxHorizontalSpeed;
	// Forces the owner sets every frame.
	[HideInInspector] public float HorizontalMoveAmount;
	[HideInInspector] public float VerticalMoveAmount;
	
	private float knockbackTimer = 0f;
	private Vector2 acceleration = Vector2.zero;
	private bool usedDoubleJump = false;
	
	public Vector2 Velocity {
		get {
			return rigidbody2D.velocity;
		}
	}
	
	public bool IsGrounded {
		get {
			return Feet.IsGrounded;
		}
	}
	
	/// <summary>
	/// Sets the velocity; for _time seconds the move forces and the horizontal cap are left out.
	/// </summary>
	public void Knockback (Vector2 _velocity, float _time) {
		rigidbody2D.velocity = _velocity;
		knockbackTimer = _time;
	}
	
	public void Impulse (Vector2 _velocity) {
		rigidbody2D.velocity += _velocity;
	}
	
	/// <summary>
	/// Adds a force for the next physics step only.
	/// </summary>
	public void Accelerate (Vector2 _force) {
		acceleration += _force;
	}
	
	/// <summary>
	/// On the ground, or once in the air between landings when _canDoubleJump, sets the vertical speed to
	/// _strength / mass.
	/// </summary>
	public bool Jump (float _strength, bool _canDoubleJump, out bool _doubleJump) {
		_doubleJump = false;
		if (IsGrounded) {
			usedDoubleJump = false;
		} else if (_canDoubleJump && !usedDoubleJump) {
			usedDoubleJump = true;
			_doubleJump = true;
		} else {
			return false;
		}
		Vector2 vel = rigidbody2D.velocity;
		vel.y = _strength / rigidbody2D.mass;
		rigidbody2D.velocity = vel;
		return true;
	}
	
	private void Awake () {
		CurrentMaxHorizontalSpeed = MaxHorizontalSpeed;
	}
	
	private void FixedUpdate () {
		if (IsGrounded) {
			usedDoubleJump = false;
		}
		
		Vector2 vel = rigidbody2D.velocity;
		if (knockbackTimer > 0f) {
			knockbackTimer -= Time.deltaTime;
		} else {
			rigidbody2D.AddForce(new Vector2(HorizontalMoveAmount, VerticalMoveAmount) + acceleration);
			vel.x = Mathf.Clamp(vel.x, -CurrentMaxHorizontalSpeed, CurrentMaxHorizontalSpeed);
		}
		acceleration = Vector2.zero;
		
		if (MaxVerticalSpeed >= 0f) {
			vel.y = Mathf.Clamp(vel.y, -MaxVerticalSpeed, MaxVerticalSpeed);
		}
		rigidbody2D.velocity = vel;
	}
}
