/*
 * After all Update calls, moves this object by the camera's movement since last frame, scaled by
 * Depth, with vertical movement halved.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{

    private const float PARALLAX_FACTOR = 1.0f;
    [Range(-1f, 1f)]public float Depth;
    public Camera CameraFollow;
    private Vector2 lastCamPos;
    private Vector2 camPos;

    void Start()
    {
        camPos = CameraFollow.gameObject.transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        lastCamPos = camPos;
        camPos = CameraFollow.gameObject.transform.position;
        Vector3 offset = camPos - lastCamPos;
        // With Depth 0.5, a camera step of (2, 2) moves the object by (1, 0.5).
        offset.y *= 0.5f;
        offset.z = 0;

        this.transform.position = this.transform.position + (offset * PARALLAX_FACTOR * Depth);
    }
}
