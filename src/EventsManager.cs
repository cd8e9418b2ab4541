/*
 * A static broadcast of named events: LogEvent passes the name to every subscriber and does
 * nothing when none are attached.
 */
using UnityEngine;
public static class EventsManager
{
    public delegate void EventContainer(string eventName);
    public static event EventContainer EventOccured;

    public static void LogEvent(string eventName)
    {
        if(EventOccured != null)
        {
            EventOccured(eventName);
        }
    }
}
