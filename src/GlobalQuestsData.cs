/*
 * Asset holding every quest stage, where each stage is matched by quest id plus stage id.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class GlobalQuestsData : ScriptableObject
{
    public StageData[] Stages;
    public string QuestName;
    public QuestReward Reward;

    public StageData GetStageData(int questId, int stageId)
    {
        foreach (StageData data in Stages)
        {
            // Returns the first match in array order, or null when none matches.
            if (data.QuestId == questId && data.Id == stageId)
                return data;
        }

        return null;
    }

    public int GetStagesCount(int questId)
    {
        return Stages.Count(d => d.QuestId == questId);
    }
}
