using UnityEngine;

public class MatUVMove : MonoBehaviour {

	private Renderer desRenderer;
	private Material mat;

	public Vector2 offsetSpeed = Vector2.zero;
	private Vector2 uvOffset = Vector2.zero;

	public string paraName = string.Empty;
	public string colorName = string.Empty;
	public Color startColor = new Color(0,0,0,0);
	public Color desColor = new Color(0,0,0,0);

	public float colorTransSpeed = 1.0f;

	void Start () {
		desRenderer = GetComponent<Renderer>();
		mat = desRenderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		if(mat != null)
		{
			// Wraps each axis back to 0 once it reaches 1, keeping the offset inside one texture
			// repeat.
			if(uvOffset.x >= 1.0f)
				uvOffset = new Vector2(0,uvOffset.y);
				
			if(uvOffset.y >= 1.0f)
				uvOffset = new Vector2(uvOffset.x,0);
				
			uvOffset += offsetSpeed * Time.deltaTime;
			mat.SetTextureOffset(paraName,uvOffset);
            // Sin(t)+1 runs from 0 to 2, so halving it swings the lerp from startColor to desColor.
            mat.SetColor(colorName, Color.Lerp(startColor, desColor, (Mathf.Sin(Time.time * colorTransSpeed) + 1) / 2.0f));
		}
	}
}
