/*
 * Each frame reads the sibling ClimbDetector's climb hit and logs the configured event while the
 * climbed object carries the configured tag.
 */
using UnityEngine;

/// <summary>
/// Class making some manipulations around climbing logic 
/// </summary>
public class ClimbTracker : QuestElement
{
    [SerializeField]
    string _eventName;

    [SerializeField]
    string _targetObjectTag;

    ClimbDetector Climb
    {
        get
        {
            if (!_climb)
                _climb = GetComponent<ClimbDetector>();

            return _climb;
        }
    }

    ClimbDetector _climb;

    void Update()
    {
        var target = Climb.GetClimbInfo();

        if (!target.transform)
            return;

        // There is no once-only guard, so the event repeats every frame the tag matches.
        if (!target.transform.CompareTag(_targetObjectTag))
            return;

        EventsManager.LogEvent(_eventName);
    }
}
