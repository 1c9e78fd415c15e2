/*
 * Debug harness that logs each Fire1 to Fire3 press and logs stick directions past a 0.3 dead
 * zone, throttled by a cooldown.
 */
using UnityEngine;

public class ControlTest : MonoBehaviour {

	float joystickLimit = 0.3f;     //控制间隔
	float interval = 0.3f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetButtonDown ("Fire1")){
			Debug.Log("fire1");
		}
		if(Input.GetButtonDown ("Fire2")){
			Debug.Log("fire2");
		}
		if(Input.GetButtonDown ("Fire3")){
			Debug.Log("fire3");
		}
		
		// Any logged direction resets the cooldown to interval, and it then counts down by
		// deltaTime. With interval 0.3, a held stick logs about every 0.3 seconds, horizontal and
		// vertical separately.
		if(joystickLimit <= 0)
		{
			//右
			if(Input.GetAxis ("Horizontal") > 0.3f){
				Debug.Log("release");
				joystickLimit = interval;
			}
			//左
			else if(Input.GetAxis ("Horizontal") < -0.3f){
				Debug.Log("pasue");
				joystickLimit = interval;
			}
			if(Input.GetAxis ("Vertical") > 0.3f){
				Debug.Log("Up");
				joystickLimit = interval;
			}
			else if(Input.GetAxis ("Vertical") < -0.3f){
				Debug.Log("Down");
				joystickLimit = interval;
			}
		}
		
		if(joystickLimit > 0)
			joystickLimit -= Time.deltaTime;
	}
}
