using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
	// This script is used to recenter the VR headset's tracking
	// every time the application is paused or resumed.
    public class VRTrackingReset : MonoBehaviour
    {
		// Recenter the VR headset's tracking when the application is paused or resumed.
        private void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus is not checked, so this recenters on both pause and resume.
            InputTracking.Recenter();
        }
    }
}
