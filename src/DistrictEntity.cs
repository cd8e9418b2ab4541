/*
 * Base for an entity that moves between the waypoints of a district. Init stores the district, the
 * first waypoint and the waypoint tag, and each reached waypoint asks the district for the next
 * one. Subclasses override SetDestination and Stop to drive movement. When the DamageController on
 * the same object raises OnDie, the entity stops and reports itself to its district.
 */
using UnityEngine;

public class DistrictEntity : MonoBehaviour
{
    private BaseDistrict _districtParent;
    protected DistrictWaypoint CurrentDestination;
    private string _waypointTag;

    private DamageController _damageContr;
    protected DamageController DamageContr
    {
        get
        {
            // Needs a DamageController on the same GameObject; otherwise this stays null.
            if (!_damageContr) _damageContr = GetComponent<DamageController>();
            return _damageContr;
        }
    }

    public BaseDistrict DistrictParent
    {
        get { return _districtParent; }
    }

    public DistrictWaypoint Destination
    {
        get { return CurrentDestination; }
    }

    public string WaypointTag
    {
        get { return _waypointTag; }
    }

    /// <summary>
    /// Subscribes in Start, so a death raised before Start isn't handled here.
    /// </summary>
    protected virtual void Start()
    {
        DamageContr.OnDie += OnDie;
    }

    public virtual void Init(BaseDistrict districtParent, DistrictWaypoint firstDestination, string waypointTag)
    {
        _districtParent = districtParent;
        CurrentDestination = firstDestination;
        _waypointTag = waypointTag;
    }

    /// <summary>
    /// Reapplies the current waypoint through the virtual SetDestination so a subclass can restart
    /// its movement toward it.
    /// </summary>
    public void ResetDestination()
    {
        SetDestination(CurrentDestination);
    }

    public virtual void Stop()
    {
        // override it
    }

    public virtual void SetDestination(DistrictWaypoint waypoint)
    {
        CurrentDestination = waypoint;
    }

    public void OnWaypointReached()
    {
        // The district picks the next waypoint from the current destination.
        SetDestination(DistrictParent.GetNextWaypoint(Destination));
    }

    /// <summary>
    /// Stops movement before the district is told, so the entity no longer drives toward a
    /// waypoint.
    /// </summary>
    protected virtual void OnDie()
    {
        Stop();
        DistrictParent.OnEntityDisapeared(this);
    }

}
