/*
 * Inspector-filled skill table: for each buffer type it holds an unlock level and two arrays of
 * upgrade steps, each step pairing a star cost with a value.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeData
{
    public int m_SpendStars;
    public float m_Val;
}

[System.Serializable]
public class SkillData
{
    public EActorBuffer m_bufferType;
    public UpgradeData[] m_Time;      //技能参数
    public UpgradeData[] m_Num;       //技能参数
    public int m_UnlockLevel;         //技能解锁需求
}

public class BufferConifg : MonoBehaviour
{
    public SkillData[] skillsInfo;
}
