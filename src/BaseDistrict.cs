/*
 * Runs a set of waypoints and the entities that walk between them. On Awake each child's waypoint
 * component gets its child position as index, plus the district's tag. Start spawns one entity per
 * entry in Waypoints, each sent toward the waypoint whose index is one higher, wrapping to zero.
 * Spawned entities stay in EntityList, so Disable can hide and show them with the district.
 * Subclasses choose the prefab, the tag and how departures are counted.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class BaseDistrict : MonoBehaviour
{
    protected List<DistrictWaypoint> Waypoints = new List<DistrictWaypoint>();
    protected List<DistrictEntity> EntityList = new List<DistrictEntity>();

    protected virtual void Awake()
    {
        SetWaypointIndices();
    }

    protected virtual void Start()
    {
        for (var i = 0; i < Waypoints.Count; i++)
        {
            SpawnEntity(i);
        }
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Hiding deactivates the district and every listed entity; showing reactivates them and has
    /// each entity call ResetDestination so it resumes walking.
    /// </summary>
    public virtual void Disable(bool disable)
    {
        gameObject.SetActive(!disable);
        foreach (var entity in EntityList)
        {
            entity.gameObject.SetActive(!disable);
            if(!disable) entity.ResetDestination();
        }
    }

    /// <summary>
    /// A negative index, the default, picks a random waypoint; an index of Waypoints.Count or more
    /// is logged and nothing spawns.
    /// </summary>
    protected virtual void SpawnEntity(int waypointIndex = -1)
    {
        if (waypointIndex >= Waypoints.Count)
        {
            Debug.LogError($"Waypoint index {waypointIndex} is too big. Max is {Waypoints.Count - 1}.");
            return;
        }

        var spawnableObject = GetEntityToSpawn();
        var waypoint = Waypoints[waypointIndex >= 0 ? waypointIndex : UnityEngine.Random.Range(0, Waypoints.Count)];
        var go = Instantiate(spawnableObject, waypoint.Position, waypoint.Trns.rotation);

        var entity = go.GetComponent<DistrictEntity>();
        entity.Init(this, GetNextWaypoint(waypoint), GetWaypointTag());

        EntityList.Add(entity);
    }

    protected virtual GameObject GetEntityToSpawn()
    {
        return null;
    }

    public virtual void OnEntityDisapeared(DistrictEntity entity)
    {
    }

    public DistrictWaypoint GetNextWaypoint(DistrictWaypoint reachedWaypoint)
    {
        // The index wraps to zero after the last one, e.g. with 4 waypoints index 3 leads to 0; if
        // no waypoint carries that index the result is null.
        var nextIndex = reachedWaypoint.Index + 1;
        if (nextIndex >= Waypoints.Count) nextIndex = 0;

        var destination = Waypoints.FirstOrDefault(w => w.Index == nextIndex);
        if (!destination)
        {
            return null;
        }
        return destination;
    }

    public void AddWaypoint(DistrictWaypoint waypoint)
    {
        Waypoints.Add(waypoint);
    }

    protected void SetWaypointIndices()
    {
        // Children are numbered by their position, and the first child without a waypoint
        // component ends the loop, so later children get no index or tag.
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var waypoint = child.GetComponent<DistrictWaypoint>();
            if (!waypoint)
            {
                Debug.LogError("District controller child must be a waypoint.");
                break;
            }

            waypoint.Init(i, GetWaypointTag());
        }
    }

    protected virtual string GetWaypointTag()
    {
        return string.Empty;
    }
}
