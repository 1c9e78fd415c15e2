/*
 * Keeps the background music across scene loads and publishes itself in InGameData.curBGM_Crl;
 * ClearSelf clears that reference before destroying the object.
 */
using UnityEngine;

public class GameBGM : MonoBehaviour {

	public AudioSource curBGM;
	void Start () {
		DontDestroyOnLoad(gameObject);
		InGameData.curBGM_Crl = this;
	}

	public void SetVoluem(float volume){
		curBGM.volume = volume;
	}

	public void ClearSelf(){
		InGameData.curBGM_Crl = null;
		DestroyImmediate(gameObject);
	}
}
