// Stand-in for VRStandardAssets.Utils input: the controller's swipes and clicks, the gaze items and
// the eye raycaster that drives them, written from what the game's scripts call.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>Swipes read from the Horizontal / Vertical axes (one per push); Fire1 raises OnClick.</summary>
    public class VRInput : MonoBehaviour
    {
        public enum SwipeDirection { NONE, UP, DOWN, LEFT, RIGHT }

        public event Action<SwipeDirection> OnSwipe;
        public event Action OnClick;

        bool pushed;

        void Update()
        {
            if (Input.GetButtonDown("Fire1")) OnClick?.Invoke();
            float h = Input.GetAxis("Horizontal"), v = Input.GetAxis("Vertical");
            bool push = h != 0 || v != 0;
            if (push && !pushed)
            {
                SwipeDirection dir = Mathf.Abs(h) >= Mathf.Abs(v)
                    ? (h < 0 ? SwipeDirection.LEFT : SwipeDirection.RIGHT)
                    : (v > 0 ? SwipeDirection.UP : SwipeDirection.DOWN);
                OnSwipe?.Invoke(dir);
            }
            pushed = push;
        }
    }

    /// <summary>An object the gaze can rest on and click.</summary>
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;
        public event Action OnClick;

        public bool IsOver { get; private set; }

        public void Over() { IsOver = true; OnOver?.Invoke(); }
        public void Out() { IsOver = false; OnOut?.Invoke(); }
        public void Click() => OnClick?.Invoke();
    }

    /// <summary>
    /// On the head camera: each frame a ray along the camera's forward on the given layers; over and
    /// out as the item under the gaze changes; VRInput's click goes to that item.
    /// </summary>
    public class VREyeRaycaster : MonoBehaviour
    {
        public LayerMask m_RaycastLayers = Physics.DefaultRaycastLayers;
        public float m_RayLength = 500f;
        public VRInput m_VrInput;

        VRInteractiveItem current;

        void OnEnable() { if (m_VrInput != null) m_VrInput.OnClick += HandleClick; }
        void OnDisable() { if (m_VrInput != null) m_VrInput.OnClick -= HandleClick; }

        void Update()
        {
            VRInteractiveItem item = null;
            if (Physics.Raycast(new Ray(transform.position, transform.forward), out RaycastHit hit, m_RayLength, m_RaycastLayers))
                item = hit.collider.GetComponent<VRInteractiveItem>();
            if (item == current) return;
            VRInteractiveItem old = current;
            current = item;
            if (old != null) old.Out();
            if (item != null) item.Over();
        }

        void HandleClick()
        {
            Update();
            if (current != null) current.Click();
        }
    }
}
