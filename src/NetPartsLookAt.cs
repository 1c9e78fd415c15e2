/*
 * Each frame, while turned on through SetLookAtStatu and the target exists, turns every listed
 * part to face that target.
 */
using UnityEngine;
public class NetPartsLookAt : MonoBehaviour {
	private Transform target;
	private bool startLookat;
	public Transform[] parts;

	void Update(){
		if(target && startLookat){
			for(int i=0;i<parts.Length;i++){
				parts[i].LookAt(target);
			}
		}
	}

	public void SetLookAtStatu(bool beLook,Transform lookTarget){
		startLookat = beLook;
		target = lookTarget;
	}
}
