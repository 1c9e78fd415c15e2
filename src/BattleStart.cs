/*
 * Animation-event hooks for the battle-start banner: hide its own object or play the start-battle
 * UI sound.
 */
using UnityEngine;

public class BattleStart : MonoBehaviour {
	public void DeactiveSelf(){
		gameObject.SetActive(false);
	}
	public void PlayStartSound(){
		InGameData.uiSoundManager.PlayUISound(UISoundType.STARTBATTLE);
	}
}
