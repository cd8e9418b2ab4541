/*
 * Caps the district's population at Mayor.DistPopulationDensity times _relativeSize, e.g. 3 and 4
 * give 12. Start spawns one citizen per waypoint within that cap. After that, Update adds one at a
 * random waypoint every EntitySpawnDelay seconds while the count is below it. Departures reported
 * through OnEntityDisapeared free a slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistrictController : BaseDistrict
{
    [SerializeField] private int _relativeSize;
    protected int MaxEntityCount;
    private int _currentEntityCount;
    private float _entitySpawnTimer;

    protected override void Start()
    {
        MaxEntityCount = Mayor.DistPopulationDensity * _relativeSize;

        _entitySpawnTimer = Mayor.EntitySpawnDelay;
        base.Start();
    }

    protected override void Update()
    {
        // The timer does not count down while the district is full, so a freed slot waits for
        // whatever delay was left.
        if (_currentEntityCount >= MaxEntityCount) return;
        _entitySpawnTimer -= Time.deltaTime;
        if (!(_entitySpawnTimer <= 0f)) return;
        
        _entitySpawnTimer = Mayor.EntitySpawnDelay;
        SpawnEntity();
    }

    protected override void SpawnEntity(int waypointIndex = -1)
    {
        if (_currentEntityCount >= MaxEntityCount) return;
        base.SpawnEntity(waypointIndex);
        _currentEntityCount++;
    }

    protected override GameObject GetEntityToSpawn()
    {
        return Mayor.Instance.CitizenPrefabs[Random.Range(0, Mayor.Instance.CitizenPrefabs.Length)];
    }

    public override void OnEntityDisapeared(DistrictEntity entity)
    {
        // Unknown or already removed entities are ignored, so a repeated report cannot lower the
        // count twice.
        if (!EntityList.Contains(entity)) return;
        _currentEntityCount--;
        EntityList.Remove(entity);
    }

    protected override string GetWaypointTag()
    {
        return Mayor.WaypointsTag;
    }
}
