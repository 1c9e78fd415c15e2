/*
 * Sets VRSettings.renderScale from the serialized m_RenderScale once at Start, defaulting to one
 * and a half.
 */
using UnityEngine;

namespace VRStandardAssets.Examples
{
    public class ExampleRenderScale : MonoBehaviour
    {
        [SerializeField] private float m_RenderScale = 1.5f;    

        private void Start()
        {
            UnityEngine.VR.VRSettings.renderScale = m_RenderScale;
        }
    }
}
