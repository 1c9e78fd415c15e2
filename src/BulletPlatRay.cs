/*
 * Platform laser. After preEffectTime seconds it stretches a line effect toward its target over
 * hitDuration seconds and spawns an effect at the target. It then casts one ray on the Player
 * layer to hurt the player, holds for another hitDuration, and finally hides the line and returns
 * to the pool. Update keeps the object facing the target throughout, so the ray follows it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This is the laser that target a platform like figre.
/// </summary>
public class BulletPlatRay : BulletBase
{
    public float preEffectTime = 1f;//delay time before laser playing
    private LayerMask mask;
    public Transform desPosEffect;//effect at target platform
    public Transform lineEffect;//laster effect gameobject
    public float hitDuration = 1f;//Loop time
    private Vector2 scalexz;

    protected override void Awake()
    {
        // Caches the line's authored x and z scale so the growth below changes only y.
        scalexz = new Vector2(lineEffect.localScale.x, lineEffect.localScale.z);

        playerActor = GameContrl.Instance.playerActor;
        poolCrl = gameObject.GetComponent<PoolControl>();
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

    protected override void OnEnable()
    {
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

        lineEffect.gameObject.SetActive(false);
        mask = LayerMask.NameToLayer("Player");
        StartCoroutine(PlayPreEffect());
        // Starts the line collapsed to a height of 0.1 before the coroutine grows it.
        lineEffect.localScale = new Vector3(1f, 0.1f, 1f);

        if (needLookAim || targetTrans != null)
        {
            thisTrans.LookAt(targetTrans);
        }
    }

    protected override void Update()
    {
        if (needLookAim || targetTrans != null)
        {
            thisTrans.LookAt(targetTrans);
        }
    }

    IEnumerator PlayPreEffect()
    {
        yield return new WaitForSeconds(preEffectTime);

        // The length is measured once, when the delay ends; the 0.5 stops it short of the target,
        // e.g. a target 10.5 units away gives 10.
        float dis = Vector3.Distance(thisTrans.position, targetTrans.position) - 0.5f;
        lineEffect.gameObject.SetActive(true);

        float tempDuration = 0f;
        while (tempDuration < hitDuration)
        {
            tempDuration += Time.deltaTime;
            // The y scale runs linearly from 0.1 to dis: with hitDuration 1 and dis 10 it is about
            // 5 at half a second. Mathf.Lerp clamps t, so the last frame ends exactly at dis.
            lineEffect.localScale = new Vector3(scalexz.x, Mathf.Lerp(0.1f, dis, tempDuration / hitDuration), scalexz.y);
            yield return null;
        }

        if (desPosEffect)
        {
            PoolBoss.SpawnOutsidePool(desPosEffect, targetTrans.position, Quaternion.identity);
        }
        RaycastHit hit;
        // There is one ray test per shot, at full length, so the player is hurt only if standing
        // in the beam at that instant.
        if (Physics.Raycast(thisTrans.position, thisTrans.forward, out hit, hitDistance, 1 << mask.value))
        {
            playerActor.Hurt(hurtPoint, false);
        }
        yield return new WaitForSeconds(hitDuration);

        lineEffect.gameObject.SetActive(false);
        poolCrl.PoolRecycle();
    }
}
