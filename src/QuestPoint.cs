/*
 * A trigger for a quest checkpoint. When the player enters, it unregisters its map indicator,
 * switches the player to the idle activity unless _noSwitchToIdle is set, and logs _eventType with
 * EventsManager. QuestStage and QuestTimer compare the names they receive from EventsManager
 * against their own configured names.
 */
using UnityEngine;

public class QuestPoint : MonoBehaviour
{

    [SerializeField]
    string _eventType;

    [SerializeField]
    bool _noSwitchToIdle;


    MapItem _mapItem;

    /// <summary>
    /// Looked up once on the same object and cached.
    /// </summary>
    MapItem MapIndicator
    {
        get
        {
            if (!_mapItem)
                _mapItem = GetComponent<MapItem>();

            return _mapItem;
        }
    }
    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player"))
            return;

        // Runs on every player entry, not just the first.
        MapIndicator.UnRegister();

        //Cancel aiming on quest event
        if(!_noSwitchToIdle)
        {
            ActivityManager activityManager = Linker.PlayerTransform.GetComponent<ActivityManager>();

            if (activityManager)
                activityManager.SwitchActivity<IdleActivity>();
        }

        EventsManager.LogEvent(_eventType);
        
    }
}
