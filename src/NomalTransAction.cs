/*
 * Coroutines that turn or move a transform toward a destination at a per-frame scaled speed, each
 * ending once within its tolerance; a destination given as a transform is read once at the start,
 * so later movement of it is ignored.
 */
using UnityEngine;
using System.Collections;

public class NomalTransAction : MonoBehaviour {

	public float disTolerance = 0.01f;
	public float angleTolerance = 1f;
	public AnimationCurve curveOffsetY = new AnimationCurve();
	public Vector3 desOffset = Vector3.zero;
	/// <summary>
	/// speed is in radians per second, since Vector3.RotateTowards takes its step in radians.
	/// </summary>
	public IEnumerator RotateTowards(Transform actorTrans,Transform desTrans,float speed){
		Vector3 desPos = desTrans.position;
		while(Vector3.Angle(desPos-actorTrans.position,actorTrans.forward)>angleTolerance){
			Vector3 dir = desPos-actorTrans.position;
			actorTrans.rotation = Quaternion.LookRotation(Vector3.RotateTowards(actorTrans.forward,dir,speed*Time.deltaTime,0));
			yield return null;
		}
	}

	public IEnumerator MoveTowards(Transform actorTrans,Transform desTrans,float speed){
		Vector3 desPos = desTrans.position;
		while((actorTrans.position-desPos).magnitude>disTolerance){
			actorTrans.position = Vector3.MoveTowards(actorTrans.position,desPos,speed*Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// desOffset is added both to the target and to the stop test, so the two agree.
	/// </summary>
	public IEnumerator MoveTowardsOffset(Transform actorTrans,Transform desTrans,float speed){
		Vector3 desPos = desTrans.position;
		while((actorTrans.position-desPos-desOffset).magnitude>disTolerance){
			actorTrans.position = Vector3.MoveTowards(actorTrans.position,desPos+desOffset,speed*Time.deltaTime);
			yield return null;
		}
	}

	public IEnumerator MoveTowardsPos(Transform actorTrans,Vector3 desPos,float speed){
		while((actorTrans.position-desPos-desOffset).magnitude>disTolerance){
			actorTrans.position = Vector3.MoveTowards(actorTrans.position,desPos+desOffset,speed*Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// The loop ends only once the lerped point plus the curve's Y offset is near the target, so it
	/// waits for the curve to come back near 0 at or after time; disTolerance is compared with the
	/// squared distance here.
	/// </summary>
	public IEnumerator MoveTowardsCurve(Transform actorTrans,Transform desTrans,float time){
		float elapsedTime = 0f;
		Vector3 desPos = desTrans.position;
		Vector3 initPos = actorTrans.position;
		while((actorTrans.position-desPos).sqrMagnitude>disTolerance){
			actorTrans.position = Vector3.Lerp(initPos,desPos,elapsedTime/time)+new Vector3(0,curveOffsetY.Evaluate(elapsedTime),0);
			elapsedTime+= Time.deltaTime;
			yield return null;
		}
	}
}
