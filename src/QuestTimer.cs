/*
 * A countdown attached to a quest object. The quest reports each action index to OnActionStart:
 * the start index subscribes to events and starts a countdown shown in the UI, and the end index
 * stops it as a win. If _endEventName arrives first, the stop counts as a loss and ends both the
 * quest and _endAction with false. If the countdown runs out, _endAction begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestTimer : MonoBehaviour
{
    [SerializeField]
    float _endTime;

    [SerializeField]
    int _startActionIndex;

    [SerializeField]
    int _endActionIndex;

    [SerializeField]
    QuestAction _endAction;
    [SerializeField]
    string _endEventName;


    QuestBase _quest;

    /// <summary>
    /// The QuestBase on the same object, looked up once and cached.
    /// </summary>
    QuestBase Quest
    {
        get
        {
            if (!_quest)
                _quest = GetComponent<QuestBase>();

            return _quest;
        }
    }
    void StartTimer()
    {
       
        EventsManager.EventOccured += OnEventOccured;
        StartCoroutine(Timer());
    }



    IEnumerator Timer()
    {
        UiManager.Instance.ShowTimer();

        float timer = _endTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // The value is lowered before it is shown, so the last update can show 0 or a small
            // negative number.
            UiManager.Instance.UpdateTimer(timer);

            yield  return new WaitForEndOfFrame();
        }

        // The event subscription stays active after expiry until StopTimer runs.
        _endAction.Begin(Quest);
    }




    public void OnActionStart(int actionIndex)
    {
        // Both checks run, so if the two indexes are equal the timer starts and is stopped at once
        // as a win.
        if (actionIndex == _startActionIndex)
            StartTimer();

        if (actionIndex == _endActionIndex)
            StopTimer(true);
    }

    public void OnEventOccured(string eventName)
    {
        if (eventName != _endEventName)
            return;

        StopTimer(false);
    }

    public void StopTimer(bool win)
    {
        UiManager.Instance.HideTimer();

        StopAllCoroutines();
        EventsManager.EventOccured -= OnEventOccured;

        if(!win)
        {
            // The quest's End coroutine runs on the quest's own component, so it is not affected
            // by this component's StopAllCoroutines.
            Quest.StartCoroutine(Quest.End(false));
            _endAction.End(false);
        }
    }

    // The event is static, so a destroyed timer, e.g. on a scene change, must leave it.
    void OnDestroy()
    {
        EventsManager.EventOccured -= OnEventOccured;
    }
}
