/*
 * StageData holds the serialized settings of one quest step. QuestStage.Begin activates the stage,
 * resets the count of required end events and subscribes to EventsManager; each matching event
 * lowers the count, and at zero End hides the tip, unsubscribes and moves the quest on through
 * NextAction. While active, the stage shows its tip and its quest elements, and the tip can hide
 * itself after a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageData
{
    public int QuestId;
    public int Id;

    public string TipText;
    public float AutoHideTipTime;

    public string EndEventName;
    /// <summary>
    /// Number of EndEventName events needed: 3 ends the stage on the third match; 0 or less makes
    /// OnEventOccurred return at once, so events never end the stage.
    /// </summary>
    public int EventsCount;
}


public class QuestStage : QuestAction
{
    [SerializeField]
    StageData _data;


    QuestBase _quest;
    int _eventsLeft;

    Coroutine _timerCoroutine;


    public int Id { get { return _data.Id; } }


    public override void Begin(QuestBase quest)
    {
        gameObject.SetActive(true);

        _quest = quest;
        // Reset on every Begin, so a stage can be run again.
        _eventsLeft = _data.EventsCount;

        EventsManager.EventOccured += OnEventOccurred;

        if(AnalyticManager.Instance)
            AnalyticManager.Instance.StageBegin(_quest.Id, Id);

        ShowTip();
    }


    void ShowTip(bool show = true)
    {
        if(show)
        {
            // A tip shorter than 2 characters counts as no tip, and then no timer starts and the
            // stage's quest elements are not shown.
            if (_data.TipText.Length < 2)
                return;

            // With AutoHideTipTime at 0 or below, the tip stays until the stage ends.
            if (_data.AutoHideTipTime > 0)
                _timerCoroutine = StartCoroutine(TipTimer());

            UiManager.Instance.ShowTip(true, _data.TipText);
            QuestManager.Instance.ShowQuestElement(_quest.Id, Id, true);
        }
        else
        {
            // Hiding also hides the quest elements, even if no tip was shown.
            if (_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);

            UiManager.Instance.ShowTip(false, string.Empty);
            QuestManager.Instance.ShowQuestElement(_quest.Id, Id, false);
        }

      
    }


    IEnumerator TipTimer()
    {
        float timer = _data.AutoHideTipTime;

        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        ShowTip(false);
    }


    public void OnEventOccurred(string oEventType)
    {
        // Once the count reaches zero, later events are ignored, so End is not called twice.
        if (_eventsLeft <= 0)
            return;

        if (oEventType == _data.EndEventName)
            _eventsLeft--;

        if (_eventsLeft <= 0)
            End();
    }


    /// <summary>
    /// End(false) closes the stage without moving the quest on.
    /// </summary>
    public override void End(bool win = true)
    {
        ShowTip(false);

        gameObject.SetActive(false);

        EventsManager.EventOccured -= OnEventOccurred;

        if (!win)
            return;

        _quest.NextAction();
    }

    /// <summary>
    /// Removes the handler from the static event if the stage is destroyed without End.
    /// </summary>
    void OnDestroy()
    {
        EventsManager.EventOccured -= OnEventOccurred;
    }
}
