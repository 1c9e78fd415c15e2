using UnityEngine;

public class EvnContrl : MonoBehaviour {

    Material sky;

    private float startRot;

    public float speed = 1;

    // Use this for initialization
    void Start ()
    {
        sky = RenderSettings.skybox;
    }
	
	// Update is called once per frame
	void Update () {

        if (sky)
        {
            // _Rotation is kept within 0 to 360 by subtracting a full turn once it passes 360.
            sky.SetFloat("_Rotation", startRot);
            startRot += Time.deltaTime * speed;
            if (startRot >= 360)
            {
                startRot -= 360;
            }
        }
	}
}
