/*
 * Sets every listed particle system's start colour to the entry in colors at the gem type's enum
 * value, so colors needs an entry for each type passed in.
 */
using UnityEngine;

public class EffectColor : MonoBehaviour {
	public Color[] colors;
	public ParticleSystem[] particles;

	void Start () {

	}

	public void ChangeColor(EBLOCKTYPE gemType){
		int colorIndex = (int)gemType;
		for(int i=0;i<particles.Length;i++){
			particles[i].startColor = colors[colorIndex];
		}
	}
}
