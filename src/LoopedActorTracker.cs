/*
 * Actor tracker that may start itself on enable and loops back to the first path point instead of
 * logging an end event.
 */
using UnityEngine;

public class LoopedActorTracker : ActorTracker
{
    // SERIALIZED 

    [SerializeField]
    bool _startOnEnable;

    void OnEnable()
    {
        if (!_startOnEnable)
            return;

        Enable(true);
    }

    // UNITY MESSAGES

    #region unity

    protected override void OnEndReached()
    {
        PathIndex = 0;
        SetDestination(PathIndex);
    }

    #endregion
}
