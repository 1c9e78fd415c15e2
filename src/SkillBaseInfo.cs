using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable, so skill settings are edited in the inspector.
/// </summary>
[System.Serializable]
public class SkillBaseInfo{
    /// <summary>
    /// 这个脚本用于记录角色的技能所有属性
    /// </summary>
    public int m_SkillNum;
    /// <summary>
    /// 标记会随机到这里的索引
    /// </summary>
    public List<int> m_SectionIndex;

    public List<Transform> m_SecSlots;
    /// <summary>
    /// 多个出场点的情况下使用技能
    /// </summary>
    public Transform m_Bullet;

    public bool slotParent = false;
    /// <summary>
    /// The life time.
    /// </summary>
    public float lifeTime = 3;
}

[System.Serializable]
public class SkillSpecialInfo{
    public int m_SkillNum;
    /// <summary>
    /// 出场点
    /// </summary>
    public List<Transform> m_SkillSlots;

    /// <summary>
    /// The m_ bullet.
    /// 子弹
    /// </summary>
    public Transform m_Bullet;

    /// <summary>
    /// The bullet parent.
    /// </summary>
    public bool slotParent = false;
    /// <summary>
    /// The life time.
    /// </summary>
    public float lifeTime = 3;
}

/// <summary>
/// Like SkillSpecialInfo, plus animation timing and the state to return to.
/// </summary>
[System.Serializable]
public class skillroundinfo{
    public int m_Skillnum;
    public List<Transform> m_SkillSlots;
    public Transform m_Bullet;
    public bool slotParent = false;
    /// <summary>
    /// The life time.
    /// </summary>
    public float lifeTime = 3;
    /// <summary>
    /// 动画过程时间
    /// </summary>
    public float animTime = 2;

    /// <summary>
    /// 动画结束返回搜憨，播放动画时启动
    /// </summary>
    public int endAnimState;
}

[System.Serializable]
public class Effectlife{
    /// <summary>
    /// The this object.
    /// </summary>
    public Transform thisObj;
    /// <summary>
    /// The slot.
    /// </summary>
    public Transform slot;

    /// <summary>
    /// The need parent.
    /// </summary>
    public bool needParent = true;
}

/// <summary>
/// Serialized list of parts per section.
/// </summary>
[System.Serializable]
public class SectionParts{
    /// <summary>
    /// 布丁需要清除的部位
    /// </summary>
    public Transform[] parts;
}
