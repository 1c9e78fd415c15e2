/*
 * Plays a sprite-sheet animation by stepping the material's _MainTex offset across a grid of lines
 * columns by rows rows. The renderer is hidden in Start, shows after m_Delay seconds, and the
 * frame index is then speed times elapsed time. With m_Duration 0 it loops at totalIndex;
 * otherwise it plays for m_Duration seconds and hides. OnEnable rewinds all of this, and on
 * re-enables it leaves the renderer visible during the delay.
 */
using UnityEngine;

public class UVTexMove : MonoBehaviour {
	
	private Material mainMat;
	public float m_Duration;
	public float m_Delay;
	public int rows;
	public int lines;
	public float speed;
	public int totalIndex = 9;
	private int curIndex = 0;
	private bool isStart = false;
	private Renderer thisRender;
	private float lastTime = 0f;
	
	// Use this for initialization
	void Start () {
		
		mainMat = gameObject.GetComponent<Renderer>().material;
		
		// A totalIndex of zero or less falls back to the whole grid: 3 rows by 4 lines gives 12
		// frames.
		if(totalIndex <= 0)
		{
			totalIndex = rows * lines;
		}
		
		if(m_Duration < 0)
		{
			m_Duration = 0;
		}


        thisRender = gameObject.GetComponent<Renderer>();
		thisRender.enabled = false;
	}

	void OnEnable(){
		curIndex = 0;
		lastTime = 0f;
		isStart = false;
		// On the first enable this runs before Start, so the renderer is still null here and
		// Start's hiding applies.
		if (thisRender != null) {
			thisRender.enabled = true;
		}
	}
	
	void Update()
	{
		if (mainMat != null&&totalIndex != 0) 
		{
			lastTime += Time.deltaTime;
			if(!isStart)
			{
				if(lastTime > m_Delay)
				{
					isStart = true;
					lastTime = 0;
					thisRender.enabled = true;
				}
			}
			else
			{
				// Speed is in frames per second: speed 10 at 0.35 seconds gives frame 3.
				curIndex = Mathf.FloorToInt(speed * lastTime);
				if(m_Duration == 0)
				{
					int i = curIndex%lines;
					// Rows are counted from the top, so frame 0 uses row rows-1; offsets are in
					// cells, e.g. with lines 4 and rows 3, frame 5 gives (1/4, 1/3).
					int j = rows - 1 - (Mathf.FloorToInt(curIndex/lines))%rows;
					mainMat.SetTextureOffset("_MainTex",new Vector2((float)i/lines,(float)j/rows));
					// In loop mode, reaching totalIndex rewinds time, so the next frame starts
					// again at frame 0.
					if(curIndex >= totalIndex)
					{
						lastTime = 0;
					}
				}
				else
				{
					if(lastTime < m_Duration)
					{
                        int i = curIndex % lines;
                        int j = rows - 1 - (Mathf.FloorToInt(curIndex / lines)) % rows;
                        mainMat.SetTextureOffset("_MainTex", new Vector2((float)i / lines, (float)j / rows));

                    }
					else
					{
						// Once the duration has passed, the renderer stays hidden until OnEnable
						// runs again.
						thisRender.enabled = false;
					}
				}
			}
		}
	}
}
