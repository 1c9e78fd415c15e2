/*
 * Starts an attack animation on a random subset of animators, then, on the animation event, fires
 * one special bullet per chosen animator, using its array index as the bullet index.
 */
using UnityEngine;
using System.Collections.Generic;


public class RadAnimArrayAtk : MonoBehaviour {
	public Net net;
	public Animator[] animArry;
	private List<int> animIndexList = new List<int>();
	private List<int> usedIndexList = new List<int>();
	private bool isShooting = false;

	void Start () {
		RefreshIndex();
	}

	public void AnimArrayAttack(int attackNum){
		RefreshIndex();
		isShooting = true;
		// Draws without repeats; an attackNum above the animator count just uses them all.
		for(int i=0;i<attackNum && animIndexList.Count>0;i++){
			int animIndex = animIndexList[Random.Range(0,animIndexList.Count)];
			animArry[animIndex].SetInteger("State",1);
			animIndexList.Remove(animIndex);
			usedIndexList.Add(animIndex);
		}
	}

	public void SpawnSpecialBullet(){
		if(isShooting){
			for(int i=0;i<usedIndexList.Count;i++){
				net.SpawSpecialBullet(usedIndexList[i]);
			}
			// Clearing the flag makes later events in the same attack spawn nothing.
			isShooting = false;
		}
	}

	void RefreshIndex(){
		animIndexList.Clear();
		usedIndexList.Clear();
		for(int i=0;i<animArry.Length;i++){
			animIndexList.Add(i);
		}
	}

	public void AttackEnd(){
		for(int i=0;i<usedIndexList.Count;i++){
			animArry[usedIndexList[i]].SetInteger("State",0);
		}
	}
}
