/*
 * Adds NavMeshAgent pathing to a district entity. Init also attaches a walking activity,
 * SetDestination forwards the waypoint to the agent and Stop halts it. On death the agent is
 * disabled and a money heap is left behind.
 */
using UnityEngine;
using UnityEngine.AI;

public class CitizenEntity : DistrictEntity
{
    private NavMeshAgent _navAgent;

    private NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent) _navAgent = GetComponent<NavMeshAgent>();
            return _navAgent;
        }
    }

    public override void Init(BaseDistrict districtParent, DistrictWaypoint firstDestination, string waypointTag)
    {
        base.Init(districtParent, firstDestination, waypointTag);
        gameObject.AddComponent<NpcWalkingActivity>();
    }

    public override void Stop()
    {
        base.Stop();
        if (NavAgent.isActiveAndEnabled) NavAgent.isStopped = true;
    }

    public override void SetDestination(DistrictWaypoint waypoint)
    {
        base.SetDestination(waypoint);
        // The agent is driven only while it is enabled and placed on a navmesh; otherwise only the
        // base destination is stored.
        if (NavAgent.enabled && NavAgent.isOnNavMesh)
        {
            NavAgent.isStopped = false;
            NavAgent.SetDestination(CurrentDestination.Position);
        }
    }

    protected override void OnDie()
    {
        base.OnDie();
        NavAgent.enabled = false;
        // The money heap is destroyed NpcDestroyAfterDeathTime seconds after it appears.
        Destroy(Instantiate(Linker.Params.MoneyHeapPrefab, transform.position, Quaternion.identity),
            Linker.Params.NpcDestroyAfterDeathTime);
    }
}
