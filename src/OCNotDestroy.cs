/*
 * Keeps a single persistent instance. The first one registers itself in InGameData and survives
 * scene loads, and later copies destroy themselves.
 */
using UnityEngine;

public class OCNotDestroy : MonoBehaviour {
	
   	void Start () {
        //如果不为空，说明已经被创建了一个界面
		if(InGameData.ocNotDestroy != null){
			DestroyImmediate(this.gameObject);
        }
        else
        {
			DontDestroyOnLoad(this.gameObject);
			InGameData.ocNotDestroy = this;
		}
	}	
	
	
}
