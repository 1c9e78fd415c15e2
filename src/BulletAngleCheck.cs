/*
 * Bullet that hurts the player at most once per spawn, when the player is within hitDistance and
 * inside a forward cone, then recycles itself to the pool.
 */
using UnityEngine;

public class BulletAngleCheck : BulletBase {
	private bool isRecycle = false;
	
	/// <summary>
	/// Threshold on the dot product of two unit vectors: 0.5 accepts a player up to 60 degrees off
	/// forward.
	/// </summary>
	[Header("cos value")]
	public float angleScale = 0.5f;
	
	protected override void OnEnable () {
		isRecycle = false;
	}
	
	protected override void Update () {
		if(!isRecycle){
			Vector3 playerforward = (playerActor.transform.position-thisTrans.position).normalized;
			if(Vector3.Distance(playerActor.transform.position,thisTrans.position)<=hitDistance && Vector3.Dot(playerforward,thisTrans.forward)>angleScale){
				isRecycle = true;
				playerActor.Hurt(hurtPoint, false);
				poolCrl.PoolRecycle();
			}
		}
	}
}
