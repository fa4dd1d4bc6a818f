/*
 * Moves an orthographic camera toward a target each frame and layers timed effects on top: zoom,
 * shake, spin, jolt, circling and a colour flash. The public trigger methods only store a
 * duration, an amount and a countdown. Update ticks each countdown, and the per-effect update
 * methods turn elapsed time into an offset, a rotation or a size. The shake, jolt and circle
 * offsets are summed into the follow goal, so effects move where the camera heads rather than
 * snapping it. Start must run before Update, because it caches the camera and its base
 * orthographic size.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public Camera FlashCam;
	public float FollowSpeed = 5f;
	public Transform Target;
	public Vector2 FollowOffset = new Vector2(0f, 0.1f);
	
	//Components
	private Camera cam;
	
	//Private Variables
	private float baseZoom;
	private Shaker shaker;
	
	private float zoomTimer = 0f;
	private float zoomAmount;
	private float prevZoomAmount;
	private float zoomTime;
	
	private float joltTimer = 0f;
	private float joltTime;
	
	private float spinTimer = 0f;
	private float spinTime;
	private float spinBaseAmount;

	private float circleTimer = 0f;
	private float circleTime;
	private float periods;

	private float flashTimer = 0f;
	
	private Vector2 joltOffset = Vector2.zero;
	private Vector2 joltBaseOffset = Vector2.zero;
	
	private Vector2 circleOffset = Vector2.zero;
	private Vector2 circleBaseOffset = Vector2.zero;
	
	private void Start () {
		shaker = new Shaker();
		cam = GetComponent<Camera>();
		
		// Size with no zoom applied; Update subtracts the eased zoom amount from it, so a positive
		// amount zooms in.
		baseZoom = cam.orthographicSize;
	}
	
	public void Zoom (float _time, float _amount) {
		// Remembers the current amount as the starting value passed to EaseQubic, so a second Zoom
		// during a zoom restarts the countdown from where the first one was heading.
		prevZoomAmount = zoomAmount;
		
		zoomTimer = zoomTime = _time;
		zoomAmount = _amount;
	}
	
	public void Shake (float _duration, float _strength) {
		// The shake runs as a coroutine on this behaviour, and Update reads shaker.Offset every
		// frame.
		StartCoroutine(shaker.Shake(_duration, _strength));
	}
	
	public void Spin (float _dir, float _time) {
		// _dir is the peak rotation in degrees about Z, scaled each frame by the Bump curve in
		// UpdateSpin.
		spinBaseAmount = _dir;
		
		spinTime = _time;
		spinTimer = _time;
	}

	public void Jolt (Vector2 _dir, float _time) {
		joltBaseOffset = _dir;
		joltTime = _time;
		joltTimer = _time;
	}

	/// <summary>
	/// _dir is the radius vector at full strength, and _periods is how many full turns it makes
	/// over _time.
	/// </summary>
	public void Circle (Vector2 _dir, float _time, float _periods) {
		circleBaseOffset = _dir;
		periods = _periods;
		
		circleTime = _time;
		circleTimer = _time;
	}

	public void Flash (Color _col, float _time) {
		// The flash camera stays active until flashTimer runs out in Update.
		flashTimer = _time;
		FlashCam.backgroundColor = _col;
		FlashCam.gameObject.SetActive(true);
	}
	
	private void UpdateSpin () {
		spinTimer -= Time.deltaTime;
		
		//Simple Bump method
		float amount = TweeningUtils.Bump(spinTime - spinTimer, 1f, 0f, spinTime, spinTime / 2f);
		
		// Sets the rotation outright, so nothing else can hold a Z rotation while a spin runs;
		// when the spin ends the rotation is reset to identity.
		transform.localRotation = Quaternion.Euler(0f, 0f, spinBaseAmount * amount); 
		
		if (spinTimer <= 0f) {
			spinTimer = 0f;
			spinTime = 0f;
			spinBaseAmount = 0f;
			transform.localRotation = Quaternion.identity;
		}
	}
	
	private void UpdateJolt () {
		joltTimer -= Time.deltaTime;

		float amount = TweeningUtils.Bump(joltTime - joltTimer, 1f, 0f, joltTime, joltTime / 2f);

		
		joltOffset = joltBaseOffset * amount;
		
		if (joltTimer <= 0f) {
			joltTimer = 0f;
			joltTime = 0f;
			joltOffset = Vector2.zero;
		}
	}
	
	private void UpdateCircle () {
		circleTimer -= Time.deltaTime;
		
		//Simple Bump method
		float amount = TweeningUtils.Bump(circleTime - circleTimer, 1f, 0f, circleTime, circleTime / 4f);
		
		// The angle falls from 360 * periods degrees to 0 as the timer runs down. For example,
		// periods 2 over 1 s gives two full turns, with the radius scaled by the Bump envelope.
		circleOffset = Quaternion.Euler(0f, 0f, (circleTimer / circleTime) * 360f * periods) * circleBaseOffset * amount;
		
		if (circleTimer <= 0f) {
			circleTimer = 0f;
			circleTime = 0f;
			circleOffset = Vector2.zero;
		}
	}

	private void Update () {
		// Each effect is ticked only while its timer is positive, so the divisions by the stored
		// time in the update methods never run after a reset to zero.
		if (spinTimer > 0f) {
			UpdateSpin();
		}
		
		if (joltTimer > 0f) {
			UpdateJolt();
		}
		
		if (circleTimer > 0f) {
			UpdateCircle();
		}

		if (flashTimer > 0f) {
			flashTimer -= Time.deltaTime;
			if (flashTimer <= 0f) {
				flashTimer = 0f;
				FlashCam.gameObject.SetActive(false);
			}
		}
		
		if (zoomTimer > 0f) {
			zoomTimer -= Time.deltaTime;
			if (zoomTimer <= 0f) {
				zoomTimer = 0f;
			}
		}
		
		// Update camera zoom
		cam.orthographicSize = baseZoom - TweeningUtils.EaseQubic(zoomTimer, prevZoomAmount, zoomAmount, zoomTime);
		
		// Update camera position
		Vector3 extraOffset = shaker.Offset + joltOffset + circleOffset;
		
		// Moves a fraction of the remaining gap each frame toward a goal of Target + FollowOffset
		// + the effect offsets, with FollowSpeed * deltaTime as the fraction. The camera therefore
		// eases in; for example, speed 5 at 60 fps closes about 8% of the gap per frame.
		Vector2 newPos = transform.position + (Target.position - (transform.position - (Vector3)FollowOffset - extraOffset)) * FollowSpeed * Time.deltaTime;
		
		// Keeps the camera's own z so it stays at its depth in front of the scene.
		transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
	}
}
