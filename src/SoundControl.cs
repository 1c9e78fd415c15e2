/*
 * Stops the assigned AudioSource lifeTime seconds after the object is enabled. Each re-enable
 * restarts the countdown, and once the sound is stopped the timer idles at zero.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour {

	public AudioSource thisAudio;
	public float lifeTime = 3.0f;
	private float currentTime = 0.0f;

	void OnEnable () {
		currentTime = lifeTime;
	}

    void Update() {
		if (currentTime > 0) {
			currentTime -= Time.deltaTime;
			if(currentTime <= 0)
			{
				currentTime = 0.0f;
				thisAudio.Stop();
			}
		}
	}
}
