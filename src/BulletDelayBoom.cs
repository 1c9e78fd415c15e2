/*
 * Lobbed bomb. It arcs from its position at enable time to DesPos, plays a landing animation once,
 * waits waitTime seconds, then explodes once. The explosion hurts the player if within hitDistance
 * and returns the bomb to the pool.
 */
using UnityEngine;

public class BulletDelayBoom : BulletBase
{
    private Vector3 initPos;
    private Vector3 desPos = Vector3.zero;
    private float lerpValue = 0f;
    private float boomTime = 0f;
    public float waitTime = 2f;
    public AnimationCurve yOffsetValue;
    private bool isRecycle = false;
    public Animator anim;
    private bool animTrigger = false;

    /// <summary>
    /// This does not call the base, so no target lookup or aiming happens; DesPos keeps its last
    /// value unless the spawner sets it.
    /// </summary>
    protected override void OnEnable()
    {
        lerpValue = 0f;
        boomTime = 0f;
        isRecycle = false;
        animTrigger = false;
        initPos = thisTrans.position;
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
            // Flight lasts 1/speed seconds: with speed 3, about 0.33 s. Vector3.Lerp clamps t
            // above 1, and the curve adds height at each fraction of the flight.
            lerpValue += Time.deltaTime * speed;
            thisTrans.position = Vector3.Lerp(initPos, desPos, lerpValue) + new Vector3(0f, yOffsetValue.Evaluate(lerpValue), 0f);
        }
        else
        {
            if (anim && !animTrigger)
            {
                anim.SetBool("IsLand", true);
                animTrigger = true;
            }
            if (boomTime < waitTime)
            {
                boomTime += Time.deltaTime;
            }
            else
            {
                // This guard keeps Boom to a single run if Update fires again before the recycle
                // takes effect.
                if (!isRecycle)
                {
                    Boom();
                }
            }
        }
    }

    private void Boom()
    {
        isRecycle = true;

        // Here hitDistance is compared with the plain distance, not its square.
        if (Vector3.Distance(thisTrans.position, playerActor.transform.position) < hitDistance)
        {
            playerActor.Hurt(hurtPoint, false);
        }
        poolCrl.PoolRecycle();
    }
}
