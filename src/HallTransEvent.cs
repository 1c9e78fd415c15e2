/*
 * Writes the given index to the Animator's integer parameter "State" so that its transitions can
 * key off it.
 */
using UnityEngine;

public class HallTransEvent : MonoBehaviour
{
	public Animator anim;
	
    public void SetAnimState(int index)
	{
		anim.SetInteger ("State",index);
	}

}
