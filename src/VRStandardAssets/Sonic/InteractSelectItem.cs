/*
 * Adds gaze behaviour to a level-select item through the VRInteractiveItem on the same GameObject.
 * While the item is hovered, a coroutine spins its "Platform" child. A click asks the SelLevelItem
 * on the same object whether it succeeded and plays the click or fail sound to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Utils;
namespace VRStandardAssets.Sonic
{
    public class InteractSelectItem : MonoBehaviour
    {
        private VRInteractiveItem m_InteractiveItem;
        private bool beOnover;
        private Transform platFormTrans;
        private SelLevelItem selItem;
        //---------场景物体----------
        void Awake()
        {
            // FindChild looks only at direct children named Platform.
            platFormTrans = transform.FindChild("Platform");
            selItem = gameObject.GetComponent<SelLevelItem>();
        }
        void OnEnable()
        {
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
            // Starts only one spin coroutine per hover.
            if (!beOnover)
            {
                beOnover = true;
                StartCoroutine(OnOver());
                InGameData.uiSoundManager.PlayUISound(UISoundType.ONOVER);
            }
        }
        private void HandleOut()
        {
            // Clearing the flag ends the spin coroutine on its next frame.
            beOnover = false;
            InGameData.uiSoundManager.PlayUISound(UISoundType.ONLEFT);
        }
        private void HandleClick()
        {
            // SelLevelItem.OnClick decides success, and the sound follows its result.
            if (selItem.OnClick())
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
            }
            else
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.CLICKFAIL);
            }
        }
        private IEnumerator OnOver()
        {
            while (beOnover)
            {
                // Turns 35 degrees per second about the local Y axis.
                platFormTrans.Rotate(new Vector3(0, Time.deltaTime * 35, 0));
                yield return null;
            }
        }
    }
}
