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
            // This waits about one frame per step while subtracting the previous frame's time, so
            // the action lasts roughly _actionTime.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        EventsManager.LogEvent(EndEventName);
    }
}
