/*
 * Spawns sub-monsters at every slot of a chosen type, tagging each with its typeIndex and counting
 * live ones per typeIndex against a limit; registers itself with GameContrl on Start.
 */
using UnityEngine;
[System.Serializable]
public class SubMonsterInfo{
	public Transform monsterType;
	public Transform[] monster_Slots;
	public int m_SkillNum;
	public int typeIndex;
	public bool isParent;
}
public class SubFactory : MonoBehaviour {

	public SubMonsterInfo[] subMonsterType;
	public int[] curSubMonsterNums;
	public int[] subMonsterLimit;
	public Animator anim;
	void Start () {
		GameContrl.Instance._SubFactory = this;
	}

	public void StartCreateAnim(int index){
		anim.SetInteger("Skill",subMonsterType[index].m_SkillNum);
	}

	public void CreateMonster(int index){
		for(int j=0;j<subMonsterType[index].monster_Slots.Length;j++){
			Transform t = PoolBoss.SpawnOutsidePool(subMonsterType[index].monsterType,subMonsterType[index].monster_Slots[j].position,subMonsterType[index].monster_Slots[j].rotation);
			// The tag is the typeIndex as text, which SubNet.Dead parses back to an int.
			t.tag = subMonsterType[index].typeIndex.ToString();
			curSubMonsterNums[subMonsterType[index].typeIndex]++;
			if(subMonsterType[index].isParent)
				t.parent = subMonsterType[index].monster_Slots[j];
		}
	}

	/// <summary>
	/// index here selects a subMonsterType entry, while CheckSubLimit and ChangeSubLimit take a
	/// typeIndex directly.
	/// </summary>
	public void SubDead(int index){
		curSubMonsterNums[subMonsterType[index].typeIndex]--;
	}

	public bool CheckSubLimit(int index){
		return curSubMonsterNums[index]<subMonsterLimit[index];
	}

	public void ChangeSubLimit(int index,int num){
		subMonsterLimit[index] = num;
	}
}
