using UnityEngine;

public class BuffControl : MonoBehaviour {

    private float bufferTime = 0;

    /// <summary>
    /// 消除是否延时由动画调用
    /// </summary>
    public float processEndTime = 1;

    /// <summary>
    /// The delay remove.
    /// </summary>
    public bool buffDelayRemove;

    private Animator thisAnim;

    private GameObject selfObj;

    private bool onProcess = true;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake () {
        thisAnim = transform.GetComponent<Animator>();
        selfObj = this.gameObject;
	}

    /// <summary>
    /// Starts the buffer.
    /// </summary>
    /// <param name="setTime">Set time.</param>
    public void StartBuffer(float setTime){

        if (buffDelayRemove)
        {
            // With delayed removal, the object lives processEndTime longer so the end animation
            // can finish. Example: 5 + 1 gives 6.
            bufferTime = setTime + processEndTime;
        }
        else
        {
            bufferTime = setTime;
        }

        onProcess = true;
        thisAnim.SetInteger("OnProcess",0);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update () {

        // OnProcess switches to 1 once less than processEndTime remains. With 6 and 1, that
        // happens after 5; without the delay, after 4 of 5.
        if(onProcess && bufferTime - processEndTime < 0){
            onProcess = false;
            thisAnim.SetInteger("OnProcess",1);
        }

        if(bufferTime > 0){
            bufferTime -= Time.deltaTime;
            if(bufferTime <= 0){
                bufferTime = 0;
                // The object switches itself off. Actors turns it back on for the next use.
                selfObj.SetActive(false);
            }
        }
	}
}
