/*
 * Turns gaze events from a VRInteractiveItem on the same object into toggle feedback. Being looked
 * at grows the object to 1.1 times its starting scale and plays a sound, and looking away shrinks
 * it back. A click plays a sound and, when needClick is set, fires the toggle's value-changed
 * listeners with true. Awake caches the scale and the toggle event before OnEnable subscribes the
 * handlers, and OnDisable removes them.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Utils;

namespace VRStandardAssets.Sonic
{
	/// <summary>
	/// Interact toggle.
	/// </summary>
	public class InteractToggle:MonoBehaviour
	{
		private VRInteractiveItem m_InteractiveItem;                // Reference to the VRInteractiveItem Component
		private bool beOnover;                                    //Whether onover
		private Transform thisTrans;                                //this transform
		private Vector3 initScale;                                //the primary scale
		private Toggle.ToggleEvent events;                                //the unity event in press

		public Toggle togThis;
		public bool needClick = true;

		private float lastClickTime;

		private void Awake ()
		{
			thisTrans = transform;
			initScale = thisTrans.localScale;
			events = togThis.onValueChanged;
		}


		private void OnEnable ()
		{
			// Setup the component
			m_InteractiveItem = gameObject.GetComponent<VRInteractiveItem> ();
			m_InteractiveItem.OnOver += HandleOver;
			m_InteractiveItem.OnOut += HandleOut;
			m_InteractiveItem.OnClick += HandleClick;
		}


		private void OnDisable ()
		{
			// Unregister
			m_InteractiveItem.OnOver -= HandleOver;
			m_InteractiveItem.OnOut -= HandleOut;
			m_InteractiveItem.OnClick -= HandleClick;
		}

		private void HandleOver ()
		{
			// The flag keeps repeated over events from restarting the grow animation until
			// HandleOut clears it.
			if (!beOnover) {
				beOnover = true;
				StartCoroutine (ScaleTrans (1f, 1.1f));
				InGameData.uiSoundManager.PlayUISound (UISoundType.ONOVER);
			}
		}

		private void HandleOut ()
		{
			beOnover = false;
			StartCoroutine (ScaleTrans (1.1f, 1f));
			InGameData.uiSoundManager.PlayUISound (UISoundType.ONLEFT);
		}


		private void HandleClick ()
		{
			// Clicks less than 0.06 seconds after the last accepted one are ignored, and so is
			// their sound.
			if (Time.time - lastClickTime < 0.06f) {
				return;
			}
			lastClickTime = Time.time;
			InGameData.uiSoundManager.PlayUISound (UISoundType.CLICK);
			if (!needClick) {
				return;
			}
			events.Invoke (true);
		}

		IEnumerator ScaleTrans (float start, float end)
		{
			float tempTime = 0;
			while (tempTime < 1) {
				// At 25 per second the lerp covers its whole range in about 0.04 seconds.
				tempTime += Time.deltaTime * 25;
				thisTrans.localScale = Vector3.Lerp (initScale * start, initScale * end, tempTime);
				yield return null;
			}		
			thisTrans.localScale = initScale * end;
		}


	}
}
