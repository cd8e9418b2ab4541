using System.Collections;
using UnityEngine;

public class SecondQuestFinal : CutsceneAction
{
    [SerializeField]
    float _actionTime;

    public override void StartAction(CutsceneBase cutscene)
    {
        base.StartAction(cutscene);
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        float timer = _actionTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // One frame per step, each subtracting its own time, so the action lasts _actionTime.
            yield return null;
        }

        EventsManager.LogEvent(EndEventName);
    }
}
