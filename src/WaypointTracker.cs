/*
 * Connects a DistrictEntity to waypoint triggers. Enabling re-sends the entity's current
 * destination, entering that destination's trigger reports OnWaypointReached, and disabling or
 * destroying the tracker stops the entity. Walking and traffic activities add and destroy it to
 * start and halt movement.
 */
using UnityEngine;

public class WaypointTracker : MonoBehaviour
{
    private DistrictEntity _districtEntity;

    private DistrictEntity Entity
    {
        get
        {
            if (!_districtEntity)
            {
                _districtEntity = GetComponent<DistrictEntity>();
            }

            return _districtEntity;
        }
    }

    private void OnEnable()
    {
        Entity.SetDestination(Entity.Destination);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(Entity.WaypointTag)) return;
        var wp = other.GetComponent<DistrictWaypoint>();
        if (!wp)
        {
            Debug.LogError($"Object with tag {Entity.WaypointTag} must have a 'DistrictWaypoint' component.");
            return;
        }

        // Waypoints other than the current destination are passed without effect.
        if (wp == Entity.Destination)
        {
            OnTargetReached();
        }
    }

    private void OnTargetReached()
    {
        Entity.OnWaypointReached();
    }

    private void OnDisable()
    {
        Entity.Stop();
    }
}
