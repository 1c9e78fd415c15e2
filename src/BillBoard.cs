/*
 * Caches its own transform and the main camera's once in Awake, then turns to face the camera
 * every frame.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour {

	private Transform thisTrans;
	private Transform camTrans;
	
	void Awake () {
		thisTrans = transform;
		camTrans = Camera.main.transform;
	}
	void Update () {
		thisTrans.LookAt(camTrans);
	}
}
