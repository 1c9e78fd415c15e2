/*
 * Adds gaze behaviour to a UI button through the VRInteractiveItem on the same GameObject.
 * Hovering scales the transform up to 1.2 times its starting scale, leaving scales it back, and
 * each event plays a sound. A click invokes the Button's onClick listeners, which Awake captured,
 * unless needClick is false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;
namespace VRStandardAssets.Sonic
{
    public class InteractSelectButton : MonoBehaviour
    {
        private VRInteractiveItem m_InteractiveItem;
        private bool beOnover;

        private Transform thisTrans;
        private Vector3 initScale;

        public Button btnThis;
        public bool needClick = true;
        /// <summary>
        /// Captured in Awake so HandleClick can invoke the button's listeners directly.
        /// </summary>
        Button.ButtonClickedEvent events;
        //-----------------------------------------
        void Awake()
        {
            thisTrans = transform;
            initScale = thisTrans.localScale;
            events = btnThis.onClick;
        }
        void OnEnable()
        {
            // Requires a VRInteractiveItem on this GameObject; Awake has already run, so initScale
            // and events are set.
            m_InteractiveItem = this.gameObject.GetComponent<VRInteractiveItem>();
            m_InteractiveItem.OnOver += HandleOver;
            m_InteractiveItem.OnOut += HandleOut;
            m_InteractiveItem.OnClick += HandleClick;
        }
        void OnDisable()
        {
            m_InteractiveItem.OnOver -= HandleOver;
            m_InteractiveItem.OnOut -= HandleOut;
            m_InteractiveItem.OnClick -= HandleClick;
        }
        private void HandleOver()
        {
            // Grows once per hover; repeated over events are ignored until HandleOut clears the
            // flag.
            if (!beOnover)
            {
                beOnover = true;
                StartCoroutine(ScaleTrans(1, 1.2f));
                InGameData.uiSoundManager.PlayUISound(UISoundType.ONOVER);
            }
        }
        private void HandleOut()
        {
            // Not guarded, so every out event shrinks the button and plays the leave sound.
            beOnover = false;
            StartCoroutine(ScaleTrans(1.2f, 1));
            InGameData.uiSoundManager.PlayUISound(UISoundType.ONLEFT);
        }
        private float lastClickTime = 0.0f;
        private void HandleClick()
        {
            // Drops clicks that arrive within 0.06 s of the last accepted one.
            if (Time.time - lastClickTime < 0.06f)
                return;
            lastClickTime = Time.time;
            InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
            // With needClick false the click still sounds, but no listeners are called.
            if (!needClick)
                return;
            events.Invoke();
        }
        private IEnumerator ScaleTrans(float start, float end)
        {
            float tempTime = 0;
            while (tempTime < 1)
            {
                // Progress gains 25 per second, so the scale reaches its end in about 0.04 s; the
                // final assignment sets the exact end scale.
                tempTime += Time.deltaTime * 25f;
                thisTrans.localScale = Vector3.Lerp(initScale * start, initScale * end, tempTime);
                yield return null;
            }
            thisTrans.localScale = initScale * end;
        }
    }
}
