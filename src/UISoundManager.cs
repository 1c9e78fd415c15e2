/*
 * Persistent UI sound player registered in InGameData; each call restarts the AudioSource at the
 * sound type's enum index.
 */
using UnityEngine;

public class UISoundManager : MonoBehaviour {

	public AudioSource[] sounds;

	void Start () {
		DontDestroyOnLoad(gameObject);
		InGameData.uiSoundManager = this;
	}

	public void PlayUISound(UISoundType type){
		sounds[(int)type].Stop();
		sounds[(int)type].Play();
	}
}
