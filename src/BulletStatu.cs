/*
 * Projectile aimed at the current platform whatever targetType says. It flies with the base Update
 * and, on arrival, puts statuType on that platform for affectTime seconds instead of hurting the
 * player.
 */
using UnityEngine;

public class BulletStatu : BulletBase
{
    public EPlatStatu statuType;
    public float affectTime = 5f;

    private PlatForm targetPlat;
    protected override void Awake()
    {
        poolCrl = gameObject.GetComponent<PoolControl>();
        targetTrans = Net.Instance.CurPlatform;
        targetPlat = targetTrans.GetComponent<PlatForm>();
        thisTrans = transform;
    }

    protected override void OnEnable()
    {
        targetTrans = Net.Instance.CurPlatform;
        targetPlat = targetTrans.GetComponent<PlatForm>();
    }

    public override void HitActor()
    {
        targetPlat.SetPlatStatu(statuType, affectTime);
        poolCrl.PoolRecycle();
    }
}
