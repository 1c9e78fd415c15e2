/*
 * Fades a CanvasGroup's alpha from startVal to endVal over a duration as a coroutine, and can
 * drive the current BGM volume with the same value. Callers can read IsFading while it runs, and
 * one of two events fires when it ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	[SerializeField] private CanvasGroup m_FadeGroup;
	
	public bool IsFading{
		get { return m_IsFading; }
	}
	
	private bool m_IsFading = false;
    public event Action OnFadeComplete;
    public event Action OnFadeStartComplete;
	
    public IEnumerator BeginFade( float startVal, float endVal, float duration, bool fadeBGM = false)
    {
		m_IsFading = true;
        m_FadeGroup.alpha = startVal;

		m_FadeGroup.gameObject.SetActive(true);
		// Sets timeScale to 1 so that Time.deltaTime advances the timer even if the game was
		// paused.
		Time.timeScale = 1.0f;
        float timer = 0f;
		// Runs 0.05s past duration; Mathf.Lerp clamps t at 1, so any frame past the end holds
		// endVal.
		while (timer <= duration + 0.05f){
            float lerpValue = Mathf.Lerp(startVal, endVal, timer / duration);
			m_FadeGroup.alpha = lerpValue;
			if(InGameData.curBGM_Crl && fadeBGM){
				InGameData.curBGM_Crl.SetVoluem(lerpValue);
            }
            timer += Time.deltaTime;
			yield return null;
        }
		
        m_IsFading = false;
		if(endVal <= 0){
			m_FadeGroup.gameObject.SetActive(false);
        }
		
        // At most one event fires. A fade to exactly 1 raises OnFadeComplete, otherwise a fade
        // from exactly 1 raises OnFadeStartComplete, so a 1-to-1 fade picks the first.
        if (OnFadeComplete != null && endVal == 1.0f)
            OnFadeComplete();
        else if (OnFadeStartComplete != null && startVal == 1.0f)
            OnFadeStartComplete();
    }
}
