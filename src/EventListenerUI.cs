/*
 * Turns a pointer press on this UI element into the event of the CustomEvent found on the same
 * object in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventListenerUI : MonoBehaviour, IPointerDownHandler
{
    // LOCAL

    CustomEvent _event;

    // UNITY MESSAGES

    #region unity

    void Awake()
    {
        _event = GetComponent<CustomEvent>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_event)
            return;

        _event.LogEvent();
    }

    #endregion
}
