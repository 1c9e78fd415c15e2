/*
 * Delayed ray attack. After preEffectTime seconds it casts a ray along its forward axis every 0.05
 * s. On hitting the Player layer it hurts the player once and returns to the pool.
 */
using UnityEngine;
using System.Collections;

public class BulletDelayRay : BulletBase
{
    public float preEffectTime = 1f;
    private bool isRecycle = false;
    private bool canCheck = false;
    private LayerMask mask;
    private float lastTime = 0f;
    private float checkInteval = 0.05f;
    private RaycastHit hit;

    protected override void OnEnable()
    {
        lastTime = 0f;
        // NameToLayer gives a layer index; the Raycast below shifts 1 by it to build the bit mask
        // for that single layer.
        mask = LayerMask.NameToLayer("Player");
        isRecycle = false;
        canCheck = false;
        StartCoroutine(PlayPreEffect());
    }

    protected override void Update()
    {
        if (!isRecycle && canCheck)
        {
            lastTime += Time.deltaTime;
            // lastTime resets after each cast whether or not it hit, so casts stay checkInteval
            // apart.
            if (lastTime >= checkInteval)
            {
                if (Physics.Raycast(thisTrans.position, thisTrans.forward, out hit, hitDistance, 1 << mask.value))
                {
                    isRecycle = true;
                    // The ray's hit is the player's, so it hurts without the base's squared check.
                    playerActor.Hurt(hurtPoint, false);
                    poolCrl.PoolRecycle();
                }
                lastTime = 0f;
            }
        }
    }

    IEnumerator PlayPreEffect()
    {
        yield return new WaitForSeconds(preEffectTime);
        canCheck = true;
    }
}
