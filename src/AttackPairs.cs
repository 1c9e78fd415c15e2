using UnityEngine;

[System.Serializable]
public class PairAttackInfo{
    public Transform atTrans;
    public int attackIndex;
}

public class AttackPairs : MonoBehaviour {

    /// <summary>
    /// The index of the pair.
    /// </summary>
    [HideInInspector]
    public int pairIndex;

    public PairAttackInfo[] pairInfo;

    /// <summary>
    /// The current trans.
    /// </summary>
    [HideInInspector]
    public Transform curTrans;

    /// <summary>
    /// 随机动点
    /// </summary>
    /// <returns></returns>
    public Transform RandomPairTrans(){
        // The integer Random.Range excludes the upper bound, so any entry can be picked. pairInfo
        // must not be empty.
        pairIndex = Random.Range(0,pairInfo.Length);

        return pairInfo[pairIndex].atTrans;
    }

    /// <summary>
    /// 按当前索引生成攻击
    /// </summary>
    public void SpecialPairAttack(){
        // This uses the index from the last RandomPairTrans call, or 0 before any call.
        Net.Instance.SpawSpecialBullet(pairInfo[pairIndex].attackIndex);
    }
}
