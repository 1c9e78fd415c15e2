/*
 * Lobbed bomb that arcs from its enable-time position to InGameData.tempPos. It then waits where
 * it lands until the target comes within hitDistance (plain distance) and explodes through
 * HitActor.
 */
using UnityEngine;

public class BulletTriggerBoom : BulletBase
{
    private Vector3 initPos;
    private Vector3 desPos = Vector3.zero;
    private float lerpValue = 0f;
    public AnimationCurve yOffsetValue;
    private bool isRecycle = false;

    /// <summary>
    /// This does not call the base, so the target stays the one resolved in Awake; DesPos can still
    /// be set after enable to redirect the arc.
    /// </summary>
    protected override void OnEnable()
    {
        lerpValue = 0f;
        isRecycle = false;
        initPos = thisTrans.position;
        desPos = InGameData.tempPos;
    }

    public Vector3 DesPos
    {
        get { return desPos; }
        set { desPos = value; }
    }

    protected override void Update()
    {
        if (lerpValue < 1f)
        {
            lerpValue += Time.deltaTime * speed;
            thisTrans.position = Vector3.Lerp(initPos, desPos, lerpValue) + new Vector3(0f, yOffsetValue.Evaluate(lerpValue), 0f);
        }
        else if (Vector3.Distance(thisTrans.position, targetTrans.position) < hitDistance)
        {
            Boom();
        }
    }

    private void Boom()
    {
        isRecycle = true;

        HitActor();

        poolCrl.PoolRecycle();
    }
}
