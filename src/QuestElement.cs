using UnityEngine;

/// <summary>
/// Base for objects that belong to one quest stage. The manager calls OnLoadedToList on each of
/// them at load and Enable on those whose quest and stage IDs match; the base toggles only this
/// component's enabled flag.
/// </summary>
public class QuestElement : MonoBehaviour
{
    [SerializeField]
    int _questId;
    [SerializeField]
    int _stageId;


    public virtual void OnLoadedToList()
    {
        enabled = false;
    }

    public virtual void Enable(bool enable)
    {
        enabled = enable;
    }

    public bool IsMatch(int questId, int stageId)
    {
        return _questId == questId && _stageId == stageId;
    }
}
