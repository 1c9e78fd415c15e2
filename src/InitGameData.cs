/*
 * On Awake, loads the LevelInfo config and can wipe all PlayerPrefs. It then fills in any missing
 * save keys with defaults, applies the stored language, and can overwrite progress with cheat
 * values. CheckStorage writes only absent keys, so existing progress survives every launch.
 * Clearing must come before the defaults, the language lookup relies on LevelLanguage existing,
 * and Cheat runs last so its values win.
 */
using UnityEngine;

public class InitGameData : MonoBehaviour
{
    private LevelInfo levelInfo = null;
    public bool isCheat = false;
    public bool clearData = false;
    void Awake()
    {
        // CheckStorage and Cheat both read m_levelsInfo.Length, so this asset must load before
        // they run.
        levelInfo = Resources.Load("Config/LevelInfo", typeof(LevelInfo)) as LevelInfo;

        if (clearData)
        {
            PlayerPrefs.DeleteAll();
        }

        CheckStorage();

        InitGamedata();


        if (isCheat)
        {
            Cheat();
        }
    }


    /// <summary>
    /// 检查本地数据结构
    /// </summary>
    private void CheckStorage()
    {
        if (!PlayerPrefs.HasKey("FirstRun"))
        {
            PlayerPrefs.SetInt("FirstRun", 0);          // 0:首次启动  1：不是第一次
        }

        if (!PlayerPrefs.HasKey("LevelLanguage"))
        {
            PlayerPrefs.SetString("LevelLanguage","EN");    //EN 默认为英语
        }

        if (!PlayerPrefs.HasKey("TotalStar"))
        {
            PlayerPrefs.SetInt("TotalStar",0);
        }

        if (!PlayerPrefs.HasKey("LeftStar"))
        {
            PlayerPrefs.SetInt("LeftStar", 0);
        }


        if (!PlayerPrefs.HasKey("RereshPoint"))
        {
            PlayerPrefs.SetInt("RereshPoint",0);
        }

        // Creates the per-level keys once for each config entry, so adding levels later adds keys
        // without touching the old ones.
        for (int i = 0; i < levelInfo.m_levelsInfo.Length; i++)
        {
            if (!PlayerPrefs.HasKey("Level" + i.ToString()))
            {
                // The Level flag is 1 when the level is unlocked. Only level 0 starts unlocked:
                // with five levels, Level0 is 1 and Level1 to Level4 are 0.
                if (i == 0)
                {
                    PlayerPrefs.SetInt("Level" + i.ToString(), 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Level" + i.ToString(), 0);
                }
            }

            if (!PlayerPrefs.HasKey("LevelStar" + i.ToString()))
            {
                PlayerPrefs.SetInt("LevelStar" + i.ToString(),0);
            }

            if (!PlayerPrefs.HasKey("LevelStar2_" + i.ToString()))
            {
                PlayerPrefs.SetInt("LevelStar2_" + i.ToString(), 0);
            }

            if (!PlayerPrefs.HasKey("LevelStar3_" + i.ToString()))
            {
                PlayerPrefs.SetInt("LevelStar3_" + i.ToString(), 0);
            }

        }

        // Buffer keys exist for a fixed three slots, 0 to 2, whatever the level count.
        for (int i = 0; i < 3; i++)
        {
            if (!PlayerPrefs.HasKey("BufferNumLevel" + i.ToString()))
            {
                PlayerPrefs.SetInt("BufferNumLevel" + i.ToString(), 0);
            }

            if (!PlayerPrefs.HasKey("BufferTimeLevel" + i.ToString()))
            {
                PlayerPrefs.SetInt("BufferTimeLevel" + i.ToString(), 0);
            }
        }

        if (!PlayerPrefs.HasKey("ExPlayLevel"))
        {
            PlayerPrefs.SetInt("ExPlayLevel",0);
        }

        if (!PlayerPrefs.HasKey("MaxUnLockLevel"))
        {
            PlayerPrefs.SetInt("MaxUnLockLevel",0);
        }
    }

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    private void InitGamedata()
    {
        LocalizationText.SetLanguage(PlayerPrefs.GetString("LevelLanguage"));
    }

    /// <summary>
    /// 作弊
    /// </summary>
    private void Cheat()
    {
        // Unlocks every level and gives each one three stars in LevelStar; the LevelStar2_ and
        // LevelStar3_ keys are left unchanged.
        for (int i = 0; i < levelInfo.m_levelsInfo.Length; i++)
        {
            PlayerPrefs.SetInt("Level" + i.ToString(), 1);

            PlayerPrefs.SetInt("LevelStar" + i.ToString(), 3);
        }

        // MaxUnLockLevel is set to a fixed 30, whatever the level count.
        PlayerPrefs.SetInt("MaxUnLockLevel",30);

        // Totals scale with the level count: with 10 levels, TotalStar becomes 30 and LeftStar 10.
        PlayerPrefs.SetInt("TotalStar", levelInfo.m_levelsInfo.Length * 3);
        PlayerPrefs.SetInt("LeftStar", levelInfo.m_levelsInfo.Length * 1);

        PlayerPrefs.SetInt("RereshPoint", 90);
    }

}
