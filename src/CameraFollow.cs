/*
 * Eases the camera each LateUpdate toward a target's position plus an offset, clamped to a box;
 * PlayerMovement switches the target on and off through StartFollowing and StopFollowing.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField]
    private Transform player;
    [SerializeField] 
    private Vector3 offset;
    [SerializeField]
    private float smoothSpeed = 0.125f;

    [SerializeField]
    private float minX;

    [SerializeField]
    private float maxX;
    [SerializeField]
    private float minY;
    [SerializeField]
    private float maxY;
    public Transform target;

    void Start()
    {
        if (player != null)
        {
            target = player;
        }
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        Vector3 desiredPosition = target.position + offset;

        // Only x and y are clamped; z comes straight from the target plus the offset.
        float clampedX = Mathf.Clamp(desiredPosition.x, minX, maxX);
        float clampedY = Mathf.Clamp(desiredPosition.y, minY, maxY);

        // The fixed factor closes 12.5% of the remaining gap each frame, so a gap of 8 units
        // shrinks by 1; the pace therefore depends on frame rate.
        Vector3 smoothedPosition = Vector3.Lerp(
            transform.position,
            new Vector3(clampedX, clampedY, desiredPosition.z),
            smoothSpeed
        );

        transform.position = smoothedPosition;
    }

    public void StopFollowing()
    {
        target = null;
    }

    public void StartFollowing(Transform newTarget)
    {
        target = newTarget;
    }
}
