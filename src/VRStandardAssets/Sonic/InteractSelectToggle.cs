/*
 * Adds gaze behaviour to a UI Toggle through the VRInteractiveItem on the same GameObject.
 * Hovering scales the transform up to 1.05 times its starting scale, leaving scales it back, and
 * each event plays a sound. A click switches the toggle on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
namespace VRStandardAssets.Sonic
{
    public class InteractSelectToggle : MonoBehaviour
    {
        private VRInteractiveItem m_InteractiveItem;
        private bool beOnover;

        private Transform thisTrans;
        private Vector3 initScale;

        public Toggle toggleThis;
        //-----------------------------------------
        void Awake()
        {
            thisTrans = transform;
            // Kept as the base scale that both scale directions multiply.
            initScale = thisTrans.localScale;
        }
        void OnEnable()
        {
            // Requires a VRInteractiveItem on this GameObject; the handlers are removed again in
            // OnDisable.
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
                StartCoroutine(ScaleTrans(1, 1.05f));
                InGameData.uiSoundManager.PlayUISound(UISoundType.ONOVER);
            }
        }
        private void HandleOut()
        {
            // Not guarded, so every out event shrinks the toggle and plays the leave sound.
            beOnover = false;
            StartCoroutine(ScaleTrans(1.05f, 1));
            InGameData.uiSoundManager.PlayUISound(UISoundType.ONLEFT);
        }
        private void HandleClick()
        {
            InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
            // Only ever sets isOn to true, so a gaze click here cannot switch a toggle off.
            toggleThis.isOn = true;
        }
        private IEnumerator ScaleTrans(float start, float end)
        {
            float tempTime = 0;
            while (tempTime < 1)
            {
                // Progress gains 25 per second, so the scale change finishes in about 0.04 s.
                tempTime += Time.deltaTime * 25f;
                thisTrans.localScale = Vector3.Lerp(initScale * start, initScale * end, tempTime);
                yield return null;
            }
            thisTrans.localScale = initScale * end;
        }
    }
}
