using UnityEngine;

namespace VRStandardAssets.Utils
{
	// This script is used to setup the VR GUI for the attached camera.
    public class VRCameraUI : MonoBehaviour
    {
        [SerializeField] private Canvas m_Canvas;                       // The main canvas to be placed in view of the camera for the VR UI.


        private void Awake()
        {
			// Enable the canvas and update any related UI elements.
            m_Canvas.enabled = true;
            // Forces an immediate canvas update so the UI is laid out before the first frame
            // renders.
            Canvas.ForceUpdateCanvases();
        }
    }
}
