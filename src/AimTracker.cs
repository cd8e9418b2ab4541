/*
 * Each frame reads the sibling RopeController's aim hit and logs the configured event while the
 * aimed object carries the configured tag.
 */
using UnityEngine;

/// <summary>
/// Class making some manipulations around rope/ grapple aim 
/// </summary>
public class AimTracker : QuestElement
{
    [SerializeField]
    string _eventName;

    [SerializeField]
    string _targetObjectTag;

    RopeController Rope
    {
        get
        {
            if (!_rope)
                _rope = GetComponent<RopeController>();

            return _rope;
        }
    }

    RopeController _rope;
    void Update()
    {
        var target = Rope.GetAimInfo();

        if (!target.transform)
            return;

        // The event is logged again on every frame the tag matches, not just once.
        if (!target.transform.CompareTag(_targetObjectTag))
            return;

        EventsManager.LogEvent(_eventName);
    }


}
