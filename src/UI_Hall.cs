/*
 * Drives the VR hall menu, which has three panels: level select, buff upgrades and help pages.
 * Swipes or buttons switch panels by setting the Animator "State" integer. Progress is kept in
 * PlayerPrefs: the last played stage, per-level pass flags and star counts, total and unspent
 * stars, reset points, and the duration and count level of each buff. Start loads these counters
 * and the buff config, draws the buff rows, loads the level page that holds the last played stage,
 * then fades in. Picking a level starts a fade out, and EnterBatter, subscribed to camFade's
 * OnFadeComplete, loads the Battle scene; canInput and camFade.IsFading block swipes while
 * transitions run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Oculus.Platform;
using VRStandardAssets.Utils;

public class UI_Hall : MonoBehaviour
{
    /// <summary>
    /// Receives the "State" integer and the "IsUp" flag when panels switch.
    /// </summary>
    public Animator stateAnim;
    /// <summary>
    /// Source of swipe events; SwipeAction is subscribed in OnEnable and removed in OnDisable.
    /// </summary>
    public VRInput vrInput;
    /// <summary>
    /// Current panel; BtnClickUpDown steps its integer value within 0..2 and the same value is sent
    /// to the animator.
    /// </summary>
    private EUIHallState curUIState = EUIHallState.LEVEL;
    /// <summary>
    /// Expected to hold ten entries, one per level slot on a page.
    /// </summary>
    public SelLevelItem[] levelItems;//关卡选择Item
    private LevelInfo levelInfo;
    /// <summary>
    /// Page index; a level's global index is bigLevel * 10 + slot.
    /// </summary>
    private int bigLevel;//对应选项的难度选项
    private int smallLevel;//对应选项操作的关卡选项
    private int totalStarNum;//累计星球全局数
    private int leftStarNum;//剩余可分配星球数
    /// <summary>
    /// Persisted under the PlayerPrefs key "RereshPoint".
    /// </summary>
    private int refreshPoint;//重置点
    /// <summary>
    /// Only CacuFreshPoint updates this; ResetStarPoint reads the cached value instead of
    /// recomputing it.
    /// </summary>
    private int needRefreshPoint;//消耗重置点
    /// <summary>
    /// SwitchUIState clears this flag for one second.
    /// </summary>
    private bool canInput = true;//input防止重复按
    /// <summary>
    /// Looked up on the same GameObject in OnEnable; its OnFadeComplete event calls EnterBatter.
    /// </summary>
    private CameraFade camFade;

    /// <summary>
    /// Indexed in step with buffCfg.skillsInfo; one UI row per buff.
    /// </summary>
    public UI_BuffUpdateInfo[] buffsInfo;
    /// <summary>
    /// Loaded in Start from Resources "Config/BufferConfig" before any buff row is drawn.
    /// </summary>
    private BufferConifg buffCfg;
    //---------selectPage-----------------
    //进入战斗/选项选择
    private void GetLastPlayLevel()
    {
        // Must be loaded before RefreshLevelData, which indexes levelInfo.m_levelsInfo.
        levelInfo = Resources.Load("Config/LevelInfo", typeof(LevelInfo)) as LevelInfo;
        int exStage = PlayerPrefs.GetInt("ExPlayLevel");//记录玩家上次通关进度
        // ExPlayLevel packs page and slot as page * 10 + slot, so 23 gives bigLevel 2 and
        // smallLevel 3; a missing key reads as 0, the very first level.
        bigLevel = exStage / 10;
        smallLevel = exStage % 10;
        RefreshLevelData();
    }
    private void RefreshLevelData()
    {
        // Fills all ten slots of the current page, so m_levelsInfo must hold at least (bigLevel +
        // 1) * 10 entries.
        for (int i = 0; i < 10; i++)
        {
            int index = bigLevel * 10 + i;
            int passState = PlayerPrefs.GetInt("Level" + index);//0:未通过 1：已通过
            // A level's stars are the sum of three separate keys, each read as 0 when absent.
            int starNum = PlayerPrefs.GetInt("LevelStar" + index);
            starNum += PlayerPrefs.GetInt("LevelStar2_" + index);
            starNum += PlayerPrefs.GetInt("LevelStar3_" + index);
            int unlockLimit = levelInfo.m_levelsInfo[index].m_UnlockLimit;//星球解锁门槛
            // Passed levels keep lock reason 0; it is only worked out for levels not yet passed.
            int lockReason = 0;
            if (passState == 0)
            {
                lockReason = CheckLockReason(unlockLimit);
            }
            levelItems[i].SetLevelInfo(passState, index, starNum, unlockLimit, lockReason);
        }
    }
    /// <summary>
    /// isExLevel true moves to the previous page and false to the next. At either end it plays the
    /// fail sound and leaves the page, the dots and the slots unchanged.
    /// </summary>
    public void SwitchBigLevel(bool isExLevel)
    {
        // Integer division counts only full pages: 35 entries give 3 pages, so the last reachable
        // page index is 2.
        int maxLevel = levelInfo.m_levelsInfo.Length / 10;
        if (isExLevel)
        {
            if (bigLevel == 0)
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.CLICKFAIL);
                return;
            }
            bigLevel--;
        }
        else
        {
            if (bigLevel + 1 >= maxLevel)
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.CLICKFAIL);
                return;
            }
            bigLevel++;
        }
        // Highlights the dot of the current page; monsterDots needs at least maxLevel entries.
        for (int i = 0; i < maxLevel; i++)
        {
            if (bigLevel == i)
            {
                monsterDots[i].color = dotColor1;
            }
            else
            {
                monsterDots[i].color = dotColor2;
            }
        }
        RefreshLevelData();
    }
    /// <summary>
    /// Returns 1 when total stars already meet the limit, so the lock can only come from an earlier
    /// unpassed level. For example, 12 stars against a limit of 10 gives 1, and 8 stars gives 0.
    /// </summary>
    private int CheckLockReason(int unlockLimit)
    {
        int lockReason = 0;//0:锁定星球不足 1：前置关卡未通过
        if (totalStarNum >= unlockLimit)
        {
            lockReason = 1;
        }
        return lockReason;
    }
    /// <summary>
    /// Only the slot part of level is kept; EnterBatter still uses bigLevel for the page when it
    /// builds curLevel.
    /// </summary>
    public void OnPlayLevel(int level, MONSTERCLASS mClass)
    {
        smallLevel = level % 10;
        switch (mClass)
        {
            // Only EASY writes hurtMultiply; NORMAL and HARD leave its current value.
            case MONSTERCLASS.EASY: InGameData.hurtMultiply = 1.0f; break;
            case MONSTERCLASS.NORMAL: break;
            case MONSTERCLASS.HARD: break;
        }
        // Fades to black; the scene load happens in EnterBatter once camFade reports the fade
        // complete.
        StartCoroutine(camFade.BeginFade(0, 1, InGameData.fadeTime, true));
    }
    void EnterBatter()
    {
        // Clears the hall music controller, if one exists, before the scene changes.
        if (InGameData.curBGM_Crl != null)
            InGameData.curBGM_Crl.ClearSelf();
        // For example, page 1 and slot 4 give level 14.
        InGameData.curLevel = bigLevel * 10 + smallLevel;
        SceneManager.LoadScene("Battle");
    }
    private void CreateBGM()
    {
        // Spawns the hall music prefab only when InGameData has no music controller registered.
        if (InGameData.curBGM_Crl == null)
            GameObject.Instantiate(Resources.Load("Sound/Music/HallBGM"), Vector3.zero, Quaternion.identity);
    }
    //---------UpdateBuff-----------------
    //英灵升级
    void InitBuffInfo()
    {
        // Reads totalStarNum, leftStarNum and refreshPoint, so Start loads them first;
        // CacuFreshPoint also refreshes the cached needRefreshPoint here.
        totalStarTex.text = totalStarNum.ToString();
        fightStarNum.text = totalStarNum.ToString();
        leftStarTex.text = leftStarNum.ToString();
        refreshPointTex.text = refreshPoint.ToString();
        needRefreshPointTex.text = CacuFreshPoint().ToString();
        // The buffsInfo length drives the loop, so buffCfg.skillsInfo needs at least as many
        // entries.
        for (int i = 0; i < buffsInfo.Length; i++)
        {
            int type;
            bool isLock;
            int maxLevel = PlayerPrefs.GetInt("MaxUnLockLevel");//当前开放关卡
            // A buff unlocks once the furthest open level is past its unlock level, or equals it
            // and that level has at least one star under the first star key. With unlock level 5,
            // open level 6 unlocks it, 5 unlocks it only with stars, and 4 keeps it locked.
            if (maxLevel > buffCfg.skillsInfo[i].m_UnlockLevel)
            {
                isLock = false;
            }
            else if (maxLevel == buffCfg.skillsInfo[i].m_UnlockLevel)
            {
                if (PlayerPrefs.GetInt("LevelStar" + maxLevel) > 0)
                {
                    isLock = false;
                }
                else
                {
                    isLock = true;
                }
            }
            else
            {
                isLock = true;
            }

            //--初始化Buff持续时间信息
            type = 0;
            int timeLevel = PlayerPrefs.GetInt("BufferTimeLevel" + i);
            // Each buff row is refreshed twice, once for duration (0) and once for count (1).
            RefreshBuffInfo(i, type, timeLevel, isLock);

            //--初始化Buff数量信息
            type = 1;
            int numLevel = PlayerPrefs.GetInt("BufferNumLevel" + i);
            RefreshBuffInfo(i, type, numLevel, isLock);
        }
    }
    /// <summary>
    /// Here type is the buff index and addType picks duration (0) or count (1); stage must lie
    /// within 0..Length-1 of the chosen table.
    /// </summary>
    void RefreshBuffInfo(int type, int addType, int stage, bool isLock)
    {
        float stats = 0;
        float nextStage = 0;
        int starNeed = 0;
        float nextScale = 0;
        bool isFull = false;
        if (addType == 0)//增加持续时间
        {
            stats = buffCfg.skillsInfo[type].m_Time[stage].m_Val;
            // Progress fraction of the current stage: with 5 stages, stage 2 gives 2 / 4 = 0.5.
            nextScale = (float)stage / (buffCfg.skillsInfo[type].m_Time.Length - 1);
            // At the last stage nextStage and starNeed stay 0 and the row is marked full.
            if (stage >= buffCfg.skillsInfo[type].m_Time.Length - 1)//满级
            {
                isFull = true;
            }
            else
            {
                nextStage = buffCfg.skillsInfo[type].m_Time[stage + 1].m_Val;
                starNeed = buffCfg.skillsInfo[type].m_Time[stage + 1].m_SpendStars;
                isFull = false;
            }
        }
        else//增加数量
        {
            // Same computation as the duration branch, on the m_Num table.
            stats = buffCfg.skillsInfo[type].m_Num[stage].m_Val;
            nextScale = (float)stage / (buffCfg.skillsInfo[type].m_Num.Length - 1);
            if (stage >= buffCfg.skillsInfo[type].m_Num.Length - 1)//满级
            {
                isFull = true;
            }
            else
            {
                nextStage = buffCfg.skillsInfo[type].m_Num[stage + 1].m_Val;
                starNeed = buffCfg.skillsInfo[type].m_Num[stage + 1].m_SpendStars;
                isFull = false;
            }
        }
        buffsInfo[type].SetBuffInfo(stats, nextStage, nextScale, starNeed, addType, isFull, isLock);
    }
    /// <summary>
    /// index is a two-digit string: the tens give the buff index and the units the upgrade kind, so
    /// "21" upgrades buff 2's count. int.Parse throws on non-numeric text.
    /// </summary>
    public void UpGradeBuff(string index)
    {
        InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        int i = int.Parse(index);
        int type = i / 10;
        int addType = i % 10;
        int curState = 0;
        if (addType == 0)//Time
        {
            curState = PlayerPrefs.GetInt("BufferTimeLevel" + type);//当前等级
            // Already at max: returns after the click sound, with no fail feedback.
            if (curState >= buffCfg.skillsInfo[type].m_Time.Length - 1)
                return;
            // The cost is the next stage's m_SpendStars; when affordable, both the new level and
            // the remaining stars are saved at once.
            int starCost = buffCfg.skillsInfo[type].m_Time[curState + 1].m_SpendStars;
            if (leftStarNum >= starCost)
            {
                leftStarNum -= starCost;
                PlayerPrefs.SetInt("BufferTimeLevel" + type, curState + 1);
                PlayerPrefs.SetInt("LeftStar", leftStarNum);
                leftStarTex.text = leftStarNum.ToString();
            }
            else//星球数不足
            {
                // Deactivating first makes SetActive(true) re-enable the prompt even if it is
                // still showing from an earlier shortage.
                starLackTex.gameObject.SetActive(false);
                starLackTex.gameObject.SetActive(true);
                return;
            }
        }
        else//Num
        {
            curState = PlayerPrefs.GetInt("BufferNumLevel" + type);//当前等级
            if (curState >= buffCfg.skillsInfo[type].m_Num.Length - 1)
                return;
            int starCost = buffCfg.skillsInfo[type].m_Num[curState + 1].m_SpendStars;
            if (leftStarNum >= starCost)
            {
                leftStarNum -= starCost;
                PlayerPrefs.SetInt("BufferNumLevel" + type, curState + 1);
                PlayerPrefs.SetInt("LeftStar", leftStarNum);
                leftStarTex.text = leftStarNum.ToString();
            }
            else//星球数不足
            {
                // Same re-show of the shortage prompt as in the duration branch.
                starLackTex.gameObject.SetActive(false);
                starLackTex.gameObject.SetActive(true);
                return;
            }
        }
        // Spent stars went up, so the reset cost is recomputed before the row is redrawn at the
        // new stage.
        CacuFreshPoint();
        needRefreshPointTex.text = needRefreshPoint.ToString();
        // The row is drawn as unlocked without checking the lock rule again.
        RefreshBuffInfo(type, addType, curState + 1, false);
    }
    private int CacuFreshPoint()
    {
        // Half the spent stars, truncated: total 15 and left 4 give 11 * 0.5 = 5.5, stored as 5.
        needRefreshPoint = (int)((totalStarNum - leftStarNum) * 0.5f);
        return needRefreshPoint;
    }
    public void ResetStarPoint()//重置星球
    {
        // Compares against the cached needRefreshPoint, set by the last InitBuffInfo or upgrade.
        if (refreshPoint >= needRefreshPoint)
        {
            refreshPoint -= needRefreshPoint;
            refreshPointTex.text = refreshPoint.ToString();
            // All stars return to the pool, so the next reset cost becomes 0.
            leftStarNum = totalStarNum;
            CacuFreshPoint();
            needRefreshPointTex.text = needRefreshPoint.ToString();

            PlayerPrefs.SetInt("RereshPoint", refreshPoint);
            PlayerPrefs.SetInt("LeftStar", leftStarNum);
            // Every buff in the config goes back to stage 0 for both duration and count, then
            // InitBuffInfo redraws all rows.
            for (int i = 0; i < buffCfg.skillsInfo.Length; i++)
            {
                PlayerPrefs.SetInt("BufferTimeLevel" + i, 0);
                PlayerPrefs.SetInt("BufferNumLevel" + i, 0);
            }
            InitBuffInfo();
        }
        else//重置点不足
        {
            rPointLackTex.gameObject.SetActive(false);
            rPointLackTex.gameObject.SetActive(true);
        }
    }
    public void SetStarReminderPos(Transform parent)
    {
        // Parenting under parent and zeroing the local rotation copies parent's orientation.
        // Assigning Transform.parent keeps the world pose, so moving up to the grandparent keeps
        // that position and rotation.
        starLackTex.position = parent.position;
        starLackTex.parent = parent;
        starLackTex.localEulerAngles = Vector3.zero;
        starLackTex.parent = parent.parent;
    }
    //---------Help-----------------
    //信息简介
    public GameObject[] helpItem;
    public Image[] helpPageDots;//翻页点
    private int curHelpIndex = 0;
    /// <summary>
    /// Moving past either end clamps the index and returns before redrawing. Otherwise exactly one
    /// page is active and its dot highlighted; helpPageDots needs at least helpItem.Length entries.
    /// </summary>
    public void SwitchPage(bool isNext)
    {
        if (isNext)
        {
            curHelpIndex++;
            if (curHelpIndex > helpItem.Length - 1)
            {
                curHelpIndex = helpItem.Length - 1;
                return;
            }
        }
        else
        {
            curHelpIndex--;
            if (curHelpIndex < 0)
            {
                curHelpIndex = 0;
                return;
            }
        }
        for (int i = 0; i < helpItem.Length; i++)
        {
            if (i == curHelpIndex)
            {
                helpItem[i].SetActive(true);
                helpPageDots[i].color = dotColor1;
            }
            else
            {
                helpItem[i].SetActive(false);
                helpPageDots[i].color = dotColor2;
            }
        }
    }
    //---------Monster-----------------
    //傀儡展示
    public Image[] monsterDots;//切换怪物难度点
    //---------UIState-----------------
    //switchUI
    public Sprite[] starSprites;
    /// <summary>
    /// Opaque white marks the current dot; dotColor2, black at 40% alpha, marks all the others.
    /// </summary>
    private Color dotColor1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color dotColor2 = new Color(0.0f, 0.0f, 0.0f, 0.4f);
    /// <summary>
    /// Ignored while a panel switch or a fade runs. A left swipe goes to the next page and a right
    /// swipe to the previous; a down swipe raises the panel index and an up swipe lowers it.
    /// </summary>
    void SwipeAction(VRInput.SwipeDirection dir)
    {
        if (canInput && !camFade.IsFading)
        {
            switch (dir)
            {
                case VRInput.SwipeDirection.LEFT: BtnClickLeftRight(true); break;
                case VRInput.SwipeDirection.RIGHT: BtnClickLeftRight(false); break;
                case VRInput.SwipeDirection.UP: BtnClickUpDown(false); break;
                case VRInput.SwipeDirection.DOWN: BtnClickUpDown(true); break;
            }
        }
    }
    /// <summary>
    /// Acts on the current panel: level pages on LEVEL, help pages on HELP, nothing on Update.
    /// isNext true asks SwitchBigLevel for the next page, whose argument is false.
    /// </summary>
    public void BtnClickLeftRight(bool isNext)
    {
        InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        if (isNext)
        {
            switch (curUIState)
            {
                case EUIHallState.LEVEL: SwitchBigLevel(false); break;
                case EUIHallState.HELP: SwitchPage(true); break;
                case EUIHallState.Update: break;
            }
        }
        else
        {
            switch (curUIState)
            {
                case EUIHallState.LEVEL: SwitchBigLevel(true); break;
                case EUIHallState.HELP: SwitchPage(false); break;
                case EUIHallState.Update: break;
            }
        }
    }
    /// <summary>
    /// Steps the panel index by one within 0..2 and ignores steps beyond that range, though the
    /// click sound still plays. IsUp turns true when stepping up into 1 and false when stepping
    /// down into 1.
    /// </summary>
    public void BtnClickUpDown(bool isUp)
    {
        InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        int nextState;
        if (isUp)
        {
            nextState = (int)curUIState + 1;
            if (nextState > 2) return;
            if (nextState == 1)
                stateAnim.SetBool("IsUp", true);
            // The modulo wraps by the number of EUIHallState values.
            curUIState = (EUIHallState)(nextState % System.Enum.GetValues(typeof(EUIHallState)).Length);
            StartCoroutine(SwitchUIState(curUIState));
        }
        else
        {
            nextState = (int)curUIState - 1;
            if (nextState < 0) return;
            if (nextState == 1)
                stateAnim.SetBool("IsUp", false);
            curUIState = (EUIHallState)(nextState % System.Enum.GetValues(typeof(EUIHallState)).Length);
            StartCoroutine(SwitchUIState(curUIState));
        }
    }
    /// <summary>
    /// Blocks swipe input for one second while the animator moves to the given state.
    /// </summary>
    IEnumerator SwitchUIState(EUIHallState state)
    {
        canInput = false;
        stateAnim.SetInteger("State", (int)state);
        yield return new WaitForSeconds(1.0f);
        canInput = true;
    }
    //--------Singleton--------
    private static UI_Hall thisHall;
    public static UI_Hall Instance
    {
        get { return thisHall; }
    }

    /// <summary>
    /// The newest instance wins: an earlier hall's whole GameObject is destroyed before this one
    /// takes the static slot.
    /// </summary>
    private void Awake()
    {
        if (thisHall != null)
        {
            DestroyImmediate(thisHall.gameObject);
        }
        thisHall = this;
        // Renders eye textures at 1.5 times the device's default resolution.
        UnityEngine.VR.VRSettings.renderScale = 1.5f;
        CreateBGM();
    }
    //----------------------
    // Use this for initialization
    void Start()
    {
        // Counters must load before InitBuffInfo and GetLastPlayLevel read them; missing keys read
        // as 0.
        totalStarNum = PlayerPrefs.GetInt("TotalStar");
        leftStarNum = PlayerPrefs.GetInt("LeftStar");
        refreshPoint = PlayerPrefs.GetInt("RereshPoint");
        buffCfg = Resources.Load<BufferConifg>("Config/BufferConfig");

        InitBuffInfo();
        GetLastPlayLevel();

        // Fades in from black.
        StartCoroutine(camFade.BeginFade(1, 0, InGameData.fadeTime, false));
        // FirstRun stays 0 until FirstHelp sets it, so only the first launch opens the help panel.
        if (PlayerPrefs.GetInt("FirstRun") == 0)
        {
            FirstHelp();
        }
    }

    //for Fade
    private void OnEnable()
    {
        // OnEnable runs before Start, so camFade is fetched here; OnDisable removes each
        // subscription.
        if (camFade == null)
            camFade = gameObject.GetComponent<CameraFade>();
        camFade.OnFadeComplete += EnterBatter;
        vrInput.OnSwipe += SwipeAction;
    }
    private void OnDisable()
    {
        camFade.OnFadeComplete -= EnterBatter;
        vrInput.OnSwipe -= SwipeAction;
    }
    public Text totalStarTex;
    public Text leftStarTex;
    public Text refreshPointTex;
    public Text needRefreshPointTex;
    public Text fightStarNum;
    public Transform starLackTex;
    public Transform rPointLackTex;

    private void FirstHelp()
    {
        curUIState = EUIHallState.HELP;
        StartCoroutine(SwitchUIState(curUIState));
        PlayerPrefs.SetInt("FirstRun", 1);
    }
    public void BackToHome()
    {
        // Loads the Main scene directly, with no fade.
        SceneManager.LoadScene("Main");
    }
    public void BuyResetPoint()
    {
        // Opens the Oculus Platform in-app purchase checkout for the reset-point SKU.
        CAPI.ovr_IAP_LaunchCheckoutFlow(InGameData.sku_resetPoint);
    }
}
