/*
 * Coroutine front for a Net: each spawn plays the given sound at once, waits delay seconds, then
 * asks the net for that bullet; a negative soundIndex skips the sound.
 */
using UnityEngine;
using System.Collections;

public class PartsNet : MonoBehaviour {
	public Net net;
	private Transform playerTrans;
	/// <summary>
	/// Fetched from the net on first use and cached; a destroyed player compares equal to null in
	/// Unity and is fetched again.
	/// </summary>
	public Transform _playerTrans{
		get{
			if(playerTrans==null){
				playerTrans = net._PlayerTrans;
			}
			return playerTrans;
		}
	}

	public IEnumerator SpawnNormalBullet(int bulletIndex,int soundIndex,float delay = 0f){
		if(soundIndex >= 0)
			net.PlaySound(soundIndex);
		yield return new WaitForSeconds(delay);
		net.SpawnNormalBullet(bulletIndex);
	}

	public IEnumerator SpawSpecialBullet(int bulletIndex,int soundIndex,float delay = 0f){
		if(soundIndex >= 0)
			net.PlaySound(soundIndex);
		yield return new WaitForSeconds(delay);
		net.SpawSpecialBullet(bulletIndex);
	}

	public IEnumerator SpawBoomBullet(int bulletIndex,int soundIndex,float delay = 0f){
		if(soundIndex >= 0)
			net.PlaySound(soundIndex);
		yield return new WaitForSeconds(delay);
		net.SpawBoomBullet(bulletIndex);
	}

	public void RefreshCurPlat(){
		net.GetPlayerPlatform(true);
	}

	public void SetNetTempDesPos(Transform des){
		net.CurDesPos = des;
	}
}
