using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While the object is active the assigned component stays disabled, and it is turned back on when
/// the object is deactivated.
/// </summary>
public class QuestButtonDisabler : UiQuestElement
{
    [SerializeField]
    MonoBehaviour _componentToDisable;


	void OnEnable ()
    {
        _componentToDisable.enabled = false;
    }

    void OnDisable()
    {
        _componentToDisable.enabled = true;
    }
}
