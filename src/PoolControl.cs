/*
 * Returns a pooled object to PoolBoss after liveDuration seconds while autoRecycle is set, or
 * whenever PoolRecycle is called, first spawning recycleEffect, if any, at the object's position
 * plus recycleEffectOffset.
 */
using UnityEngine;

//管理游戏对象的回收，放在对象池中
public class PoolControl : MonoBehaviour {
    public Transform recycleEffect;
    public Vector3 recycleEffectOffset = Vector3.zero;
    public float liveDuration = 3;
    public bool autoRecycle = true;

    private float timeCount;
    private Transform thisTrans;

    void Awake()
    {
        thisTrans = this.transform;
    }

    void OnEnable()
    {
        // Resets the timer on each spawn so a reused object gets its full lifetime.
        timeCount = 0;
    }

    void Update()
    {
        if (autoRecycle)
        {
            timeCount += Time.deltaTime;
            if (timeCount >= liveDuration)
            {
                PoolRecycle();
            }
        }
    }

    //删除自身然后回收到对象池中

    public void PoolRecycle()
    {
        if (this.recycleEffect != null)
        {
            PoolBoss.SpawnOutsidePool(this.recycleEffect, thisTrans.position + recycleEffectOffset, thisTrans.rotation);
        }
        this.timeCount = 0;
        PoolBoss.Despawn(thisTrans);
    }
}
