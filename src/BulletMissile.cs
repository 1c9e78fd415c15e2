/*
 * Homing projectile. Each frame it turns partway toward the target, moves forward, and calls
 * HitActor once within 3 units (squared distance below 9, not hitDistance).
 */
using UnityEngine;

public class BulletMissile : BulletBase
{
    private float lerpValue = 0f;
    private float correctFactor = 0.1f;
    private Vector3 lastPlayerPosition = Vector3.zero;

    protected override void OnEnable()
    {
        lerpValue = 0f;
    }

    protected override void Update()
    {
        //if player move, we should reset lerp value to make target look more follow
        if ((targetTrans.position - lastPlayerPosition).sqrMagnitude > 0.5f)
        {
            lerpValue = 0f;
        }

        // The turn blend grows by 0.1 per second, so turning tightens while the target stays
        // still. A move of more than about 0.71 units in one frame (squared 0.5) restarts it.
        // lastPlayerPosition is not reset on enable, so it carries over between pool uses.
        lerpValue += Time.deltaTime * correctFactor;
        thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation, Quaternion.LookRotation(targetTrans.position - thisTrans.position), lerpValue);
        thisTrans.position += thisTrans.forward * speed * Time.deltaTime * InGameData.bulletSpeedMult;
        lastPlayerPosition = targetTrans.position;

        if ((thisTrans.position - targetTrans.position).sqrMagnitude < 9f)
        {
            HitActor();
        }
    }
}
