/*
 * Stores per-level targets set in the Inspector and turns a finished run into a score, a class
 * from 1 to 3 and a refresh-point reward. CacuLevelClass reads the targets at levelIndex and
 * scores the time, the max combo, the total combo and the buffs against them. It sums the four
 * parts, grades the sum against m_TotalScore, and scales the reward by the monster class read from
 * InGameData.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public int m_SpendTime;
    public int m_MaxCombo;
    public int m_TotalCombo;
    public int m_TotalBuff;
    /// <summary>
    /// These are grade thresholds; CacuLevelClass reads only indexes 1 and 2, so the array needs at
    /// least three entries.
    /// </summary>
    public int[] m_TotalScore;
    public string m_MonsterPath = "Slots/Mark";
    public string m_MonsterPath2 = "Slots/Mark";
    public string m_MonsterPath3 = "Slots/Mark";
    public int m_UnlockLimit;
    public int m_MaxRefreshPoint = 1;
}

[System.Serializable]
public class LevelResult
{
    public int m_TimeScore = 0;
    public int m_MaxComboScore = 0;
    public int m_TotalComboScore = 0;
    public int m_TotalBuffScore = 0;
    public int totalScore = 0;
    public int m_LevelClass = 0;
    public int m_GetRefreshPoint = 0;
}

public class LevelInfo : MonoBehaviour
{
    public LevelData[] m_levelsInfo;

    //返回最终结果as LevelResult:
    public LevelResult CacuLevelClass(int levelIndex, int spendTime, int maxCombo, int totalCombo, int totalBuff)
    {
        LevelResult tempResult = new LevelResult();
        // All three branches score the same way and differ only in the refresh-point multiplier; a
        // class value outside these three leaves the result at its zero defaults.
        switch (InGameData.curMonsterClass)
        {
            case MONSTERCLASS.EASY:
                // The time score rewards finishing under the target. The ratio r = spendTime /
                // m_SpendTime gives 2 − r, capped at 1.25, times 220, floored at 0, plus 30. With
                // a target of 60: 60 s gives 250, 30 s hits the cap for 305, and 150 s gives −110,
                // floored to 0, so 30.
                tempResult.m_TimeScore = Mathf.Max((int)(Mathf.Min(2F - ((float)spendTime / m_levelsInfo[levelIndex].m_SpendTime), 1.25F) * 220), 0) + 30;
                // Each count scores its ratio to the level's target, capped at 1.25, times 250 and
                // truncated. Meeting the target gives 250 and the cap gives 312, so the four parts
                // together top out at 305 + 3 × 312 = 1241.
                tempResult.m_MaxComboScore = (int)(Mathf.Min((float)maxCombo / m_levelsInfo[levelIndex].m_MaxCombo, 1.25F) * 250);
                tempResult.m_TotalComboScore = (int)(Mathf.Min((float)totalCombo / m_levelsInfo[levelIndex].m_TotalCombo, 1.25F) * 250);
                tempResult.m_TotalBuffScore = (int)(Mathf.Min((float)totalBuff / m_levelsInfo[levelIndex].m_TotalBuff, 1.25F) * 250);
                tempResult.totalScore = tempResult.m_TimeScore + tempResult.m_MaxComboScore + tempResult.m_TotalComboScore + tempResult.m_TotalBuffScore;

                // A score strictly above threshold 2 gives class 3, and strictly above threshold 1
                // gives class 2; a score equal to a threshold falls to the lower class.
                if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[2])
                {
                    tempResult.m_LevelClass = 3;
                }
                else if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[1])
                {
                    tempResult.m_LevelClass = 2;
                }
                else
                {
                    tempResult.m_LevelClass = 1;
                }

                // The reward is m_MaxRefreshPoint × class / 3, truncated, and at least 1. With 3
                // and class 2 that is 2; with the default 1 and class 1 it is 0.33, truncated to
                // 0, so it becomes 1.
                tempResult.m_GetRefreshPoint = Mathf.Max((int)(m_levelsInfo[levelIndex].m_MaxRefreshPoint * tempResult.m_LevelClass / 3.0F), 1);

                break;
            case MONSTERCLASS.NORMAL:
                tempResult.m_TimeScore = Mathf.Max((int)(Mathf.Min(2F - ((float)spendTime / m_levelsInfo[levelIndex].m_SpendTime), 1.25F) * 220), 0) + 30;
                tempResult.m_MaxComboScore = (int)(Mathf.Min((float)maxCombo / m_levelsInfo[levelIndex].m_MaxCombo, 1.25F) * 250);
                tempResult.m_TotalComboScore = (int)(Mathf.Min((float)totalCombo / m_levelsInfo[levelIndex].m_TotalCombo, 1.25F) * 250);
                tempResult.m_TotalBuffScore = (int)(Mathf.Min((float)totalBuff / m_levelsInfo[levelIndex].m_TotalBuff, 1.25F) * 250);
                tempResult.totalScore = tempResult.m_TimeScore + tempResult.m_MaxComboScore + tempResult.m_TotalComboScore + tempResult.m_TotalBuffScore;

                if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[2])
                {
                    tempResult.m_LevelClass = 3;
                }
                else if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[1])
                {
                    tempResult.m_LevelClass = 2;
                }
                else
                {
                    tempResult.m_LevelClass = 1;
                }
                // Same share as the easy case, doubled after truncation and then floored at 1: 3 ×
                // 2 / 3 = 2 gives 4, while 1 × 1 / 3 truncates to 0 and the floor makes it 1.
                tempResult.m_GetRefreshPoint = Mathf.Max((int)(m_levelsInfo[levelIndex].m_MaxRefreshPoint * tempResult.m_LevelClass / 3.0F) * 2, 1);
                break;
            case MONSTERCLASS.HARD:
                tempResult.m_TimeScore = Mathf.Max((int)(Mathf.Min(2F - ((float)spendTime / m_levelsInfo[levelIndex].m_SpendTime), 1.25F) * 220), 0) + 30;
                tempResult.m_MaxComboScore = (int)(Mathf.Min((float)maxCombo / m_levelsInfo[levelIndex].m_MaxCombo, 1.25F) * 250);
                tempResult.m_TotalComboScore = (int)(Mathf.Min((float)totalCombo / m_levelsInfo[levelIndex].m_TotalCombo, 1.25F) * 250);
                tempResult.m_TotalBuffScore = (int)(Mathf.Min((float)totalBuff / m_levelsInfo[levelIndex].m_TotalBuff, 1.25F) * 250);
                tempResult.totalScore = tempResult.m_TimeScore + tempResult.m_MaxComboScore + tempResult.m_TotalComboScore + tempResult.m_TotalBuffScore;

                if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[2])
                {
                    tempResult.m_LevelClass = 3;
                }
                else if (tempResult.totalScore > m_levelsInfo[levelIndex].m_TotalScore[1])
                {
                    tempResult.m_LevelClass = 2;
                }
                else
                {
                    tempResult.m_LevelClass = 1;
                }
                // The share is tripled here, as the normal case doubles it: 3 × 3 / 3 = 3 gives 9,
                // and a share that truncates to 0 still yields 1.
                tempResult.m_GetRefreshPoint = Mathf.Max((int)(m_levelsInfo[levelIndex].m_MaxRefreshPoint * tempResult.m_LevelClass / 3.0F) * 3, 1);
                break;
        }

        return tempResult;
    }
}
