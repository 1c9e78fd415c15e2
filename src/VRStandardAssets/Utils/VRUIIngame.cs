/*
 * Drives the in-game VR HUD from outside calls. Setters push health, energy, buff counts and
 * locks, combo popups, dirt and platform-status overlays into cached UI components, while Update
 * fades the hurt frame in and out on its own. The win and lose panels are coroutines the caller
 * must start: both hide the aim canvas and set stopStatic to true when done, and setting
 * StopStatic true early cuts the win score count-up short.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
	// This script drives the in-game VR HUD: health, energy, buffs, combos and result panels.
    public class VRUIIngame : MonoBehaviour
    {
		[SerializeField] private Canvas m_Canvas;                       // The main canvas to be placed in view of the camera for the VR UI.
		[SerializeField] private Image m_HealthBar;                     // Image component filled according to character's health
		[SerializeField] private Text m_HealthText;                     // Text component shows health as a percentage with a background
		[SerializeField] private Image m_energyBar;
		[SerializeField] private Image m_hurtFrame;
		[SerializeField] private  Animator energyAnim;
		[SerializeField] private  Text[] buffNums;
		[SerializeField] private  GameObject[] buffLocks;
		[SerializeField] private  Animator crisralAnim;
		[SerializeField] private  Animator comboAnim;
		private GameObject comboRoot;
		[SerializeField] private  Text comboNum;
		/// <summary>
		/// Set by SetHurtFrame. While it is true, Update raises the hurt frame alpha; once the
		/// alpha reaches 0.8 the flag clears and the frame fades out.
		/// </summary>
		private bool onHurtProcess;
		private EActorBuffer curEnergyIndex;
		[SerializeField] private CanvasGroup[] statuGroups = new CanvasGroup[3];
		public GameObject losePannel;	//off on default
		public GameObject winPannel;	//off on default
		[SerializeField] private Text timeScoreText;
		[SerializeField] private Text dTimeScoreText;

		[SerializeField] private Text maxComboScoreText;
		[SerializeField] private Text dMaxComboScoreText;

		[SerializeField] private Text totalComboScoreText;
		[SerializeField] private Text dTotalComboScoreText;

		[SerializeField] private Text totalBuffScoreText;
		[SerializeField] private Text dTotalBuffScoreText;

		[SerializeField] private Text totalScoreText;
		[SerializeField] private Text refreshPointNum;

		[SerializeField] private Image[] stars;
		private bool stopStatic;
		[SerializeField] private Color healthBeginC;
		[SerializeField] private Color healthMiddleC;
		[SerializeField] private Color healthEndC;

		[SerializeField] private GameObject startBattleTitle;
		[SerializeField] private Image jumpEnergySign;
		[SerializeField] private CanvasGroup dirtGroup;
		Animator dirtAnim;
		[SerializeField] private GameObject pausePannel;
		[SerializeField] private Image classImg;
		public Sprite[] classSprites;

		public GameObject pauseContent;
		public GameObject unFinshContent;

		public  bool StopStatic {
			get { return this.stopStatic; }
			set { stopStatic = value; }
		}

		private void Awake ()
		{
			m_Canvas.enabled = true;
			Canvas.ForceUpdateCanvases ();
			energyAnim.SetInteger ("Type", 0);
			comboRoot = comboAnim.transform.root.gameObject;
			dirtAnim = dirtGroup.gameObject.GetComponent<Animator> ();
		}

		private void Update ()
		{
			if (onHurtProcess) {
				if (m_hurtFrame.color.a < 0.8f) {
					// Alpha rises 5 per second, so from 0 it reaches 0.8 in about 0.16 seconds,
					// while the fade below drops 1 per second and takes about 0.8 seconds.
					m_hurtFrame.color += Time.deltaTime * new Color (0, 0, 0, 5);
				} else {
					onHurtProcess = false;
				}
			} else {
				if (m_hurtFrame.color.a > 0) {
					m_hurtFrame.color -= Time.deltaTime * new Color (0, 0, 0, 1);
				}
			}
		}

		public void SetHealth (float hp)
		{
			// hp is a 0 to 1 fraction and a full bar is 0.63 fill, so hp 1 fills 0.63 and hp 0.5
			// fills 0.315; the text shows it as a whole percentage.
			m_HealthBar.fillAmount = hp * 0.63f;
			m_HealthText.text = ((int)(hp * 100)).ToString ();

			// The color blends from begin to middle as hp goes from 1 to 0.5, and from middle to
			// end as hp goes from 0.5 to 0. For example, hp 0.75 gives t = 2 - 1.5 = 0.5, halfway
			// between begin and middle.
			if (hp > 0.5f) {
				m_HealthBar.color = Color.Lerp (healthBeginC, healthMiddleC, 2 - 2 * hp);
			} else {
				m_HealthBar.color = Color.Lerp (healthMiddleC, healthEndC, 1 - 2 * hp);
			}	
		}

		public void SetHurtFrame (float point)
		{
			onHurtProcess = true;
		}

		public IEnumerator ShowWinPannel (int score,int levelClass, LevelData desResult, LevelData result)
		{
			switch (InGameData.curMonsterClass) {
			case MONSTERCLASS.EASY:
				classImg.overrideSprite = classSprites [0];
				break;
			case MONSTERCLASS.NORMAL:
				classImg.overrideSprite = classSprites [1];		
				break;
			
			case MONSTERCLASS.HARD:
				classImg.overrideSprite = classSprites [2];		
				break;
			}

			ShowAimPoint (false);
			InGameData.uiSoundManager.PlayUISound (UISoundType.WIN);
			// One star is switched on per level class point, so stars must hold at least
			// levelClass entries.
			for (int i = 0; i < levelClass; i++) {
				stars [i].gameObject.SetActive (true);
			}

			// Spend time is in seconds, so 125 shows as 2'5'', with seconds not zero-padded.
			int minutes = result.m_SpendTime / 60;
			int seconds = result.m_SpendTime % 60;
			timeScoreText.text = minutes.ToString () + "'" + seconds.ToString () + "''";
			minutes = desResult.m_SpendTime / 60;
			seconds = desResult.m_SpendTime % 60;
			dTimeScoreText.text = minutes.ToString () + "'" + seconds.ToString () + "''";
			maxComboScoreText.text = result.m_MaxCombo.ToString ();
			dMaxComboScoreText.text = desResult.m_MaxCombo.ToString ();
			totalComboScoreText.text = result.m_TotalCombo.ToString ();
			dTotalComboScoreText.text = desResult.m_TotalCombo.ToString ();
			totalBuffScoreText.text = result.m_TotalBuff.ToString ();
			refreshPointNum.text = result.m_MaxRefreshPoint.ToString ();
			dTotalBuffScoreText.text = desResult.m_TotalBuff.ToString ();
			totalScoreText.text = "0";
			winPannel.SetActive (true);
			yield return new WaitForSeconds (0.5f);
			// Counts up by 11 every 0.03 seconds, then shows the exact score; for score 30 it
			// shows 11 and 22, then 30. If stopStatic is already true, the count is skipped.
			for (int i = 0; i < score - 11;) {
				if (stopStatic) {
					break;
				}
				i += 11;
				totalScoreText.text = i.ToString ();
				InGameData.uiSoundManager.PlayUISound (UISoundType.SCORECOUNT);
				yield return new WaitForSeconds (0.03f);
			}
			totalScoreText.text = score.ToString ();
			stopStatic = true;
		}

		public IEnumerator ShowLosePannel ()
		{
			ShowAimPoint (false);
			InGameData.uiSoundManager.PlayUISound (UISoundType.LOSE);
			losePannel.SetActive (true);
			yield return new WaitForSeconds (1f);
			stopStatic = true;
		}

		public void StartBattle ()
		{
			startBattleTitle.SetActive (true);
		}

		public void SwitchChargeBuff (EActorBuffer buffType)
		{
			curEnergyIndex = buffType;
			energyAnim.SetInteger ("Type", (int)curEnergyIndex);
		}

		public void SetGemColor (EBLOCKTYPE colorType)
		{
			int typeValue = (int)colorType;
			// Only RED through WHITE (1 to 8) reach the animator; RANDOM, STONE and higher values
			// leave it unchanged.
			if (typeValue > 0 && typeValue < (int)EBLOCKTYPE.STONE)
				crisralAnim.SetInteger ("Type", typeValue);
		}

		public void SetGemPercent (float percent)
		{
			m_energyBar.rectTransform.localScale = new Vector3 (percent, 1, 1);
		}

	
		public void SetBuffNum (int index, int num)
		{
			buffNums [index].text = num.ToString ();
		}

		public void SetBuffLockStatu (int index, bool isLock)
		{
			if (!isLock) {
				buffNums [index].color = new Color (1, 1, 1, 1);
				buffLocks [index].SetActive (false);
			} else {
				buffNums [index].color = new Color (1, 1, 1, 0);
				buffLocks [index].SetActive (true);
			}
		}


		public void ShowComboInfo (int num, Vector3 pos, Quaternion rot)
		{
			comboNum.text = num.ToString ();
			comboRoot.transform.position = pos;
			comboRoot.transform.rotation = rot;
			// Deactivating and then reactivating re-runs OnEnable on the combo objects, so the
			// popup restarts even when it is already showing.
			comboRoot.SetActive (false);
			comboRoot.SetActive (true);

			// Combos of 1 to 2 use animation type 1, 3 to 4 use type 2, and 5 or more use type 3.
			if (num <= 2) {
				comboAnim.SetInteger ("Type", 1);
			} else if (num <= 4) {
				comboAnim.SetInteger ("Type", 2);
			} else {
				comboAnim.SetInteger ("Type", 3);
			}
		}

		public void SetStartBattleTitle (bool isActive)
		{
			startBattleTitle.SetActive (isActive);
		}

		public void SetJumpEnergy (float value)
		{
			jumpEnergySign.fillAmount = value;
		}

		public void SetDirt (bool isActive)
		{
			if (isActive) {
				// An alpha below 1 means the dirt is hidden or fading, so it is reset to full with
				// a random animator state of 0, 1 or 2; dirt already at full alpha keeps its
				// state.
				if (dirtGroup.alpha < 1) {
					dirtGroup.alpha = 1f;
					dirtGroup.gameObject.SetActive (true);
					int rndState = UnityEngine.Random.Range (0, 3);
					dirtAnim.SetInteger ("State", rndState);
				}
				// Stopping by string name only affects coroutines started by name, which is how
				// RemoveDirt is started below.
				StopCoroutine ("RemoveDirt");
			} else {
				StartCoroutine ("RemoveDirt");
			}
		}

		private IEnumerator RemoveDirt ()
		{
			float removeTime = 1;

			while (removeTime > 0) {
				removeTime -= Time.deltaTime;
				// Alpha follows the remaining time, fading from 1 to 0 over one second before the
				// object is deactivated.
				dirtGroup.alpha = removeTime;
				yield return null;
			}
			dirtGroup.gameObject.SetActive (false);
		}

		public void SetStatus (EPlatStatu statu, bool isActive)
		{
			// NORMAL is 100 and indexes no group, so it only dims the ICE indicator; the other
			// statuses index statuGroups by their values 0 to 2.
			if (statu == EPlatStatu.NORMAL) {
				statuGroups [(int)EPlatStatu.ICE].alpha = 0.2f;
			} else {
				if (isActive) {
					statuGroups [(int)statu].alpha = 1;
				} else {
					statuGroups [(int)statu].alpha = 0.2f;
				}
			}
		}

		public void ShowAimPoint (bool isShow)
		{
			// Hiding the aim point deactivates the whole main canvas object, and the win and lose
			// panels do this first.
			m_Canvas.gameObject.SetActive (isShow);
		}

		public void ShowPausePannel (bool isShow)
		{
			pausePannel.SetActive (isShow);
		}

		public void SwitchPauseContent (bool isPause)
		{
			pauseContent.SetActive (isPause);
			unFinshContent.SetActive (!isPause);
		}
	}
}
