/*
 * Short-lived hit zone. While active for activeTime seconds it hurts the player once if within
 * checkDistance, then deactivates itself. If the time runs out first, it deactivates without
 * hurting.
 */
using UnityEngine;

public class SkillAttack : MonoBehaviour
{
    public float activeTime = 0.3f;
    public float hurtPoint = 5f;
    public float checkDistance = 1f;
    private float curLifeTime = 0f;
    private Actors player;
    private Transform playerTrans;
    private Transform thisTrans;

    private void OnEnable()
    {
        // The player is cached only on the first enable; later enables reuse it and just reset the
        // timer.
        if (player == null)
        {
            player = GameContrl.Instance.playerActor;
            playerTrans = player.transform;
            thisTrans = transform;
        }
        curLifeTime = 0f;
    }

    private void Update()
    {
        if (curLifeTime < activeTime)
        {
            curLifeTime += Time.deltaTime;
            // The frame that crosses activeTime ends the zone without a distance check, so a
            // player stepping in on that frame is not hit.
            if (curLifeTime >= activeTime)
            {
                checkFinish(false);
            }
            else
            {
                if (Vector3.Distance(thisTrans.position, playerTrans.position) <= checkDistance)
                {
                    checkFinish(true);
                }
            }
        }
    }

    private void checkFinish(bool hitActor)
    {
        if (hitActor)
        {
            player.Hurt(hurtPoint, false);
        }
        gameObject.SetActive(false);
        curLifeTime = 0f;
    }
}
