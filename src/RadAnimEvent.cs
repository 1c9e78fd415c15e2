/*
 * Forwards animation events from this object to the array attack.
 */
using UnityEngine;

public class RadAnimEvent : MonoBehaviour {
	public RadAnimArrayAtk arrayAttack;
	public void SpecialAttack(){
		arrayAttack.SpawnSpecialBullet();
	}
	public void AttackEnd(){
		arrayAttack.AttackEnd();
	}
}
