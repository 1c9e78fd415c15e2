/*
 * Saves screenshots as PNG files: each O key press reads the whole screen into a texture and
 * writes it next to the data folder. renderToScreenTempFunction renders the main camera and the
 * PPCamera camera off-screen, copies main-camera color into each pixel the second camera drew with
 * nonzero alpha, saves that image under the frame number and puts both cameras back.
 */
using UnityEngine;
using System.IO;


public class CaptureIcon : MonoBehaviour {

	private int ssn = 1;

	void Update () {
		if (Input.GetKeyDown(KeyCode.O)) {
			Caputure ();
			ssn++;
		}
	}
	void Caputure(){
		Texture2D t = new Texture2D (Screen.width, Screen.height);
		t.ReadPixels (new Rect (0,0,Screen.width,Screen.height),0,0);
		t.Apply ();
		byte[] bytes = t.EncodeToPNG ();
		Destroy (t);
		// Random.Range with ints excludes the upper bound, so the first press writes
		// screenshot_1_N.png, with N from 0 to 1023, one folder above the data path.
		File.WriteAllBytes (Application.dataPath + "/../screenshot_"+ssn+ "_"+ Random.Range(0,1024) + ".png", bytes);
	
	}
	void renderToScreenTempFunction(int theFrame){
		Time.timeScale = 0;
		Camera cam = Camera.main;
		Camera amberLight = GameObject.Find("PPCamera").GetComponent<Camera>();
		RenderTexture rt = new RenderTexture(2048, 1152, 24);
		RenderTexture rtAmber = new RenderTexture(2048, 1152, 24);
		//摄像机去渲染输出
		cam.targetTexture = rt;
		cam.Render();
		//设置为激活活动
		RenderTexture.active = rt;
		Texture2D cam1Img = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		//读取像素的过程
		cam1Img.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		cam1Img.Apply();

		amberLight.targetTexture = rtAmber;
		amberLight.Render();

		RenderTexture.active = rtAmber;
		Texture2D amberImg = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		amberImg.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		amberImg.Apply();

		for (int i = 0; i < amberImg.width; ++i) {
			for (int j = 0; j <amberImg.height; ++j) {
				Color amberCol = amberImg.GetPixel (i, j);
				Color playCol = cam1Img.GetPixel (i, j);
				float alpha = amberCol.a;
				// Zero-alpha pixels keep the PPCamera color; the others take the main camera color
				// with alpha raised by 0.05, so 0.5 becomes 0.55.
				if (alpha != 0) {
					amberCol /= alpha;
					amberCol.a = alpha;
					playCol.a = alpha + 0.05f;
					amberImg.SetPixel (i, j, playCol);
				}
			}

		}
		Color[] cam1c = cam1Img.GetPixels ();
		Color[] amberc = amberImg.GetPixels ();
		for (int i = 0; i < cam1c.Length; ++i) {
			cam1c [i] += amberc [i];
			Debug.Log (cam1c [i]);
		}
		cam1Img.SetPixels (cam1c);
		cam1Img.Apply ();

		//写文件
		byte[] bytesJPG = amberImg.EncodeToPNG();
		File.WriteAllBytes("D:/SavedAlpha_"+theFrame+".png", bytesJPG);
		//释放掉
		Destroy(cam1Img);
		Destroy(amberImg);
		//还原
		amberLight.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate(rtAmber);

		cam.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate(rt);
		// Leaves time at 1/20 speed, and fixedDeltaTime becomes 0.02 × 0.05 = 0.001 s, so physics
		// steps shrink with it.
		Time.timeScale = 1.0f / 20.0f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
