/*
 * Runs the opening scene. Start creates the shared hall music and UI sound objects if they are
 * absent, sets the VR render scale, and matches the language toggles to the current localization.
 * EnterHall starts a fade out; GotoLevelSelect, subscribed to camFade's OnFadeComplete in
 * OnEnable, then loads the LevelSelect scene. The language panel reads the chosen toggle in
 * CheckLanguage and applies it in SetLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using VRStandardAssets.Utils;

public class UI_OpenScene : MonoBehaviour
{
    /// <summary>
    /// Tracks whether the language panel is open.
    /// </summary>
    bool onOption = false;
    public VRInput vrInput;

    private bool canGo = false;
    public GameObject langOption;

    private CameraFade camFade;

    /// <summary>
    /// Each toggle's GameObject name is the language code it selects.
    /// </summary>
    public Toggle[] langToggles;
    private string languageType = "EN";//选项English 中文Cn   
    public TextLocal[] textLocals;//本地化Text
    public Button startBtn;
    public Button lauguageBtn;

    //Singleton--------
    private static UI_OpenScene thisScene;
    public static UI_OpenScene Instance
    {
        get { return thisScene; }
    }
    /// <summary>
    /// The newest instance wins; an earlier one's GameObject is destroyed immediately.
    /// </summary>
    private void Awake()
    {
        if (thisScene != null)
        {
            DestroyImmediate(thisScene.gameObject);
        }
        thisScene = this;
    }

    //for Fade
    private void OnEnable()
    {
        if (camFade == null)
            camFade = gameObject.GetComponent<CameraFade>();
        camFade.OnFadeComplete += GotoLevelSelect;
    }
    private void DisEnable()
    {
        camFade.OnFadeComplete -= GotoLevelSelect;
    }
    // Use this for initialization
    void Start()
    {
        CreateBGM();
        CreateUISound();
        camFade = gameObject.GetComponent<CameraFade>();
        StartCoroutine(EnterLevelSelect());
        UnityEngine.VR.VRSettings.renderScale = 1.5f;
        InitLanguagePanel();
    }

    // Update is called once per frame
    void Update()
    {

    }
    IEnumerator EnterLevelSelect()
    {
        yield return new WaitForSeconds(5.0f);
        canGo = true;
    }
    void GotoLevelSelect()
    {
        SceneManager.LoadScene("LevelSelect");
    }
    private void CreateBGM()
    {
        if (InGameData.curBGM_Crl == null)
            GameObject.Instantiate(Resources.Load("Sound/Music/HallBGM"), Vector3.zero, Quaternion.identity);
    }
    private void CreateUISound()
    {
        // Spawns the UI sound prefab only when InGameData has no sound manager.
        if (InGameData.uiSoundManager == null)
            GameObject.Instantiate(Resources.Load("Sound/UISounds"), Vector3.zero, Quaternion.identity);
    }
    //切换语言
    public void ActiveLangOption(bool isActive)
    {
        // While the panel is open, both main buttons are disabled and moved off the VRButton layer
        // to Default; closing the panel restores both.
        langOption.SetActive(isActive);
        onOption = isActive;
        startBtn.enabled = !isActive;
        lauguageBtn.enabled = !isActive;
        if (isActive)
        {
            startBtn.gameObject.layer = LayerMask.NameToLayer("Default");
            lauguageBtn.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        else
        {
            startBtn.gameObject.layer = LayerMask.NameToLayer("VRButton");
            lauguageBtn.gameObject.layer = LayerMask.NameToLayer("VRButton");
        }
    }
    public void SetCurLanuage(string value)
    {
        LocalizationText.SetLanguage(value);
    }
    public void EnterHall()
    {
        StartCoroutine(camFade.BeginFade(0, 1, InGameData.fadeTime, false));
    }
    public void CheckLanguage()
    {
        // Plays the click only when a UI sound manager exists.
        if (InGameData.uiSoundManager != null)
        {
            InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        }
        for (int i = 0; i < langToggles.Length; i++)
        {
            if (langToggles[i].isOn)
            {
                // The first toggle that is on wins; if none is on, languageType keeps its previous
                // value.
                languageType = langToggles[i].name;
                break;
            }
        }
    }
    public void SetLanguage()
    {
        // Saves the choice under LevelLanguage, applies it, re-renders every localized text and
        // closes the panel; CheckLanguage must run first to pick the value.
        PlayerPrefs.SetString("LevelLanguage", languageType);
        SetCurLanuage(languageType);
        LocalizeText();
        ActiveLangOption(false);
    }
    void LocalizeText()
    {
        for (int i = 0; i < textLocals.Length; i++)
        {
            textLocals[i].SetText();
        }
    }
    void InitLanguagePanel()
    {
        string curLanguage = LocalizationText.GetLanguage();
        for (int i = 0; i < langToggles.Length; i++)
        {
            // Turns on only the toggles whose name matches the current language and turns the rest
            // off.
            langToggles[i].isOn = langToggles[i].name == curLanguage;
        }
        LocalizeText();
    }
}
