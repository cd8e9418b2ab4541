/*
 * Stores the player's progress and settings in PlayerPrefs, one key per value, read on every get
 * with a default for a missing key. Every setter saves at once, and several clamp their input
 * first. Booleans are stored as 1 or 0. Exp also drives levelling: reaching the threshold raises
 * Level, grows the threshold and raises the LevelUp event.
 */
using UnityEngine;
using UnityEngine.Advertisements;
public static class PlayerData
{
    public const int StatusPointsRange = 100;
    public const int MaxHealth = 100;
    public const int MaxArmor = 100;
    const float NextLvlMultuplier = 1.7F;
    public const int HiddentObjectsTotal = 20;
    public static event System.Action LevelUp;

    public static int HiddenObjectsCollected
    {
        get
        {
            return PlayerPrefs.GetInt("HiddenObjectsCollected", 0);
        }
        set
        {
            // The running total is kept apart from the per-index flags, so a pickup has to update
            // both.
            PlayerPrefs.SetInt("HiddenObjectsCollected", value);
            PlayerPrefs.Save();
        }

    }
    public static bool IsHidObjCollected(int index)
    {
        // Each hidden object has its own key, the prefix followed by its index, set to 1 once it
        // is collected.
        return PlayerPrefs.GetInt("HiddenObject" + index, 0) == 1;
    }
    public static void OnHidObjCollected(int index)
    {
        PlayerPrefs.SetInt("HiddenObject" + index, 1);
        PlayerPrefs.Save();
    }
    public static int EnemiesKilled
    {
        get
        {
            return PlayerPrefs.GetInt("EnemiesKilled", 0);
        }
        set
        {
            PlayerPrefs.SetInt("EnemiesKilled", value);
            PlayerPrefs.Save();
        }

    }
    public static int CivilianKilled
    {
        get { return PlayerPrefs.GetInt("CivilianKilled", 0); }
        set
        {
            PlayerPrefs.SetInt("CivilianKilled", value);
            PlayerPrefs.Save();
        }
    }
    public static int Status
    {
        get
        {
            return PlayerPrefs.GetInt("Status", 0);
        }
        set
        {
            // Status is held within plus or minus StatusPointsRange: 150 is stored as 100 and -130
            // as -100.
            if (value < -PlayerData.StatusPointsRange)
            {
                value = -PlayerData.StatusPointsRange;
            }
            else if (value > PlayerData.StatusPointsRange)
            {
                value = PlayerData.StatusPointsRange;
            }
            PlayerPrefs.SetInt("Status", value);
            PlayerPrefs.Save();
        }


    }
    public static float CurrentArmor
    {
        get
        {
            return PlayerPrefs.GetFloat("CurrentArmor", 0);
        }
        set
        {
            // Armor is floored at zero, so a negative value is stored as 0.
            if (value < 0)
            {
                value = 0;
            }
            PlayerPrefs.SetFloat("CurrentArmor", value);
            PlayerPrefs.Save();
        }
    }
    public static float Exp
    {
        get
        {
            return PlayerPrefs.GetFloat("Exp", 0);
        }
        set
        {
            // The overflow is taken from the old threshold before the threshold grows. From the
            // default 250, setting 300 stores 50, raises the threshold to 425 and adds one level.
            if (value >= ExpToNextLevel)
            {
                var rest = value - ExpToNextLevel;
                PlayerPrefs.SetFloat("Exp", rest);
                ExpToNextLevel *= NextLvlMultuplier;
                // Only one level is gained per set: setting 700 from 250 stores 450, which is
                // above the new 425 threshold, but the next level waits for the next assignment.
                Level++;
                // LevelUp subscribers run before analytics is told the new level, and both see
                // Level already incremented.
                if(LevelUp != null)
                {
                    LevelUp();
                }
                if (AnalyticManager.Instance)
                {
                    AnalyticManager.Instance.LevelUp(Level);
                }
            }
            else
            {
                PlayerPrefs.SetFloat("Exp", value);
            }
            PlayerPrefs.Save();
        }
    }
    public static float ExpToNextLevel
    {
        get
        {
            // The first threshold is 250 until a level-up writes a larger one.
            return PlayerPrefs.GetFloat("ExpToNextLevel", 250);
        }
        set
        {
            PlayerPrefs.SetFloat("ExpToNextLevel", value);
            PlayerPrefs.Save();
        }
    }
    public static int Level
    {
        get
        {
            return PlayerPrefs.GetInt("Level", 1);
        }
        set
        {
            PlayerPrefs.SetInt("Level", value);
            PlayerPrefs.Save();
        }
    }
    public static int Money
    {
        get
        {
            return PlayerPrefs.GetInt("Money", 36363636);
        }
        set
        {
            PlayerPrefs.SetInt("Money", value);
            PlayerPrefs.Save();
        }
    }
    public static bool ShowArmorBonus
    {
        get
        {
            return PlayerPrefs.GetInt("ShowArmorBonus", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowArmorBonus", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static int AmmoCount
    {
        get
        {
            return PlayerPrefs.GetInt("AmmoCount", 3636);
        }
        set
        {
            // Negative ammo is stored as 0.
            if (value < 0)
                value = 0;
            PlayerPrefs.SetInt("AmmoCount", value);
            PlayerPrefs.Save();
        }
    }
    public static bool RestartQuest
    {
        get
        {
            return PlayerPrefs.GetInt("RestartQuest", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("RestartQuest", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static bool AppRated
    {
        get { return PlayerPrefs.GetInt("AppRated", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("AppRated", value ? 1 : 0);
            PlayerPrefs.Save();
        }

    }
    public static float LookSenseMulti
    {
        get
        {
            return PlayerPrefs.GetFloat("LookSenseMulti", 1);
        }
        set
        {
            // Look sensitivity is clamped to the range 0.1 through 2.
            if (value < 0.1f)
            {
                value = 0.1f;
            }
            if (value > 2)
            {
                value = 2;
            }
            PlayerPrefs.SetFloat("LookSenseMulti", value);
            PlayerPrefs.Save();
        }
    }
    public static int RewardLevel
    {
        get
        {
            return PlayerPrefs.GetInt("RewardLevel", 0);
        }
        set
        {
            // Negative reward levels are stored as 0.
            if (value < 0)
                value = 0;
            PlayerPrefs.SetInt("RewardLevel", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Start with 1000. Add 1000 for each of the first five levels, then 100 per level.
    /// For example, 3 gives 4000 and 6 gives 6100.
    /// </summary>
    public static int GetRewardMoneyAmount(int rewardLevel)
    {
        int result = 1000;
        // A reward level of zero or less skips the loop and returns 1000.
        for (int j = 0; j < rewardLevel; j++)
        {
            result += j < 5 ? 1000 : 100;
        }
        return result;
    }
}
