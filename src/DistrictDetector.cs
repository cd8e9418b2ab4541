/*
 * Turns its child districts on while the player's detector is inside its trigger and off when it
 * leaves. Awake collects the child districts and switches them off, since _disabled flips from
 * false to true. While a mission runs, triggers are ignored and the districts stay hidden. When
 * the mission ends they are restored to match _disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistrictDetector : MonoBehaviour
{
    private bool _disabled;
    private bool _isMission;
    private readonly List<BaseDistrict> _childDistricts = new List<BaseDistrict>();
    
    private void Awake()
    {
        var tr = transform;
        for (var i = 0; i < tr.childCount; i++)
        {
            _childDistricts.Add(tr.GetChild(i).GetComponent<BaseDistrict>());
        }

        SwitchDistricts();
    }

    private void Start()
    {
        if (Mayor.Instance)
            Mayor.Instance.AddDistrictDetector(this);
        else
            Debug.Log("No mayor instance!");
    }

    public void OnMission(bool mission)
    {
        _isMission = mission;

        // When the player is away the districts are already hidden and stay hidden whether a
        // mission starts or ends.
        if (_disabled) return;
        foreach (var district in _childDistricts)
        {
            district.Disable(_isMission);
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (_isMission) return;
        if (!coll.CompareTag(Linker.Params.PlayerDetectorTag)) return;
        // Only toggles on a real change, so a repeated enter or exit cannot flip the state back.
        if (!_disabled) return;
        
        SwitchDistricts();
    }

    private void OnTriggerExit(Collider coll)
    {
        if (_isMission) return;
        if (!coll.CompareTag(Linker.Params.PlayerDetectorTag)) return;
        if (_disabled) return;
        
        SwitchDistricts();
    }

    private void SwitchDistricts()
    {
        _disabled = !_disabled;
        foreach (var district in _childDistricts)
        {
            district.Disable(_disabled);
        }
    }
}
