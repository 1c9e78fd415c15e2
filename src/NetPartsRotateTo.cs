using UnityEngine;
using System.Collections;

public class NetPartsRotateTo : MonoBehaviour {
	public Vector2 range;
	private float lastVal;
	public Animator anim;
	public float originalAnimVal = 2f;

	void Start () {
		lastVal = originalAnimVal;
	}
	/// <summary>
	/// Steps the animator's "LerpValue" to where the distance falls in range: range.x gives 0 and
	/// range.y gives 1.
	/// </summary>
	public IEnumerator RotateTo(Transform pos1,Transform pos2){
		float dis = Vector3.Distance(pos1.position,pos2.position);
		float animValue = (dis-range.x)/(range.y-range.x);
		if(lastVal>=animValue){
			// One step a frame at scaled time, so a pause holds the value where it is.
			while(animValue<lastVal){
				lastVal-=Time.deltaTime;
				anim.SetFloat("LerpValue",lastVal);
				yield return null;
			}
			lastVal = animValue;
			anim.SetFloat("LerpValue",lastVal);
			yield return null;
		}else{
			while(animValue>lastVal){
				lastVal += Time.deltaTime;
				anim.SetFloat("LerpValue",lastVal);
				yield return null;
			}
			lastVal = animValue;
			anim.SetFloat("LerpValue",lastVal);
			yield return null;
		}
	}

	/// <summary>
	/// Sends "LerpValue" back to originalAnimVal, a step a frame in the same way as RotateTo.
	/// </summary>
	public IEnumerator RotateToInit(){
		if(lastVal>=originalAnimVal){
			while(originalAnimVal<lastVal){
				lastVal-=Time.deltaTime;
				anim.SetFloat("LerpValue",lastVal);
				yield return null;
			}
			lastVal = originalAnimVal;
			anim.SetFloat("LerpValue",lastVal);
			yield return null;
		}else{
			while(originalAnimVal>lastVal){
				lastVal += Time.deltaTime;
				anim.SetFloat("LerpValue",lastVal);
				yield return null;
			}
			lastVal = originalAnimVal;
			anim.SetFloat("LerpValue",lastVal);
			yield return null;
		}
	}
}
