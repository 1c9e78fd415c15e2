/*
 * Spins parts about their own local axes: Update applies realSpeed, while the coroutines ramp
 * realSpeed between zero and the target rotateSpeed or end a spin exactly on a whole turn.
 * partTrans, rotateSpeed and axisIndex are matched by index, and axisIndex 0, 1 and 2 mean the Y,
 * Z and X axes.
 */
using UnityEngine;
using System.Collections;

public class NetPartsAction : MonoBehaviour {
	public Transform[] partTrans;
	public float[] rotateSpeed;
	private float[] realSpeed;
	public int[] axisIndex;

	void Awake(){
		realSpeed = new float[rotateSpeed.Length];
		for(int i=0;i<rotateSpeed.Length;i++){
			realSpeed[i] = rotateSpeed[i];
		}
	}

	void Update () {
		for(int i=0;i<partTrans.Length;i++){
			switch(axisIndex[i]){
			case 0:
				partTrans[i].Rotate(0f,realSpeed[i]*Time.deltaTime,0f);
				break;
			case 1:
				partTrans[i].Rotate(0f,0f,realSpeed[i]*Time.deltaTime);
				break;
			case 2:
				partTrans[i].Rotate(realSpeed[i]*Time.deltaTime,0f,0f);
				break;
			}
		}
	}

	/// <summary>
	/// Changes only the target; the part keeps its current realSpeed until SetRotateSpeed runs for
	/// this index.
	/// </summary>
	public void SetPartsSpeed(int index,float partSpeed){
		rotateSpeed[index] = partSpeed;
	}

	public IEnumerator SetRotateSpeed(int index,float transTime,bool isStop){
		if(transTime<=0f){
			if(isStop){
				realSpeed[index] = 0f;
			}else{
				realSpeed[index] = rotateSpeed[index];
			}
			yield return null;
		}
		else{
			float tempTime = 0f;
			// Counts down so the lerp factor falls from 1 to 0: transTime 2 at 0.5 s a frame gives
			// 75, 50, 25, then 0 percent of the speed.
			if(isStop){
				tempTime = transTime;
				while(tempTime>0f){
					tempTime -= Time.deltaTime;
					realSpeed[index] = Mathf.Lerp(0f,rotateSpeed[index],tempTime/transTime);
					yield return null;
				}
			}else{
				while(tempTime<transTime){
					tempTime += Time.deltaTime;
					realSpeed[index] = Mathf.Lerp(0f,rotateSpeed[index],tempTime/transTime);
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Takes over from Update (realSpeed is zeroed below) and turns the part in its current
	/// direction until it reaches a whole multiple of 360 degrees.
	/// </summary>
	public IEnumerator StopCompleteCircle(int index,float runSpeed){
		bool positive = realSpeed[index]>=0f;
		float currentAngle = 0f;
		float desAngle = 0f;
		int fullTurns = 0;
		switch(axisIndex[index]){
		case 0:
			currentAngle = partTrans[index].localEulerAngles.y;
			break;
		case 1:
			currentAngle = partTrans[index].localEulerAngles.z;
			break;
		case 2:
			currentAngle = partTrans[index].localEulerAngles.x;
			break;
		}
		// Positive direction targets the next whole turn, or the one after if under 90 degrees
		// remain, so 100 gives 360 and 300 gives 720; negative mirrors this, so 100 gives 0 and 50
		// gives -360.
		if(currentAngle>=0f){
			fullTurns = (int)(currentAngle/360f);
			desAngle = currentAngle - 360f*fullTurns;
			if(positive){
				if(desAngle<=270f){
					desAngle = (fullTurns+1)*360;
				}else{
					desAngle = (fullTurns+2)*360;
				}
			}else{
				if(desAngle>=90f){
					desAngle = fullTurns*360f;
				}else{
					desAngle = (fullTurns-1)*360f;
				}
			}
		}else{
			fullTurns = (int)(-currentAngle/360f);
			desAngle = currentAngle + 360f*fullTurns;
			if(positive){
				if(desAngle<=-90f){
					desAngle = -fullTurns*360;
				}else{
					desAngle = (1-fullTurns)*360f;
				}
			}else{
				if(desAngle>=-270f){
					desAngle = (-1-fullTurns)*360f;
				}else{
					desAngle = (-2-fullTurns)*360f;
				}
			}
		}
		float tempSpeed;
		float tempTime;
		// runSpeed 0 keeps the current speed: 260 degrees left at 52 degrees per second takes 5 s.
		if(runSpeed==0f){
			if(Mathf.Abs(realSpeed[index])>0f){
				tempSpeed = realSpeed[index];
				tempTime = Mathf.Abs((currentAngle-desAngle)/realSpeed[index]);
			}else{
				if(positive){
					tempSpeed = 1f;
				}else{
					tempSpeed = -1f;
				}
				tempTime = Mathf.Abs(currentAngle-desAngle);
			}
		}
		else{
			if(runSpeed*realSpeed[index]<0f){
				runSpeed = -runSpeed;
			}
			tempSpeed =  runSpeed;
			tempTime = Mathf.Abs((currentAngle-desAngle)/runSpeed);
		}
		realSpeed[index] = 0f;
		float elapsedTime = 0f;
		while(elapsedTime<tempTime){
			elapsedTime += Time.deltaTime;
			switch(axisIndex[index]){
			case 0:
				partTrans[index].localEulerAngles += new Vector3(0f,tempSpeed*Time.deltaTime,0f);
				break;
			case 1:
				partTrans[index].localEulerAngles += new Vector3(0f,0f,tempSpeed*Time.deltaTime);
				break;
			case 2:
				partTrans[index].localEulerAngles += new Vector3(tempSpeed*Time.deltaTime,0f,0f);
				break;
			}

			yield return null;
		}
		// Snapping to the exact target also zeroes the other two axes.
		switch(axisIndex[index]){
		case 0:
			partTrans[index].localEulerAngles = new Vector3(0f,desAngle,0f);
			break;
		case 1:
			partTrans[index].localEulerAngles = new Vector3(0f,0f,desAngle);
			break;
		case 2:
			partTrans[index].localEulerAngles = new Vector3(desAngle,0f,0f);
			break;
		}
	}
}
