using UnityEngine;

public class LookatCam : MonoBehaviour
{
	private Transform thisTrans;
	private Transform camTrans;

	void Start ()
	{
		thisTrans = transform;
		camTrans = Camera.main.transform;
	}

	// Update is called once per frame
	void Update ()
	{
		// Runs every frame so the object's forward axis keeps pointing at the main camera.
		thisTrans.LookAt (camTrans);
	}
}
