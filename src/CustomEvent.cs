/*
 * Logs its configured event name through EventsManager whenever LogEvent is called, for example by
 * EventListenerUI.
 */
using UnityEngine;

public class CustomEvent : MonoBehaviour
{
    // SERIALIZED, LOCAL

    #region serialized

    [SerializeField]
    string _eventType;

    #endregion


    // LOCAL

    #region public

    public void LogEvent()
    {
        EventsManager.LogEvent(_eventType);
    }

    #endregion
}
