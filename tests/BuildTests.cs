/*
 * Setting experience to 300 must raise the level exactly once, fire LevelUp once, keep the surplus
 * and save the new level to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void ExperiencePastTheThresholdGainsOneLevelAndKeepsTheSurplus()
    {
        int raised = 0;
        System.Action onLevelUp = () => raised++;
        PlayerData.LevelUp += onLevelUp;
        try
        {
            PlayerData.Exp = 300f;
        }
        finally
        {
            PlayerData.LevelUp -= onLevelUp;
        }
        Assert.Equal(2, PlayerData.Level);
        // 300 in and 50 kept means the first threshold takes 250.
        Assert.Equal(50f, PlayerData.Exp);
        Assert.Equal(425f, PlayerData.ExpToNextLevel, 3);
        Assert.Equal(1, raised);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }
}
