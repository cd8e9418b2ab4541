/*
 * A quest element that shows or hides its whole game object rather than toggling the component,
 * and is hidden when the manager loads it.
 */
using UnityEngine;

public class UiQuestElement :  QuestElement
{
    public override void OnLoadedToList()
    {
        gameObject.SetActive(false);
    }

    public override void Enable(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
