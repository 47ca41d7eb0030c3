using UnityEngine;

/// <summary>
/// The main camera's controller: WASD or the arrow keys pan, the scroll wheel zooms between
/// minOrthographicSize and maxOrthographicSize, and the camera eases to its target position and
/// zoom.
/// </summary>
[RequireComponent(typeof(Camera))]
public class Playa : MonoBehaviour
{
    public float minOrthographicSize = 3f;
    public float maxOrthographicSize = 60f;
    /// <summary>
    /// Pan speed in screen heights per second, so panning feels the same at every zoom.
    /// </summary>
    public float panSpeed = 1f;
    /// <summary>
    /// Orthographic size change per scroll step.
    /// </summary>
    public float zoomStep = 2f;
    public float easeSpeed = 8f;

    Camera cam;
    Vector3 targetPosition;
    float zoomTarget;

    void Start()
    {
        cam = GetComponent<Camera>();
        targetPosition = transform.position;
        zoomTarget = Mathf.Clamp(cam.orthographicSize, minOrthographicSize, maxOrthographicSize);
    }

    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    public void SetZoomTarget(float size)
    {
        zoomTarget = Mathf.Clamp(size, minOrthographicSize, maxOrthographicSize);
    }

    void Update()
    {
        float dt = Time.unscaledDeltaTime;

        Vector3 dir = Vector3.zero;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) dir.y += 1f;
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) dir.y -= 1f;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) dir.x += 1f;
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) dir.x -= 1f;
        targetPosition += dir.normalized * (panSpeed * 2f * cam.orthographicSize * dt);

        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0f) SetZoomTarget(zoomTarget - scroll * zoomStep);

        float t = Mathf.Clamp01(easeSpeed * dt);
        transform.position = Vector3.Lerp(transform.position, targetPosition, t);
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomTarget, t);
    }
}
