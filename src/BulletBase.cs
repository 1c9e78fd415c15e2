/*
 * Base for pooled enemy projectiles. Awake caches the pool control, the player actor and a target
 * transform chosen by targetType. Update flies straight along forward and, once near the target,
 * calls HitActor. HitActor hurts the player only if close enough and always returns the object to
 * the pool. Subclasses override these hooks to change flight, hit test or effect.
 */
using UnityEngine;

[RequireComponent(typeof(PoolControl))]
public class BulletBase : MonoBehaviour
{
    public enum ETargetType
    {
        PLAYER,
        CURPLAT,
        TEMPPOS
    }

    public ETargetType targetType;
    public float speed = 3f;
    public int hurtPoint = 5;
    public bool needLookAim = false;
    public float hitDistance = 9f;

    protected PoolControl poolCrl;
    protected Transform targetTrans;
    protected Transform actorTrans;
    protected Actors playerActor;
    protected Transform thisTrans;

    protected virtual void Awake()
    {
        poolCrl = gameObject.GetComponent<PoolControl>();
        playerActor = GameContrl.Instance.playerActor;
        actorTrans = playerActor.transform;

        switch (targetType)
        {
            case ETargetType.PLAYER:
                targetTrans = actorTrans;
                break;
            case ETargetType.CURPLAT:
                targetTrans = Net.Instance.CurPlatform;
                break;
            case ETargetType.TEMPPOS:
                targetTrans = Net.Instance.CurDesPos;
                break;
        }

        thisTrans = transform;
    }

    protected virtual void OnEnable()
    {
        // This runs on every reactivation from the pool, so CURPLAT and TEMPPOS pick up whatever
        // Net holds at that moment, not what it held when the object was first created.
        switch (targetType)
        {
            case ETargetType.PLAYER:
                targetTrans = actorTrans;
                break;
            case ETargetType.CURPLAT:
                targetTrans = Net.Instance.CurPlatform;
                break;
            case ETargetType.TEMPPOS:
                targetTrans = Net.Instance.CurDesPos;
                break;
        }

        if (needLookAim && targetTrans != null)
        {
            thisTrans.LookAt(targetTrans);
        }
    }

    protected virtual void Update()
    {
        thisTrans.position += thisTrans.forward * speed * Time.deltaTime * InGameData.bulletSpeedMult;
        // This compares the squared distance with hitDistance, so hitDistance works as a squared
        // radius: 9 means within 3 units.
        if ((thisTrans.position - targetTrans.position).sqrMagnitude < hitDistance)
        {
            HitActor();
        }
    }

    public virtual void HitActor()
    {
        // The player test uses hitDistance + 1 as its squared radius: with 9 the player must be
        // within sqrt(10), about 3.16 units.
        if ((thisTrans.position - actorTrans.position).sqrMagnitude < hitDistance + 1)
        {
            playerActor.Hurt(hurtPoint, false);
        }
        poolCrl.PoolRecycle();
    }

    public virtual void HitRecycle()
    {
        poolCrl.PoolRecycle();
    }
}
