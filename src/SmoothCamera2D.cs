/*
 * Each frame, while a target is set, eases the camera toward the point that puts the target at the
 * viewport centre, using SmoothDamp with a velocity kept between frames.
 */
using UnityEngine;

public class SmoothCamera2d : MonoBehaviour
{

    public Transform target;

    public float dampTime = 0.15f;

    private Vector3 velocity = Vector3.zero;

    private void Update()
    {
        if (target)
        {
            Vector3 point = Camera.main.WorldToViewportPoint(target.position);
            // Viewport (0.5, 0.5) at the target's depth is the world point now at screen centre,
            // so delta is how far the camera must shift.
            Vector3 delta = target.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }

}
