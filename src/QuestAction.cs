/*
 * Base step of a quest, whose Begin and End do nothing until overridden.
 */
using UnityEngine;

public class QuestAction : MonoBehaviour
{
    public virtual void Begin(QuestBase quest)
    {

    }

    public virtual void End(bool win = true)
    {
    }
}
