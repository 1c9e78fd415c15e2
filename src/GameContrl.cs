/*
 * Runs one VR gem-matching level as a singleton reachable through Instance. Awake replaces any
 * earlier instance and sets the shared state to SHOW; Start loads the LevelInfo asset, builds the
 * net prefab for the current level and difficulty, creates the match effects and sounds, and
 * starts the fade. During BATTLE a Fire1 press casts a ray and ProcessHit handles what it hits:
 * teleport platforms, bullets, or a two-click gem match tracked in preType and preSlot. Swipes
 * pause, switch buffs or pick the next scene, which GameEndChoise loads once the camera fade
 * completes. On a win, GameEnd writes stars, unlocks and refresh points to PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using VRStandardAssets.Utils;

public class GameContrl : MonoBehaviour {
    /// <summary>
    /// Invoked by ProcessHit with both matched colliders when the first selected gem is named
    /// SSlot, in place of net.MatchGems; with no handler attached nothing is called.
    /// </summary>
    public delegate void OnSubNetHit(Collider trans1, Collider trans2);
    public OnSubNetHit subNetHit;//关卡4，用来通知实体网络图片自己被消除

    private Transform camTrans;

    public VRInput vrInput;

    /// <summary>
    /// Tag of the first selected gem, or typeNone while nothing is selected; preSlot holds that
    /// gem's collider.
    /// </summary>
    private string preType;
    private Collider preSlot;
    private GameObject selEffect;                          //选中时的特效

    private EffectColor[] matchEffects;                   //宝石匹配时的特效，有两个粒子动画

    private AudioSource[] crashSounds;              //宝石匹配时两个碰撞声音

    private Net net;

    /// <summary>
    /// Seconds allowed between matches for ComboCheck to count them as one chain.
    /// </summary>
    private float comboTime = 2.0f;

    /// <summary>
    /// Time.timeSinceLevelLoad of the last match; a failed match sets it to 0, so the next match
    /// starts a new chain once the level is more than two seconds old.
    /// </summary>
    private float lastComboTime;

    private int totalCombo;
    private int maxCombo;
    private int curComboNum;
    private float battleStartTime;

    #region LevelInfo
    [HideInInspector]
    public LevelInfo levelInfo;
    public string testSlotActor = "01_01";
    /// <summary>
    /// Set by WinLoseSwitchScene and PauseSwitchScene and read by GameEndChoise: true loads
    /// LevelSelect, false reloads the current scene.
    /// </summary>
    private bool backToHall = true;
    #endregion

    #region [Test] Slot && actor
    private SubFactory subFactory;
    public SubFactory _SubFactory
    {
        get { return subFactory; }
        set { subFactory = value; }
    }

    #endregion

    #region [Manager]
    //管理我的网络
    public Net CurNet
    {
        get { return net; }
    }
    #endregion

    #region [单例]
    //游戏操作接口
    static GameContrl _gameCrl;
    public static GameContrl Instance
    {
        get { return _gameCrl; }
    }
    #endregion

    //操作玩家
    private VRUIIngame uiIngame;
    public VRUIIngame UIIngame
    {
        get { return uiIngame; }
    }
    public Actors playerActor;

    private CameraFade camFade;

    //游戏状态转换到暂停后，按确定键的停在暂停之前，还是停在背景
    private GAMESTATU preStatu;

    /// <summary>
    /// camFade is fetched here because OnEnable runs before Start, which also uses it; both
    /// subscriptions are removed again in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (camFade == null)
        {
            camFade = this.gameObject.GetComponent<CameraFade>();
        }
        camFade.OnFadeComplete += GameEndChoise;
        vrInput.OnSwipe += SwipeAction;
    }

    void OnDisable()
    {
        vrInput.OnSwipe -= SwipeAction;
        camFade.OnFadeComplete -= GameEndChoise;
    }

    void Awake()
    {
        // Destroys an earlier controller's whole object, so Instance always points at the newest
        // one.
        if (_gameCrl != null)
        {
            DestroyImmediate(_gameCrl.gameObject);
        }
        _gameCrl = this;
        InGameData.gameStau = GAMESTATU.SHOW;
        uiIngame = this.gameObject.GetComponent<VRUIIngame>();
        // Renders eye textures at 1.3 times their default resolution.
        VRSettings.renderScale = 1.3f;
        CreateBGM();
    }

    void Start()
    {
        preType = typeNone;
        camTrans = this.transform;
        // Must load before InitNet, which indexes m_levelsInfo by InGameData.curLevel.
        levelInfo = Resources.Load("Config/LevelInfo", typeof(LevelInfo)) as LevelInfo;
        InitNet();
        InitMatchEffect();
        // Fades from 1 to 0 over InGameData.fadeTime.
        StartCoroutine(camFade.BeginFade(1, 0, InGameData.fadeTime));
    }

    void Update()
    {
        if (InGameData.gameStau == GAMESTATU.BATTLE)
        {
            // Gem selection only works in BATTLE; the ray runs up to 1000 units along this
            // object's forward axis.
            if (Input.GetButtonDown("Fire1"))
            {
                RaycastHit hit;
                Ray ray = new Ray(camTrans.position, camTrans.forward);
                if (Physics.Raycast(ray, out hit, 1000))
                {
                    ProcessHit(hit.collider);
                }
            }
        }
        else if (InGameData.gameStau != GAMESTATU.SHOW)
        {
            // In states other than BATTLE and SHOW a click sets StopStatic, which lets
            // SwipeAction's last branch choose the next scene when the state is not PAUSE either.
            if (Input.GetMouseButtonDown(0))
            {
                uiIngame.StopStatic = true;
            }
        }
    }

    //初始化网络
    void InitNet()
    {
        // Destroys any existing net, so a second call leaves only one in the scene.
        if (net)
        {
            DestroyImmediate(net.gameObject);
        }

        string netPath = string.Empty;

        switch (InGameData.curMonsterClass)
        {
            case MONSTERCLASS.EASY:
                netPath = levelInfo.m_levelsInfo[InGameData.curLevel].m_MonsterPath;
                break;
            case MONSTERCLASS.NORMAL:
                netPath = levelInfo.m_levelsInfo[InGameData.curLevel].m_MonsterPath2;
                break;
            case MONSTERCLASS.HARD:
                netPath = levelInfo.m_levelsInfo[InGameData.curLevel].m_MonsterPath3;
                break;
        }

        // A path containing Mark instantiates that prefab without taking a Net: the pause panel is
        // shown after SwitchPauseContent(false), the state becomes LOSE, net is left null and no
        // selection effect is created.
        if (netPath.Contains("Mark"))
        {
            uiIngame.SwitchPauseContent(false);
            Instantiate(Resources.Load(netPath), Vector3.zero, Quaternion.identity);
            InGameData.gameStau = GAMESTATU.LOSE;
            uiIngame.ShowPausePannel(true);
            uiIngame.ShowAimPoint(false);
            net = null;
            return;
        }

        // The prefab at netPath needs a Net component on its root, or net ends up null.
        GameObject temp = Instantiate(Resources.Load(netPath), Vector3.zero, Quaternion.identity) as GameObject;
        net = temp.GetComponent<Net>();

        selEffect = Instantiate(Resources.Load("Effects/SelEffect"), Vector3.zero, Quaternion.identity) as GameObject;
        ResetSelEffect();
    }

    //宝石匹配消除的时候的绚烂特效（粒子播放两次，两个位置都播放）

    void InitMatchEffect()
    {
        // Two effects and two sounds, one for each gem of a match, so both positions play at once.
        matchEffects = new EffectColor[2];
        GameObject temp = Instantiate(Resources.Load("Effects/MatchEffect"), Vector3.zero, Quaternion.identity) as GameObject;
        matchEffects[0] = temp.GetComponent<EffectColor>();
        temp = Instantiate(Resources.Load("Effects/MatchEffect"), Vector3.zero, Quaternion.identity) as GameObject;
        matchEffects[1] = temp.GetComponent<EffectColor>();
        ResetMatchEffect();

        crashSounds = new AudioSource[2];
        temp = Instantiate(Resources.Load("Sound/Crash"), Vector3.zero, Quaternion.identity) as GameObject;
        crashSounds[0] = temp.GetComponent<AudioSource>();
        temp = Instantiate(Resources.Load("Sound/Crash"), Vector3.zero, Quaternion.identity) as GameObject;
        crashSounds[1] = temp.GetComponent<AudioSource>();
    }

    public void StartButtle()
    {
        uiIngame.StartBattle();
    }

    //点击了新的宝石
    void ProcessHit(Collider tempSlot)
    {
        // Branches are checked in order: RANDOM platforms teleport the player, BULLET hits recycle
        // the bullet, and anything else goes through two-click gem matching.
        Transform tempSlotTrans = tempSlot.transform;
        //玩家发布传送指令
        if (tempSlot.tag == "RANDOM")
        {
            if (playerActor.statuOnFreeze)
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.SELFAIL);
                return;
            }

            // Clicking a platform within one unit of the player is ignored without any sound.
            if (Vector3.Distance(playerActor.transform.position, tempSlotTrans.position) < 1)
            {
                return;
            }

            PlatForm plat = tempSlot.GetComponent<PlatForm>();
            // Nothing moves when Jump refuses; only after a successful jump are the collect type,
            // position, rotation and status taken from the platform.
            if (!playerActor.Jump())
            {
                InGameData.uiSoundManager.PlayUISound(UISoundType.SELFAIL);
                return;
            }
            SetCollectGemType(plat.gemCollectType);
            transform.root.position = tempSlotTrans.position;
            transform.root.rotation = tempSlotTrans.rotation;

            SwitchPlayerStatu(plat.CurStatu);

            // Recenters head tracking after the root has been moved onto the platform.
            InputTracking.Recenter();
            InGameData.uiSoundManager.PlayUISound(UISoundType.TRANSPORT);
            return;
        }
        else if (tempSlot.tag == "BULLET")
        {
            BulletBase tempBullet = tempSlot.GetComponent<BulletBase>();
            tempBullet.HitRecycle();
            return;
        }

        if (preType == typeNone)
        {
            // STONE and untagged objects cannot start a selection.
            if (tempSlot.tag == "STONE" || tempSlot.tag == "Untagged")
            {
                return;
            }

            preSlot = tempSlot;
            preType = tempSlot.tag;
            ActiveSelEffect(tempSlot.transform);
            InGameData.uiSoundManager.PlayUISound(UISoundType.SELGEM);
        }
        else
        {
            // A match needs the same tag at a different position; clicking the selected gem again
            // fails and clears the selection.
            if (preSlot.tag == tempSlot.tag && preSlot.transform.position != tempSlotTrans.position)
            {
                ActiveMatchEffect(preSlot.transform, tempSlotTrans);
                PlayMatchSound(preSlot.transform, tempSlotTrans);

                // SSlot gems are reported through subNetHit instead of net.MatchGems.
                if (preSlot.name == "SSlot")
                {
                    if (subNetHit != null)
                    {
                        subNetHit(preSlot, tempSlot);
                    }
                }
                else
                {
                    net.MatchGems(preSlot, tempSlot);
                }
                // The tag must name an EBLOCKTYPE member, or Enum.Parse throws ArgumentException.
                playerActor.CollectGem((EBLOCKTYPE)Enum.Parse(typeof(EBLOCKTYPE), preSlot.tag));
                ComboCheck(tempSlotTrans.position);
            }
            else
            {
                lastComboTime = 0;
                InGameData.uiSoundManager.PlayUISound(UISoundType.SELFAIL);
            }
            // Whether or not the pair matched, the second click always ends the selection.
            preType = typeNone;
            preSlot = null;

            ResetSelEffect();
        }
    }

    //选中宝石时的加亮效果
    void ActiveSelEffect(Transform tempSlot)
    {
        // Parenting to the gem makes the highlight follow and scale with it.
        selEffect.transform.parent = tempSlot;
        selEffect.transform.localScale = Vector3.one;
        selEffect.transform.localPosition = Vector3.zero;
        selEffect.transform.rotation = tempSlot.rotation;
        selEffect.SetActive(true);
    }

    void ResetSelEffect()
    {
        selEffect.SetActive(false);
        selEffect.transform.parent = null;
        selEffect.transform.position = Vector3.zero;
        selEffect.transform.rotation = Quaternion.identity;
    }

    //非选中状态下的消除效果（两个位置都播放）
    void ResetMatchEffect()
    {
        matchEffects[0].gameObject.SetActive(false);
        matchEffects[1].gameObject.SetActive(false);
        matchEffects[0].transform.position = Vector3.zero;
        matchEffects[0].transform.rotation = Quaternion.identity;
        matchEffects[1].transform.position = Vector3.zero;
        matchEffects[1].transform.rotation = Quaternion.identity;
    }

    //声明绚烂特效的颜色和位置
    void ActiveMatchEffect(Transform slot1, Transform slot2)
    {
        EBLOCKTYPE tempType = (EBLOCKTYPE)Enum.Parse(typeof(EBLOCKTYPE), slot1.tag);
        matchEffects[0].transform.position = slot1.position;
        matchEffects[0].ChangeColor(tempType);
        matchEffects[0].gameObject.SetActive(true);

        tempType = (EBLOCKTYPE)Enum.Parse(typeof(EBLOCKTYPE), slot2.tag);
        matchEffects[1].gameObject.transform.position = slot2.position;
        matchEffects[1].ChangeColor(tempType);
        matchEffects[1].gameObject.SetActive(true);
        // Hides both effects after 0.8 scaled seconds; Invoke finds the method by name, so
        // renaming ResetMatchEffect breaks this.
        Invoke("ResetMatchEffect", 0.8f);
    }

    //游戏结束，成功或者失败的逻辑
    public void GameEnd(bool iswin)
    {
        if (iswin)
        {
            // Whole seconds since RecodStartTime, truncated, so 47.9 becomes 47.
            int spendtime = (int)(Time.timeSinceLevelLoad - battleStartTime);
            LevelResult result = levelInfo.CacuLevelClass(InGameData.curLevel, spendtime, maxCombo, totalCombo, playerActor.CollectBuffNum);
            LevelData data = new LevelData();
            data.m_SpendTime = spendtime;
            data.m_MaxCombo = maxCombo;
            data.m_TotalCombo = totalCombo;
            data.m_TotalBuff = playerActor.CollectBuffNum;

            // 2 marks the level as cleared; the unlock below sets 1 for a level that is only
            // unlocked.
            PlayerPrefs.SetInt("Level" + InGameData.curLevel.ToString(), 2);
            int lastStar = 0;
            // Best stars are kept per difficulty under LevelStar{n}, LevelStar2_{n} or
            // LevelStar3_{n}; GetInt yields 0 for a key never written.
            switch (InGameData.curMonsterClass)
            {
                case MONSTERCLASS.EASY:
                    lastStar = PlayerPrefs.GetInt("LevelStar" + InGameData.curLevel.ToString());
                    break;
                case MONSTERCLASS.NORMAL:
                    lastStar = PlayerPrefs.GetInt("LevelStar2_" + InGameData.curLevel.ToString());
                    break;
                case MONSTERCLASS.HARD:
                    lastStar = PlayerPrefs.GetInt("LevelStar3_" + InGameData.curLevel.ToString());
                    break;
            }

            int maxunlock = PlayerPrefs.GetInt("MaxUnLockLevel");

            // Only a better result is stored, and both star totals grow by the difference: a level
            // raised from 1 to 3 stars adds 2.
            if (result.m_LevelClass > lastStar)
            {
                switch (InGameData.curMonsterClass)
                {
                    case MONSTERCLASS.EASY:
                        PlayerPrefs.SetInt("LevelStar" + InGameData.curLevel.ToString(), result.m_LevelClass);
                        break;
                    case MONSTERCLASS.NORMAL:
                        PlayerPrefs.SetInt("LevelStar2_" + InGameData.curLevel.ToString(), result.m_LevelClass);
                        break;
                    case MONSTERCLASS.HARD:
                        PlayerPrefs.SetInt("LevelStar3_" + InGameData.curLevel.ToString(), result.m_LevelClass);
                        break;
                }

                int totalstar = PlayerPrefs.GetInt("TotalStar");
                totalstar = totalstar + result.m_LevelClass - lastStar;
                PlayerPrefs.SetInt("TotalStar", totalstar);

                int leftstar = PlayerPrefs.GetInt("LeftStar");
                leftstar = leftstar + result.m_LevelClass - lastStar;
                PlayerPrefs.SetInt("LeftStar", leftstar);

                // Unlocks at most one level per win, and only when the highest unlocked level is
                // cleared, a next level exists and totalstar reaches its m_UnlockLimit.
                if (PlayerPrefs.GetInt("Level" + maxunlock.ToString()) == 2 && maxunlock < levelInfo.m_levelsInfo.Length - 1 && totalstar >= levelInfo.m_levelsInfo[maxunlock + 1].m_UnlockLimit)
                {
                    PlayerPrefs.SetInt("MaxUnLockLevel", maxunlock + 1);
                    PlayerPrefs.SetInt("Level" + (maxunlock + 1).ToString(), 1);
                    maxunlock++;
                }
            }

            //处理刷新券
            data.m_MaxRefreshPoint = PlayerPrefs.GetInt("RereshPoint") + result.m_GetRefreshPoint;
            // Stores the new running total; data.m_MaxRefreshPoint is then overwritten with just
            // the points earned this run before it reaches the win panel.
            PlayerPrefs.SetInt("RereshPoint", data.m_MaxRefreshPoint);

            //处理技能解锁
            BufferConifg bufferconfig = Resources.Load<BufferConifg>("Config/BufferConfig");
            // Uses maxunlock after any unlock above, so a win that unlocks a level can also unlock
            // a skill.
            if (maxunlock >= bufferconfig.skillsInfo[1].m_UnlockLevel)
                PlayerPrefs.SetInt("Buffer1", 1);
            if (maxunlock >= bufferconfig.skillsInfo[2].m_UnlockLevel)
                PlayerPrefs.SetInt("Buffer2", 1);

            //处理当前分数与当前刷新券
            data.m_MaxRefreshPoint = result.m_GetRefreshPoint;
            StartCoroutine(uiIngame.ShowWinPannel(result.totalScore, result.m_LevelClass, levelInfo.m_levelsInfo[InGameData.curLevel], data));
        }
        else
        {
            StartCoroutine(this.uiIngame.ShowLosePannel());
        }
    }

    //播放碰撞效果，两个位置都播放
    void PlayMatchSound(Transform slot1, Transform slot2)
    {
        // Stopping first restarts the sounds at the new positions when matches come quickly.
        crashSounds[0].Stop();
        crashSounds[1].Stop();
        crashSounds[0].transform.position = slot1.position;
        crashSounds[1].transform.position = slot2.position;
        crashSounds[0].Play();
        crashSounds[1].Play();
    }

    //根据按住右侧手柄的滑动方向，进入暂停或者回到大厅
    void SwipeAction(VRInput.SwipeDirection dir)
    {
        // BATTLE allows using the charged buff, pausing and cycling buffs; SHOW allows only
        // pausing; PAUSE maps RIGHT to leaving for the hall and LEFT to continuing; in any other
        // state, once StopStatic is set, RIGHT leaves for the hall and LEFT replays.
        if (InGameData.gameStau == GAMESTATU.BATTLE)
        {
            switch (dir)
            {
                case VRInput.SwipeDirection.NONE:
                    break;
                case VRInput.SwipeDirection.LEFT:
                    playerActor.GetBuffer(playerActor.ChargeBuff);
                    break;
                case VRInput.SwipeDirection.RIGHT:
                    // preStatu records BATTLE here, or SHOW below, so ContinueGame can return to
                    // it; timeScale 0 freezes scaled time until then.
                    preStatu = InGameData.gameStau;
                    InGameData.gameStau = GAMESTATU.PAUSE;
                    Time.timeScale = 0;
                    uiIngame.ShowPausePannel(true);
                    uiIngame.ShowAimPoint(false);
                    break;
                case VRInput.SwipeDirection.UP:                 //往下挑选技能图标
                    // UP steps one buff backwards and DOWN one forwards through CacuBuff.
                    EActorBuffer upBuff = CacuBuff(-1);
                    uiIngame.SwitchChargeBuff(upBuff);
                    playerActor.SwitchChargeBuff(upBuff);
                    break;
                case VRInput.SwipeDirection.DOWN:
                    EActorBuffer downBuff = CacuBuff(1);
                    uiIngame.SwitchChargeBuff(downBuff);
                    playerActor.SwitchChargeBuff(downBuff);
                    break;
            }
        }
        else if (InGameData.gameStau == GAMESTATU.SHOW)
        {
            if (dir == VRInput.SwipeDirection.RIGHT)
            {
                preStatu = InGameData.gameStau;
                InGameData.gameStau = GAMESTATU.PAUSE;
                Time.timeScale = 0;
                uiIngame.ShowPausePannel(true);
                uiIngame.ShowAimPoint(false);
            }
        }
        else if (InGameData.gameStau == GAMESTATU.PAUSE)
        {
            switch (dir)
            {
                case VRInput.SwipeDirection.RIGHT:
                    PauseSwitchScene(true);
                    break;
                case VRInput.SwipeDirection.LEFT:
                    PauseSwitchScene(false);
                    break;
            }
        }
        else if (uiIngame.StopStatic)
        {
            switch (dir)
            {
                case VRInput.SwipeDirection.NONE:
                    break;
                case VRInput.SwipeDirection.RIGHT:
                    WinLoseSwitchScene(true);
                    break;
                case VRInput.SwipeDirection.LEFT:
                    WinLoseSwitchScene(false);
                    break;
                case VRInput.SwipeDirection.UP:
                    break;
                case VRInput.SwipeDirection.DOWN:
                    break;
            }
        }
    }

    //游戏结束返回大厅或者重玩本关

    public void WinLoseSwitchScene(bool isRight)
    {
        // Both branches start BeginFade(0, 1); GameEndChoise is subscribed to
        // camFade.OnFadeComplete and uses backToHall to pick the scene.
        if (isRight)
        {
            uiIngame.ShowPausePannel(false);
            backToHall = true;
            StartCoroutine(camFade.BeginFade(0, 1, InGameData.fadeTime, true));

        }
        else
        {
            uiIngame.ShowPausePannel(false);
            backToHall = false;
            StartCoroutine(camFade.BeginFade(0, 1, InGameData.fadeTime));
        }
    }

    //游戏暂停的时候重玩本局或者返回大厅

    public void PauseSwitchScene(bool isRight)
    {
        if (isRight)
        {
            backToHall = true;
            // Time.timeScale is global and survives scene loads, so the pause value 0 is undone
            // before leaving.
            Time.timeScale = 1;
            uiIngame.ShowPausePannel(false);
            StartCoroutine(camFade.BeginFade(0, 1, InGameData.fadeTime, true));
        }
        else
        {
            // Resumes the paused game through ContinueGame rather than reloading.
            backToHall = false;
            ContinueGame();
        }
    }

    //游戏结束后进入关卡选择界面或者重玩本关
    void GameEndChoise()
    {
        InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        if (backToHall)
        {
            // Only the hall branch calls ClearSelf; on a reload CreateBGM skips spawning music
            // while curBGM_Crl is still set.
            if (InGameData.curBGM_Crl != null)
            {
                InGameData.curBGM_Crl.ClearSelf();
            }
            SceneManager.LoadScene("LevelSelect");
        }
        else
        {
            int sceneid = SceneManager.GetActiveScene().buildIndex;
            SceneManager.LoadScene(sceneid);
        }
    }

    //构造模拟按键的模式增加使用buff的类型
    EActorBuffer CacuBuff(int diffNum)
    {
        // Moves diffNum steps around the three buffs, wrapping with +3 and %3, and skips one
        // locked buff; if the next is locked too it keeps the original. From buff 0 with diffNum
        // −1: −1 wraps to 2; if 2 is locked, 1; if 1 is also locked, 0.
        int curbuff = (int)this.playerActor.ChargeBuff;
        int original = curbuff;
        curbuff += diffNum;
        if (curbuff < 0)
        {
            curbuff = curbuff + 3;
        }
        curbuff %= 3;

        if (playerActor.bufferLockStatu[curbuff])
        {
            curbuff += diffNum;
            if (curbuff < 0)
            {
                curbuff = curbuff + 3;
            }
            curbuff %= 3;
            if (playerActor.bufferLockStatu[curbuff])
                curbuff = original;
        }

        return (EActorBuffer)curbuff;
    }

    //设置吸取宝石的类型
    public void SetCollectGemType(EBLOCKTYPE type)
    {
        playerActor.GemCollectType = type;
        uiIngame.SetGemColor(type);
    }

    //计算Combo点数
    void ComboCheck(Vector3 pos)
    {
        // Matches less than comboTime apart extend the chain: matches at 10.0, 11.5 and 14.0 s
        // give counts 1, 2 and 1, adding 1 to totalCombo and raising maxCombo to at least 2.
        if (Time.timeSinceLevelLoad - lastComboTime >= comboTime)
        {
            curComboNum = 1;
        }
        else
        {
            curComboNum++;
        }
        if (curComboNum >= 2)
        {
            totalCombo++;
        }
        if (curComboNum > maxCombo)
        {
            maxCombo = curComboNum;
        }
        lastComboTime = Time.timeSinceLevelLoad;

        // Orients the combo display along the direction from the player to the matched gem.
        Quaternion rot = Quaternion.LookRotation(pos - playerActor.transform.position);
        UIIngame.ShowComboInfo(curComboNum, pos, rot);
    }

    //记录游戏开始时间
    public void RecodStartTime()
    {
        battleStartTime = Time.timeSinceLevelLoad;
    }

    //生成背景音乐
    void CreateBGM()
    {
        if (InGameData.curBGM_Crl == null)
        {
            Instantiate(Resources.Load("Sound/Music/Battle"), Vector3.zero, Quaternion.identity);
        }
    }

    //刷新跳跃液体液面
    public void SetUIJumpEngery(float value)
    {
        uiIngame.SetJumpEnergy(value);
    }

    //设置玩家跳跃完了后的状态
    public void SwitchPlayerStatu(EPlatStatu statu)
    {
        // Resets to NORMAL first so the previous platform's status is cleared before the new one
        // is applied.
        playerActor.SetStatu(EPlatStatu.NORMAL);
        if (statu != EPlatStatu.NORMAL)
        {
            playerActor.SetStatu(statu);
        }
    }

    //相机震动
    public void CameraShake(bool needCheckDistance, int index = 1)
    {
        // When needCheckDistance is set, shakes only if the player is within 2 units of the net's
        // _ActorTrans.
        if (needCheckDistance)
        {
            //如果是第四关校验距离
            if (Vector3.Distance(this.CurNet._ActorTrans.position, this.playerActor.transform.position) > 2)
            {
                return;
            }
        }
        this.playerActor.CameraShake(index);
    }

    //关卡四子弹产生击中子怪的回调函数
    public void subMonsterDead(int index)
    {
        //只用于关卡四，关卡四不会执行subnetdestroy里面的逻辑，并且用了subfactory
        if (subFactory != null)
        {
            subFactory.SubDead(index);
        }
    }

    //从暂停中选择继续
    public void ContinueGame()
    {
        // Returns to the state saved when pausing and restores normal time.
        InGameData.gameStau = this.preStatu;
        Time.timeScale = 1;
        uiIngame.ShowPausePannel(false);
        uiIngame.ShowAimPoint(true);
    }

    /// <summary>
    /// Marker for no selection; it is compared by value against tags, so a gem tagged None would
    /// read as nothing selected.
    /// </summary>
    static string typeNone = "None";
}
