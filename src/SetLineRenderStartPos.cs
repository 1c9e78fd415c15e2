/*
 * Each frame, pins the first point of every LineRenderer on this object or its children to this
 * object's current world position.
 */
using UnityEngine;
using Random=UnityEngine.Random;

public class SetLineRenderStartPos : MonoBehaviour {

	LineRenderer[] m_linerenderers;
	// Use this for initialization
	public void Start () {
		m_linerenderers = this.gameObject.GetComponentsInChildren<LineRenderer>();
	}

	public void Update()
	{
		for(int i = 0; i <	m_linerenderers.Length; i++)
		{
			if(m_linerenderers[i] != null)
			{
				m_linerenderers[i].SetPosition(0,this.transform.position);
			}
		}

	}
}
