/*
 * Reports whether the enemy stands on ground using a short downward raycast, and picks a random
 * heading for a descent.
 */
using UnityEngine;

public class EnemyDescentController : MonoBehaviour {

    public bool IsGrounded
    {
        get
        {
            // The ray starts 0.1 above the pivot along local up and reaches 0.2 straight down, so
            // any surface within 0.1 below the pivot counts as ground.
            return Physics.Raycast(transform.position + transform.up * 0.1f, -Vector3.up, 0.2f);
        }
    }

    public Quaternion GetDescentRotation()
    {
        float angle = transform.eulerAngles.y;
        // Only the yaw is randomised, within ±RandomDescentAngle of the current heading. Pitch and
        // roll are dropped from the result.
        float newAngle = Random.Range(angle - Linker.Params.RandomDescentAngle, angle + Linker.Params.RandomDescentAngle);
        return Quaternion.AngleAxis(newAngle, Vector3.up);
    }
}
