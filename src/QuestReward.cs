/// <summary>
/// Gold and experience amounts passed to the completion panel when a quest is won.
/// </summary>
[System.Serializable]
public class QuestReward
{
    public int Gold;
    public int Exp;
}
