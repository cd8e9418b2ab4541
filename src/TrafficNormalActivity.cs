/*
 * Keeps a traffic car driving its waypoints while the road ahead is clear of the player. Each
 * physics step it probes ahead with five rays on the player layer. When something is hit it
 * destroys the WaypointTracker, whose OnDisable stops the car. Once the way is clear it toggles
 * the GameObject off and on, so OnEnable adds a fresh tracker that re-sends the destination.
 */
using UnityEngine;

public class TrafficNormalActivity : MonoBehaviour
{
    private TrafficEntity _entity;
    private WaypointTracker _tracker;

    private bool _isStopped;

    private TrafficEntity Entity
    {
        get
        {
            if (!_entity)
            {
                _entity = GetComponent<TrafficEntity>();
            }

            return _entity;
        }
    }

    private void OnEnable()
    {
        _tracker = gameObject.AddComponent<WaypointTracker>();
    }

    private void FixedUpdate()
    {
        var objMet = false;
        var frontEdgePos = Entity.FrontEdge.position - transform.right;
        for (var i = 0; i < 5; i++)
        {
            // Ray origins sit at offsets of -1, -0.5, 0, 0.5 and 1 units along the car's right
            // axis from the front edge.
            var rayOrigin = frontEdgePos + transform.right * 0.5f * i;
            objMet |= Physics.Raycast(rayOrigin, transform.forward, Linker.Params.CarObstacleDetectionDistance, 1 <<
                Linker.Params
                    .PlayerLayerIndex);
        }

        // Only transitions act, so the tracker is not created or destroyed every step.
        if (_isStopped && !objMet)
        {
            _isStopped = false;
            // Toggling the whole object runs OnDisable and OnEnable on every component on it.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        else if (!_isStopped && objMet)
        {
            _isStopped = true;
            OnDisable();
        }
    }

    private void OnDisable()
    {
        Destroy(_tracker);
    }
}
