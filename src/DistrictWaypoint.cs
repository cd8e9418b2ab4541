/*
 * Waypoint that finds the BaseDistrict on its parent in Awake, registers with it and gets a
 * motionless Rigidbody. Init can later set its index and tag.
 */
using UnityEngine;

public class DistrictWaypoint : MonoBehaviour
{
    [SerializeField]
    private int _index;
    private BaseDistrict _districtParent;
    private Transform _trns;

    public Vector3 Position
    {
        // Valid only after Awake has cached the transform.
        get { return _trns.position; }
    }

    public Transform Trns
    {
        get { return _trns; }
    }

    public int Index
    {
        get { return _index; }
    }

    void Awake()
    {
        _trns = transform;
        _districtParent = _trns.parent.GetComponent<BaseDistrict>();

        // Must be a direct child of a BaseDistrict; otherwise an error is logged and neither
        // registration nor the Rigidbody happens.
        if (!_districtParent)
        {
            Debug.LogError("Waypoint must be a child of district script.");
            return;
        }

        _districtParent.AddWaypoint(this);

        // Gravity off and all position and rotation frozen keep the waypoint in place.
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.freezeRotation = true;
        rb.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void Init(int index, string wTag)
    {
        _index = index;
        tag = wTag;
    }

}
