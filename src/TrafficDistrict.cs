/*
 * District that spawns random traffic prefabs from Mayor, uses the traffic waypoint tag and caps
 * its entities at its waypoint count.
 */
using UnityEngine;

public class TrafficDistrict : DistrictController
{

    protected override void Start()
    {
        base.Start();

        // Waypoints register in their Awake, which for objects loaded with the scene runs before
        // this Start, so the count is filled by then.
        MaxEntityCount = Waypoints.Count;

    }

    protected override GameObject GetEntityToSpawn()
    {
        // Random.Range with ints excludes the upper bound, so every prefab index is valid.
        return Mayor.Instance.TrafficPrefabs[Random.Range(0, Mayor.Instance.TrafficPrefabs.Length)];
    }

    protected override string GetWaypointTag()
    {
        return Mayor.TrafficWaypointsTag;
    }

}
