using UnityEngine;

/// <summary>
/// Main class for cutscene - initiates actions sequence, controlled ty setting focus on actions chain and sends end event for quest class
/// </summary>
public class CutsceneBase : QuestAction
{
    /// <summary>
    /// Runs _actionSequence in order. Each action reports back through OnActionEnd, and after the
    /// last one the owning quest moves on.
    /// </summary>
    [SerializeField]
    CutsceneAction[] _actionSequence;

    [SerializeField]
    bool _movePlayerToQuestMarker;

    int _currentActionIndex;
    QuestBase _quest;

    /// <summary>
    /// Initiates cutscene, if this start is not called from previous action 
    /// </summary>
    public override void Begin(QuestBase quest)
    {
        _quest = quest;

        _currentActionIndex = 0;
        UiManager.Instance.EnableMainPanel(false);
        Linker.PlayerTransform.GetComponent<ActivityManager>().ToIdle();

        if (_movePlayerToQuestMarker)
        {
            Linker.PlayerTransform.rotation = _quest.MarkerTransform.rotation;
            // Rotation is set before position; both are copied from the quest's start marker.
            Linker.PlayerTransform.position = _quest.MarkerTransform.position;
        }

        gameObject.SetActive(true);

        // _actionSequence must not be empty, or index 0 throws.
        StartAction(_currentActionIndex);

        if (SoundManager.Instance)
            SoundManager.Instance.PasueAllAudio();
    }

    /// <summary>
    /// Delegates one action to start - for each new action 
    /// </summary>
    /// <param name="index"> Action index in array </param>
    void StartAction(int index)
    {
        _actionSequence[index].StartAction(this);
    }

    /// <summary>
    /// Delegates next action in chain - triggered from each ActionClass, when it is absolutely should perform something
    /// </summary>
    void NextAction()
    {
        _currentActionIndex++;

        if (_currentActionIndex >= _actionSequence.Length)
        {
            End(true);
        }
        else
        {
            StartAction(_currentActionIndex);
        }
    }

    public void OnActionEnd()
    {
        NextAction();
    }

    /// <summary>
    /// Ends the cutscene - called in two scenarios: if the actions chain is over, or if method was called from ActionsQuest when player fails desired tasks during the cutscene
    /// </summary>
    public override void End(bool win = true)
    {
        if (SoundManager.Instance)
            SoundManager.Instance.ResumePauseAudio();

        UiManager.Instance.EnableMainPanel(true);
        Linker.PlayerTransform.GetComponent<ActivityManager>().ToNormal();

        gameObject.SetActive(false);

        // On a failed quest the cutscene only cleans up and does not advance the quest.
        if (!win)
            return;

        _quest.NextAction();
    }
}
