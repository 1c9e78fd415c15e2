/*
 * Platform that carries a timed status with a spawned effect and can be swayed through its
 * animator. Setting a status also passes it to the player, with 5 damage for non-NORMAL ones, when
 * the player stands within one unit; Update counts the duration down and restores NORMAL.
 */
using UnityEngine;
using System.Collections;
public class PlatForm : MonoBehaviour {
	private EPlatStatu curStatu = EPlatStatu.NORMAL;
	private float statuDuration;
	private Transform playerTrans;
	private Transform thisTrans;
	private Transform childTrans;
	private Transform curStatuEffect;
	public Animator swingAim;
	private Vector2 originalPara = new Vector2(0f,0f);
	public EBLOCKTYPE gemCollectType = EBLOCKTYPE.RED;
	public EPlatStatu CurStatu{
		get{
			return curStatu;
		}
	}
	void Start () {
		thisTrans = transform;
		childTrans = thisTrans.GetChild(0);
		playerTrans = GameContrl.Instance.playerActor.transform;
	}

	void Update () {
		if(statuDuration>0f){
			statuDuration-= Time.deltaTime;
			if(statuDuration<=0f){
				SetPlatStatu(EPlatStatu.NORMAL,0);
			}
		}
	}

	/// <summary>
	/// Re-setting the current status only restarts its timer. Otherwise the old effect returns to
	/// the pool, and a non-NORMAL status spawns Net's effect at that enum value under the first
	/// child.
	/// </summary>
	public void SetPlatStatu(EPlatStatu statu,float duration = 5f){
		float distance = Vector3.Distance(playerTrans.position,thisTrans.position);
		if(distance<=1f){
			GameContrl.Instance.SwitchPlayerStatu(statu);
			if(statu != EPlatStatu.NORMAL)
				GameContrl.Instance.playerActor.Hurt(5f,false);
		}
		if(curStatu == statu){
			statuDuration = duration;
			return;
		}
		if(curStatuEffect!=null){
			PoolBoss.Despawn(curStatuEffect);
			curStatuEffect = null;
		}

		if(statu != EPlatStatu.NORMAL){
			statuDuration = duration;
			curStatuEffect = PoolBoss.SpawnOutsidePool(Net.Instance.platEffects[(int)statu],thisTrans.position,thisTrans.rotation);
			curStatuEffect.parent = childTrans;
			curStatuEffect.localPosition = new Vector3(0f,0f,1.78f);
			curStatuEffect.localScale = Vector3.one;
		}
		curStatu = statu;
	}

	/// <summary>
	/// Blends the animator's X and Y from zero, not from the last force, to forcePara over
	/// transTime, then sets the exact values.
	/// </summary>
	public IEnumerator SwingPlat(Vector2 forcePara,float transTime){
		float tempTime = 0f;
		if(swingAim){
			if(transTime>0f){
				while(tempTime<transTime){
					Vector2 tempforce = Vector2.Lerp(originalPara,forcePara,tempTime/transTime);
					swingAim.SetFloat("X",tempforce.x);
					swingAim.SetFloat("Y",tempforce.y);
					tempTime += Time.deltaTime;
					yield return null;
				}
			}
			swingAim.SetFloat("X",forcePara.x);
			swingAim.SetFloat("Y",forcePara.y);
		}
	}
}
