/*
 * Base for sub-monster behaviours; Dead forwards to the SubNet found in Start, if there is one.
 */
using UnityEngine;

[RequireComponent (typeof(SubNet))]
public class SubActionBase : MonoBehaviour {
	private SubNet subNet;
	protected virtual void Start () {
		subNet = gameObject.GetComponent<SubNet>();
	}

	protected virtual void Dead(){
		if(subNet)
			subNet.Dead();
	}
}
