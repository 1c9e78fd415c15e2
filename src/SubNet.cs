/*
 * Sub-monster covered in paired gem slots: on enable it sets its slots up once, shuffles the gems
 * among their positions and subscribes to GameContrl.subNetHit. Each matched slot becomes a
 * disabled empty frame, and when none are left the monster reports its tag as a type number and
 * goes back to its pool. Slots tagged STONE are kept aside and never counted.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(PoolControl))]
public class SubNet : MonoBehaviour {

	public MeshFilter[] slotMeshes;
	private GemConfig gemcfg;
	private Transform thisTrans;
	private bool isInited = false;
	private int currentActiveNum = 0;
	[HideInInspector]
	public Transform curPlatForm;
	private PoolControl poolCrl;
	public int colorNumLimit = 3;
	private List<MeshFilter> stoneslotMeshes = new List<MeshFilter>();
	private List<MeshRenderer> stoneRend = new List<MeshRenderer>();	
	private List<Collider> slotCol = new List<Collider>();
	private List<MeshFilter> refslotMeshes = new List<MeshFilter>();	
	private List<MeshRenderer> refRend = new List<MeshRenderer>();
	private List<Transform> parents = new List<Transform>();
	private List<Transform> tempParents = new List<Transform>();
	/// <summary>
	/// Resubscribes and reshuffles on each enable, as pooled objects are reused; currentActiveNum
	/// resets to the number of matchable slots.
	/// </summary>
	void OnEnable () {
		if(GameContrl.Instance)
			GameContrl.Instance.subNetHit += MatchGems;
		if(poolCrl ==null){
			poolCrl = gameObject.GetComponent<PoolControl>();
		}
		if(!isInited){
			InitGem();
		}
		if(thisTrans==null){
			thisTrans = transform;
		}
		RefreshGem();
		currentActiveNum = refslotMeshes.Count;
	}

	void OnDisable () {
		GameContrl.Instance.subNetHit -= MatchGems;
	}

	private void InitGem(){
		if(gemcfg ==null){
			gemcfg = Resources.Load<GemConfig>("Config/GemConfig");
		}
		for (int j=0; j<slotMeshes.Length; j++)
		{
			MeshRenderer tempSlotRend = slotMeshes[j].gameObject.GetComponent<MeshRenderer>();
			if(slotMeshes[j].tag == "STONE"){
				stoneslotMeshes.Add(slotMeshes[j]);
				stoneRend.Add(tempSlotRend);
			}else{
				// Each gem gets an empty wrapper named p at its place, so RefreshGem can move gems
				// between wrappers and so between positions.
				GameObject p = new GameObject();
				p.name = "p";
				Transform t = p.transform;
				t.position = tempSlotRend.transform.position;
				t.rotation = tempSlotRend.transform.rotation;
				t.parent = tempSlotRend.transform.parent;
				tempSlotRend.transform.parent = t;
				parents.Add(t);
				refslotMeshes.Add(slotMeshes[j]);
				refRend.Add(tempSlotRend);
				Collider tempSlotCol = slotMeshes[j].gameObject.GetComponent<Collider>();
				slotCol.Add(tempSlotCol);
			}
		}
		// An odd last gem would have no match, so it is made a stone.
		if (refslotMeshes.Count % 2 == 1)
		{
			int last = refslotMeshes.Count - 1;
			refslotMeshes[last].tag = "STONE";
			stoneslotMeshes.Add(refslotMeshes[last]);
			stoneRend.Add(refRend[last]);
			refslotMeshes.RemoveAt(last);
			refRend.RemoveAt(last);
			slotCol.RemoveAt(last);
			parents.RemoveAt(last);
		}
		currentActiveNum = refslotMeshes.Count;
		// Colours are given in pairs so every gem has a match.
		// Indices start at BROWN (10) in EBLOCKTYPE, and at most 4 colours are used.
		for (int i=0; i+1<refslotMeshes.Count; i+=2)
		{
			colorNumLimit = colorNumLimit<=4?colorNumLimit:4;
			int colorIndex = UnityEngine.Random.Range(0,colorNumLimit)+(int)EBLOCKTYPE.BROWN;
			// The colour's enum name is stored as the tag so RefreshGem can parse it back for the
			// material.
			string color = ((EBLOCKTYPE)colorIndex).ToString();
			refslotMeshes[i].tag = color;
			refslotMeshes[i].mesh = gemcfg.m_GemMesh;
			refRend[i].material = gemcfg.m_GemMats[colorIndex];
			refslotMeshes[i+1].tag = color;
			refslotMeshes[i+1].mesh = gemcfg.m_GemMesh;
			refRend[i+1].material = gemcfg.m_GemMats[colorIndex];
		}
		for (int i=0; i<stoneslotMeshes.Count; i++)
		{
			stoneslotMeshes[i].mesh = gemcfg.m_StoneMesh;
			stoneRend[i].material = gemcfg.m_GemMats[(int)EBLOCKTYPE.STONE];
		}
		isInited = true;
	}

	/// <summary>
	/// Shuffles the wrapper list by drawing wrappers at random, then puts gem i into wrapper i, so
	/// positions change but each gem keeps its colour; it also restores frames left by earlier
	/// matches.
	/// </summary>
	private void RefreshGem(){
		tempParents.Clear();
		while(parents.Count>0){
			int index = UnityEngine.Random.Range(0,parents.Count);
			tempParents.Add(parents[index]);
			parents.RemoveAt(index);
		}
		for(int i=0;i<tempParents.Count;i++){
			parents.Add(tempParents[i]);
		}
		for(int i=0;i<refslotMeshes.Count;i++){
			refslotMeshes[i].transform.parent = parents[i];
			refslotMeshes[i].transform.localRotation = Quaternion.identity;
			refslotMeshes[i].transform.localPosition = Vector3.zero;
			refslotMeshes[i].mesh = gemcfg.m_GemMesh;
			slotCol[i].enabled = true;
			// Tags must be EBLOCKTYPE names here; Enum.Parse throws otherwise.
			refRend[i].material = gemcfg.m_GemMats[(int)System.Enum.Parse(typeof(EBLOCKTYPE),refslotMeshes[i].tag)];
		}
	}

	/// <summary>
	/// Each collider is handled only if it is under this net, and then it must be a gem slot's
	/// collider, since IndexOf returns -1 for any other.
	/// </summary>
	private void MatchGems(Collider slot1,Collider slot2){
		if(slot1.transform.IsChildOf(thisTrans)){
			int slotIndex = slotCol.IndexOf(slot1);
			slotCol[slotIndex].enabled = false;
			refslotMeshes[slotIndex].mesh = gemcfg.m_FrameMesh;
			refRend[slotIndex].material = gemcfg.m_FrameMat;
			currentActiveNum --;
			if(currentActiveNum<=0)
				Dead();
		}
		if(slot2.transform.IsChildOf(thisTrans)){
			int slotIndex = slotCol.IndexOf(slot2);
			slotCol[slotIndex].enabled = false;
			refslotMeshes[slotIndex].mesh = gemcfg.m_FrameMesh;
			refRend[slotIndex].material = gemcfg.m_FrameMat;
			currentActiveNum --;
			if(currentActiveNum<=0)
				Dead();
		}
	}

	/// <summary>
	/// Reports the typeIndex tag set by SubFactory, so the object must carry a numeric tag, then
	/// returns to the pool.
	/// </summary>
	public void Dead(){
		GameContrl.Instance.subMonsterDead(int.Parse(thisTrans.tag));
		poolCrl.PoolRecycle();
	}

	/// <summary>
	/// Asks Net for the player's platform, possibly changing it, and keeps its transform for
	/// BakePlatPos to copy into InGameData.tempPos.
	/// </summary>
	public void GetPlayerPlatform(bool needChange){
		PlatForm plat = Net.Instance.GetPlayerPlatform(needChange);
		curPlatForm = plat.transform;
	}
	public void BakePlatPos(){
		InGameData.tempPos = curPlatForm.position;
	}
}
