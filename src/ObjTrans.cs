/*
 * Alternates between scenes ObjTest1 and ObjTest2 every 20 seconds. From any other active scene it
 * loads ObjTest1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjTrans : MonoBehaviour {

	private float curTime;
	private float limitTime = 20.0f;
	
	void Start () {
		curTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (curTime < limitTime)
        {
            curTime += Time.deltaTime;
        }
        else
        {
            // Resets the timer before loading so that the countdown starts from zero again.
            curTime = 0.0f;
            if (SceneManager.GetActiveScene().name == "ObjTest1")
            {
                Jump("ObjTest2");
            }
            else
            {
                Jump("ObjTest1");
            }
        }

	}

    //跳转场景
    private void Jump(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
