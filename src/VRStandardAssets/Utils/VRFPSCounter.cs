using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
	// This is used to display the the VR head's framerate. It smoothes the framerate display
	// so that it should be easy to read at a glance.
    public class VRFPSCounter : MonoBehaviour
    {
        private const float k_SmoothingCoef = 0.1f;       // The amount of smoothing to apply to the framerate.


        /// <summary>
        /// Exponential moving average that moves 10% toward each new delta. For example, 0.0111
        /// followed by a 0.0222 frame becomes 0.01221.
        /// </summary>
        private float m_DeltaTime;                             // The smoothed time delta between frames.
        private Text m_Text;                                   // The text element to show the framerate.


        private void Start()
        {
            m_Text = GetComponent<Text>();
        }


        /// <summary>
        /// The smoothed delta starts at zero, so early readings overshoot. The first 0.0111 s frame
        /// shows 900 fps.
        /// </summary>
        private void Update()
        {
			// Calculate the smoothed time setween frames.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;
     
			// Determine the framerate from the smoothed time delta.
            float fps = 1.0f / m_DeltaTime;

			// Set the UI text to show this.
            m_Text.text = Mathf.FloorToInt(fps) + " fps";

            // hide & show the fps text
            if (Input.GetKeyDown(KeyCode.F))
                m_Text.enabled = !m_Text.enabled;
        }
    }
}
