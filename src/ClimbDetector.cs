/*
 * Detects climbable surfaces ahead of the player with raycasts on the climb layer, ignoring
 * triggers. Every physics step it casts forward and raises either OnClimbDetected with the hit
 * point and normal or OnNothingToClimb. CheckClimbDirection probes from above or beside the
 * character's mesh bounds to see whether the wall goes on that way, and GetClimbInfo repeats the
 * forward cast for callers.
 */
using System;
using UnityEngine;

public class ClimbDetector : MonoBehaviour 
{
    [SerializeField]
    private float _rayDistance = 1f;

    [SerializeField]
    private SkinnedMeshRenderer _mesh;

    public delegate void ClimbDetectorEvent(Vector3 collisionPoint, Vector3 surfaceNormal);
    public event ClimbDetectorEvent OnClimbDetected;

    public event Action OnNothingToClimb;

    /// <summary>
    /// Events fire on every physics step, not only on change, so handlers must tolerate repeats.
    /// </summary>
    private void FixedUpdate()
    {
        RaycastHit climbHit;
        Vector3 origin = transform.position;
        Vector3 direction = transform.forward;

        if (!Physics.Raycast(origin, direction, out climbHit, _rayDistance, Linker.Params.ClimbLayerMask, QueryTriggerInteraction.Ignore))
        {
            if (OnNothingToClimb != null)
            {
                OnNothingToClimb();
            }
            return;
        }
        if (OnClimbDetected != null)
        {
            OnClimbDetected(climbHit.point, climbHit.normal);
        }
    }

    public bool CheckClimbDirection(ClimbDirection direction)
    {
        // Renderer bounds are a world-space, axis-aligned box, so probes start from its center.
        Vector3 origin = _mesh.bounds.center;

        switch (direction)
        {
            case ClimbDirection.Up:
                // Up probes 0.3 units above the top of the box.
                origin.y += _mesh.bounds.extents.y + 0.3f;
                break;
            case ClimbDirection.Right:
            {
                Vector3 v = transform.right;
                // The box does not turn with the player, so the side offset uses the world extent
                // the right vector is closer to: facing along world z, right is about (1,0,0) and
                // extents.x is used.
                if (Mathf.Abs(v.x) >= Mathf.Abs(v.z))
                {
                    origin += transform.right * _mesh.bounds.extents.x;
                }
                else
                {
                    origin += transform.right * _mesh.bounds.extents.z;
                }
                break;
            }
            case ClimbDirection.Left:
            {
                Vector3 v = transform.right;
                if (Mathf.Abs(v.x) >= Mathf.Abs(v.z))
                {
                    origin -= transform.right * _mesh.bounds.extents.x;
                }
                else
                {
                    origin -= transform.right * _mesh.bounds.extents.z;
                }
                break;
            }
        }

        // Draws the probe ray for 10 seconds in the scene view only.
        Debug.DrawLine(origin, origin + transform.forward * _rayDistance, Color.red, 10f);
        return Physics.Raycast(origin, transform.forward, _rayDistance, Linker.Params.ClimbLayerMask, QueryTriggerInteraction.Ignore);
    }

    public RaycastHit GetClimbInfo()
    {
        Vector3 origin = transform.position;
        Vector3 direction = transform.forward;

        RaycastHit climbHit;

        // A miss leaves the default RaycastHit, whose collider is null, so callers must check it.
        Physics.Raycast(origin, direction, out climbHit, _rayDistance, Linker.Params.ClimbLayerMask, QueryTriggerInteraction.Ignore);
        return climbHit;
    }
}
