// Stand-in for the engine's sprite rendering and camera (UnityEngine): sizes and colours only, nothing is drawn.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Bounds bounds;

		public Sprite(string _name, Vector2 _size)
		{
			name = _name;
			bounds = new Bounds(Vector3.zero, _size);
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;

		public Bounds bounds
		{
			get {
				Vector3 size = sprite ? sprite.bounds.size : Vector3.zero;
				Vector3 s = transform.lossyScale;
				// Rotation is ignored, while Unity's bounds enclose the rotated sprite.
				return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera cam = go.GetComponent<Camera>();
					if (cam && cam.enabled) return cam;
				}
				return null;
			}
		}
	}
}
