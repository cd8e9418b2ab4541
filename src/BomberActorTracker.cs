using UnityEngine;

/// <summary>
/// ActorTracker which invokes specific actions, handling bomber actor
/// </summary>
public class BomberActorTracker : ActorTracker
{
    protected override void OnEndReached()
    {
        var bomber = ActorObj as BomberActor;
        if (!bomber)
            return;

        bomber.PlantBomb();
        // The end event is delayed 4 seconds so the planting animation can play first. If ActorObj
        // is not a BomberActor, the event is never logged.
        Invoke("End", 4);
    }

    void End()
    {
        EventsManager.LogEvent(EndEventName);
    }
}
