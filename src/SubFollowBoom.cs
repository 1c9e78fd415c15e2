/*
 * Homing sub-monster: flies forward while turning toward the player, and on coming within 3 units
 * hurts the player once and dies.
 */
using UnityEngine;

public class SubFollowBoom : SubActionBase {
	public float speed = 6f;
	private bool isHit = false;
	public float hurtPoint = 10f;
	public float hurtDistance = 9f;
	private float lerpValue = 0f;
	private float correctFactor = 0.1f;
	private Transform thisTrans;
	private Transform targetTrans;
	private Actors player;
	private Vector3 lastPlayerPosition = Vector3.zero;
	protected override void Start () {
		base.Start();
		thisTrans = transform;
		player = GameContrl.Instance.playerActor;
		targetTrans = player.transform;
	}

	protected virtual void OnEnable () {
		lerpValue = 0f;
		isHit = false;
	}

	void Update () {
		if(!isHit){
			// The turn blend grows each frame and restarts at zero when the player moved more than
			// about 0.7 units since the last frame, so sharp player moves slow the turn.
			if((targetTrans.position-lastPlayerPosition).sqrMagnitude>0.5f){
				lerpValue = 0f;
			}
			lerpValue+=Time.deltaTime*correctFactor;
			thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation,Quaternion.LookRotation(targetTrans.position-thisTrans.position),lerpValue);
			thisTrans.position += thisTrans.forward*speed*Time.deltaTime*InGameData.bulletSpeedMult;
			lastPlayerPosition = targetTrans.position;
			// A squared distance of 9 means 3 units.
			if((thisTrans.position-targetTrans.position).sqrMagnitude<9f){
				isHit = true;
				player.Hurt(hurtPoint,false);
				Dead();
			}
		}
	}
}
