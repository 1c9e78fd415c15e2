/*
 * Drives a skill animation by setting the animator's Skill integer, and spawns the chosen skill's
 * bullet at each of its slots, parented to the slot when slotParent is set.
 */
using UnityEngine;

public class SubBullet : MonoBehaviour {
	public SkillSpecialInfo[] skills;

	private Animator subAnim;
	void Start () {
		subAnim = gameObject.GetComponent<Animator>();
	}

	public void StartAttack(int index){
		int skillNum = skills[index].m_SkillNum;
		subAnim.SetInteger("Skill",skillNum);
	}

	public void SpawSkillBullet(int index){
		int skillSlots = skills[index].m_SkillSlots.Count;
		Transform skillBullet;
		for (int j=0; j<skillSlots; j++)
		{		
			skillBullet = PoolBoss.SpawnOutsidePool(skills[index].m_Bullet,skills[index].m_SkillSlots[j].position,skills[index].m_SkillSlots[j].rotation); 
			if(skills[index].slotParent)
				skillBullet.parent = skills[index].m_SkillSlots[j];
		}
	}

	public void SetAnimIntPara(int index){
		subAnim.SetInteger("Skill",index);
	}
}
