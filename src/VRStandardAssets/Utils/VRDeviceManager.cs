using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
	// This script enables VR and keeps a single instance alive across scenes.
    public class VRDeviceManager : MonoBehaviour {
        private static VRDeviceManager s_Instance;  // Used to ensure the camera rig is only setup once.


		[SerializeField] private float m_RenderScale = 1.4f;             // The render scale.


        // Singleton pattern.
        public static VRDeviceManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // Lazy lookup for callers that reach Instance before any Awake has run. The
                    // found object is then kept across scene loads.
                    s_Instance = FindObjectOfType<VRDeviceManager>();
                    DontDestroyOnLoad(s_Instance.gameObject);
                }

                return s_Instance;
            }
        }


        private void Awake()
        {
			// This is a singleton pattern, so ensure multiple versions aren't setup.
            if (s_Instance == null)
            {
                s_Instance = this;
                DontDestroyOnLoad(this);
            }
            else if (this != s_Instance)
            {
                // A later copy, such as one in a reloaded scene, destroys its game object so only
                // the first instance survives.
                Destroy(gameObject);
            }

            // Setup anything VR related.
            SetupVR();
        }


        private void SetupVR()
        {
            VRSettings.enabled = true;
        }
    }
}
