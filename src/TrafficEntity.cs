/*
 * Car traffic entity: Init turns it toward the first waypoint and adds a TrafficNormalActivity
 * component. Each new destination becomes the CarAIControl target, and Stop clears that target.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class TrafficEntity : DistrictEntity
{
    public Transform FrontEdge;
    private CarAIControl _carControl;

    /// <summary>
    /// Looks up CarAIControl lazily and caches it.
    /// </summary>
    private CarAIControl CarControl
    {
        get
        {
            if (!_carControl) _carControl = GetComponent<CarAIControl>();
            return _carControl;
        }
    }

    public override void Init(BaseDistrict districtParent, DistrictWaypoint firstDestination, string waypointTag)
    {
        base.Init(districtParent, firstDestination, waypointTag);

        transform.LookAt(firstDestination.transform);
        gameObject.AddComponent<TrafficNormalActivity>();
    }

    public override void SetDestination(DistrictWaypoint waypoint)
    {
        base.SetDestination(waypoint);
        // Reads CurrentDestination after the base has set it; a null waypoint throws when its
        // transform is read.
        CarControl.SetTarget(CurrentDestination.transform);
    }

    public override void Stop()
    {
        base.Stop();
        // Clears the car's target and keeps the component.
        CarControl.SetTarget(null);
    }

}
