/*
 * Straight-flying projectile whose target is the current net's destination point, fetched again on
 * each enable. It moves and hits as the base does, hurting the player only within a squared
 * distance of hitDistance + 1.
 */
using UnityEngine;

public class BulletTempPos : BulletBase
{
    protected override void Awake()
    {
        poolCrl = gameObject.GetComponent<PoolControl>();
        playerActor = GameContrl.Instance.playerActor;
        actorTrans = playerActor.transform;

        thisTrans = transform;
    }

    protected override void OnEnable()
    {
        targetTrans = GameContrl.Instance.CurNet.CurDesPos;
    }

    public override void HitActor()
    {
        if ((thisTrans.position - actorTrans.position).sqrMagnitude < hitDistance + 1)
        {
            playerActor.Hurt(hurtPoint, false);
        }
        poolCrl.PoolRecycle();
    }
}
