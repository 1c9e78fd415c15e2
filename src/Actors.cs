/*
 * Tracks a player actor's health, jump energy, timed platform statuses (fire, ice, invisible) and
 * chargeable buffs, and mirrors each change to the in-game UI through GameContrl.Instance. Start
 * loads per-buff charge counts and durations from a BufferConifg resource and PlayerPrefs. Each
 * frame, Update runs CheckStatus for fire damage and status expiry, then CheckBuff for buff
 * countdowns. Other code drives the actor through SetStatu, GetBuffer, CollectGem, Jump and Hurt.
 * Status and buff data live in parallel arrays indexed by the integer value of EPlatStatu or
 * EActorBuffer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]

public class Actors : MonoBehaviour
{
    /// <summary>
    /// Health runs from 0 to 100; the UI is always given healthPoint * 0.01 as a 0–1 fraction.
    /// </summary>
    private float healthPoint = 100.0f;
    /// <summary>
    /// Raised by stepJumpEnergy per collected gem up to jumpEnergyLimit, and lowered by jumpEnergy
    /// per successful Jump; from full, that allows 20 jumps.
    /// </summary>
    private float curJumpEnergy = 100.0f;
	private float jumpEnergyLimit = 100.0f;
    private float jumpEnergy = 5.0f;
    private float stepJumpEnergy = 5.0f;
    /// <summary>
    /// Fire damage accrued per second; at 2.0, the 5-point threshold in CheckStatus is reached
    /// after 2.5 seconds.
    /// </summary>
    public float onFireHurtSpeed = 2.0f;//每次触发受到伤害

    /// <summary>
    /// While a flag is true, the status is actively applied and its timer does not count down;
    /// CheckStatus only counts down cleared statuses.
    /// </summary>
    private bool[] statuOn = new bool[3];//true为已经开始触发状态

    /// <summary>
    /// Full duration per status, copied into statuCurTime by SetStatu.
    /// </summary>
    public float[] statuLastTime = new float[3];//状态持续时间

    private float[] statuCurTime = new float[3];//状态当前剩余时间

    /// <summary>
    /// Gems needed to add one charge to the selected buff.
    /// </summary>
    private int chargeBuffGemNum = 8;

    private float buffRecoverSpeed = 3.0f;

    /// <summary>
    /// Remaining seconds per buff, indexed by EActorBuffer; a value above 0 means the buff is
    /// running.
    /// </summary>
    private float[] buffsTime = new float[3];

    public float[] buffsTimeLimit = new float[3];//buff持续时间

    public Animator actorAnim;

    public BuffControl[] bufferEffect;

    public BuffControl cristalLockEffect;

    /// <summary>
    /// Available charges per buff; GetBuffer spends one and BuffChargeOK adds one.
    /// </summary>
    private int[] buffersNum;

    /// <summary>
    /// Holds the same flag that InitActorSkill passes to SetBuffLockStatu for each buff.
    /// </summary>
    [HideInInspector]
    public bool[] bufferLockStatu;

    private int collectBuffNum;

    /// <summary>
    /// Gems gathered toward the next charge of each buff.
    /// </summary>
    private int[] curGemNum;

    private EActorBuffer chargeBuff;

    /// <summary>
    /// Only gems of this type advance buff charging; every gem type still restores jump energy.
    /// </summary>
    private EBLOCKTYPE gemCollectType = EBLOCKTYPE.RED;

    /// <summary>
    /// Buffered fire damage, applied in chunks of at least 5 and cleared when the fire timer ends,
    /// so any remainder under 5 is dropped.
    /// </summary>
    private float accumulateHurt = 0;

    /// <summary>
    /// Reads only the active flag; ice has no countdown in CheckStatus.
    /// </summary>
    public bool statuOnFreeze {
        get{
            return statuOn[(int)EPlatStatu.ICE];
        }
    }

    // Use this for initialization
    /// <summary>
    /// Starts this instance.
    /// </summary>
    void Start()
    {
        // Must run first, because SetUICollectValue reads curGemNum, which InitActorSkill
        // allocates.
        InitActorSkill();
        SetUICollectValue(0);

        for(int i = 0; i<statuOn.Length;i++){
            statuCurTime[i] = 0;
            statuOn[i] = false;
        }
    }

    // Update is called once per frame
    /// <summary>
    /// Updates this instance.
    /// </summary>
    void Update()
    {
        CheckStatus();
        CheckBuff();
    }

    public int CollectBuffNum {
        get{ return collectBuffNum;}
        set{ collectBuffNum = value;}
    }

    public EActorBuffer ChargeBuff {
        get{ return chargeBuff;}
        set{ chargeBuff = value;}
    }

    public EBLOCKTYPE GemCollectType {
        get{ return gemCollectType;}
        set{ gemCollectType = value;}
    }

    /// <summary>
    /// Inits the actor skill.
    /// </summary>
    void InitActorSkill(){
        buffersNum = new int[bufferEffect.Length];
        curGemNum = new int[bufferEffect.Length];
        bufferLockStatu = new bool[bufferEffect.Length];

        BufferConifg config = Resources.Load<BufferConifg>("Config/BufferConfig");//从resource读取技能配置文件
        int numCount = 0;
        int timeCount = 0;

        for(int i = 0;i<buffersNum.Length;i++){
            //buffer的解锁判断条件是先相关完成关卡，然后是进入到相关未完成过的关卡
            bool canUse;
            // Usable when the highest unlocked level is below the buff's unlock level, or equal to
            // it with a stored star count of 0 or less. Example: maxLevel 3 and unlock level 5
            // gives usable; maxLevel 6 gives locked.
            int maxLevel = PlayerPrefs.GetInt("MaxUnLockLevel");
            if(maxLevel>config.skillsInfo[i].m_UnlockLevel){
                canUse = false;
            }else if(maxLevel == config.skillsInfo[i].m_UnlockLevel){
                if(PlayerPrefs.GetInt("LevelStar"+maxLevel.ToString() ) <= 0){
                    canUse = true;
                }else{
                    canUse = false;
                }
            }else{
                canUse = true;
            }
            
            // These stored values are upgrade indices into m_Num and m_Time; PlayerPrefs.GetInt
            // returns 0 when the key is absent, so the first entry is used.
            numCount = PlayerPrefs.GetInt("BufferNumLevel"+i.ToString());
            timeCount = PlayerPrefs.GetInt("BufferTimeLevel"+i.ToString());

            buffsTime[i] = 0;
            curGemNum[i] = 0;
            buffersNum[i] = (int)config.skillsInfo[i].m_Num[numCount].m_Val;//更新当前buffer的个数
            buffsTimeLimit[i] = config.skillsInfo[i].m_Time[timeCount].m_Val;//获得当前buffer的时间
            GameContrl.Instance.UIIngame.SetBuffNum(i,buffersNum[i]);

            if(canUse){
                GameContrl.Instance.UIIngame.SetBuffLockStatu(i,true);
                bufferLockStatu[i] = true;
            }else{
                GameContrl.Instance.UIIngame.SetBuffLockStatu(i,false);
                bufferLockStatu[i] = false;
            }
        }
    }

    /// <summary>
    /// Checks the status.
    /// </summary>
    void CheckStatus(){
        // Only FIRE and INVISIBLE are handled here; ICE stays until SetStatu(NORMAL) or the shell
        // buff clears it.
        for(int i = 0;i<statuOn.Length;i++){
            if(i == (int)EPlatStatu.FIRE){//当前为灼烧
                //非主动状态情况
                if(!statuOn[i] && statuCurTime[i] > 0){
                    statuCurTime[i] -= Time.deltaTime;
                    if(statuCurTime[i] <= 0){//结束后的初始化
                        statuCurTime[i] = 0;
                        accumulateHurt = 0;
                        GameContrl.Instance.UIIngame.SetStatus(EPlatStatu.FIRE,false);
                    }
                }

                //非主动和主动状态情况都计算
                if(statuCurTime[i] > 0){//存在灼烧状态
                    // Damage accrues both while fire is active and during the lingering time.
                    accumulateHurt += Time.deltaTime*onFireHurtSpeed;

                    if(accumulateHurt >= 5){
                        Hurt(accumulateHurt);
                        accumulateHurt = 0;
                    }
                }
            }

            else if(i == (int)EPlatStatu.INVISIBLE){
                //非主动状态情况
                if(!statuOn[i] && statuCurTime[i] > 0){
                    statuCurTime[i] -= Time.deltaTime;
                    if(statuCurTime[i] <= 0){//结束后的初始化
                        statuCurTime[i] = 0;
                        // Invisibility ending removes the dirt overlay and the net's dirt flag.
                        SetDirt(false);
                        GameContrl.Instance.UIIngame.SetStatus(EPlatStatu.INVISIBLE,false);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Checks the buff.
    /// </summary>
    void CheckBuff(){

        for(int i = 0;i<buffsTime.Length;i++){
            if(buffsTime[i]>0){
                buffsTime[i] -= Time.deltaTime;
                if(buffsTime[i]<0){//结束
                    buffsTime[i] = 0;

                    if(i == (int)EActorBuffer.SHELL){
                        // The shell hid platform statuses, so the current platform's status is
                        // applied again.
                        BuffShellEnd();
                    }

                    if(i == (int)EActorBuffer.BUILD){//慢动作
                        // Eases time scale and field of view back to normal speed.
                        StartCoroutine(SetTimeScale(false));
                    }
                }

                else if(i == (int)EActorBuffer.RECOVER){
                    // Heals 3 points per second, capped at 100; a 5-second buff restores at most
                    // 15.
                    healthPoint += Time.deltaTime*buffRecoverSpeed;
                    healthPoint = Mathf.Min(healthPoint,100f);
                    GameContrl.Instance.UIIngame.SetHealth(healthPoint*0.01f);
                }
            }
        }
    }

    public float _Health {
        get{ return healthPoint;}
        set{ healthPoint = value;}
    }

    /// <summary>
    /// Hurt the specified hurtPoint.
    /// </summary>
    /// <param name="hurtPoint">Hurt point.</param>
    public void Hurt(float hurtPoint,bool ignoreShell=false){
        // The shell blocks all damage unless the caller forces it through.
        if(buffsTime[(int)EActorBuffer.SHELL]>0 && !ignoreShell)return;
        // The multiplier applies before the death and 5-point checks, so those use the scaled
        // damage.
        hurtPoint *= InGameData.hurtMultiply;
        healthPoint -= hurtPoint;

        if(healthPoint <= 0){//处理ui以及结束游戏
            healthPoint = 0;
            // Ends the game only once, from the BATTLE state; later hits just keep health at 0.
            if(InGameData.gameStau != GAMESTATU.BATTLE)return;
            InGameData.gameStau = GAMESTATU.LOSE;
            GameContrl.Instance.GameEnd(false);
        }

        // Only scaled hits of 5 or more shake and play the hurt sound; each fire tick of 5
        // qualifies.
        if(hurtPoint >= 5){    // 震动角色并弹出减血数字
            CameraShake(1);

            InGameData.uiSoundManager.PlayUISound(UISoundType.HURT);
        }

        GameContrl.Instance.UIIngame.SetHealth(healthPoint * 0.01f);
        GameContrl.Instance.UIIngame.SetHurtFrame(1);
    }

    /// <summary>
    /// Sets the statu.
    /// </summary>
    /// <param name="statu">Statu.</param>
    public void SetStatu(EPlatStatu statu){

        //护盾状态下平台不变颜色
        if(buffsTime[(int)EActorBuffer.SHELL]>0 && statu != EPlatStatu.NORMAL)return;

        int index = (int)statu;

        switch(statu){
            case EPlatStatu.FIRE:
                statuCurTime[index] = statuLastTime[index];
                statuOn[index] = true;

                InGameData.uiSoundManager.PlayUISound(UISoundType.ONFIRE);
                break;
            
            case EPlatStatu.ICE:
                statuCurTime[index] = statuLastTime[index];
                statuOn[index] = true;

                InGameData.uiSoundManager.PlayUISound(UISoundType.ONFREEZE);

                GameContrl.Instance.CurNet.IsPlayerFreeze = true;
                break;
            
            case EPlatStatu.INVISIBLE:
                statuCurTime[index] = statuLastTime[index];
                statuOn[index] = true;
                SetDirt(true);

                InGameData.uiSoundManager.PlayUISound(UISoundType.ONDIRT);
                break;
            
            case EPlatStatu.NORMAL:
                // Clears active flags but not timers, so fire and invisibility begin their
                // lingering countdown.
                for(int i =0;i<statuOn.Length;i++){
                    statuOn[i] = false;
                }

                GameContrl.Instance.CurNet.IsPlayerFreeze = false;
                GameContrl.Instance.CurNet.IsPlayerDirt = false;
                break;
        }
        // The UI gets a true flag for every status passed in, NORMAL included.
        GameContrl.Instance.UIIngame.SetStatus(statu, true);
    }

    /// <summary>
    /// Gets the buffer.
    /// </summary>
    /// <param name="bufferType">Buffer type.</param>
    public void GetBuffer(EActorBuffer bufferType){
        int index = (int)bufferType;

        // With no charges left, only a failure sound plays.
        if(buffersNum[index] == 0){
            InGameData.uiSoundManager.PlayUISound(UISoundType.SELFAIL);
            return;
        }

        buffersNum[index] -- ;
        GameContrl.Instance.UIIngame.SetBuffNum(index,buffersNum[index]);
        // Using a buff resets its timer to the full duration; it does not add to the remaining
        // time.
        buffsTime[index] = buffsTimeLimit[index];

        if(bufferType == EActorBuffer.BUILD){
            StartCoroutine(SetTimeScale(true));
        }

        if(bufferType == EActorBuffer.SHELL){//处理所有的平台颜色
            // The shell drops every platform status, timer and indicator at once, and the dirt.
            for(int i=0;i<statuOn.Length;i++){
                statuOn[i] = false;
                statuCurTime[i] = 0;
                GameContrl.Instance.UIIngame.SetStatus((EPlatStatu)i,false);

                GameContrl.Instance.CurNet.IsPlayerDirt = false;
                GameContrl.Instance.CurNet.IsPlayerFreeze = false;
            }
            SetDirt(false);
        }

        switch(bufferType){
            case EActorBuffer.RECOVER:
                InGameData.uiSoundManager.PlayUISound(UISoundType.BUFFHEALTH);
                break;
            case EActorBuffer.SHELL:
                InGameData.uiSoundManager.PlayUISound(UISoundType.BUFFSHELL);
                break;
        }

        // Turning the object off and on restarts its effect before StartBuffer sets its lifetime.
        bufferEffect[index].gameObject.SetActive(false);
        bufferEffect[index].gameObject.SetActive(true);
        bufferEffect[index].StartBuffer(buffsTimeLimit[index]);

        if(bufferType == EActorBuffer.BUILD){
            cristalLockEffect.gameObject.SetActive(false);
            cristalLockEffect.gameObject.SetActive(true);
            cristalLockEffect.StartBuffer(buffsTimeLimit[index]);
        }
    }

    /// <summary>
    /// Buffs the shell end.
    /// </summary>
    void BuffShellEnd(){
        // The shell ends by re-reading the status of the platform the player stands on.
        PlatForm curPlayerPlat = GameContrl.Instance.CurNet.GetPlayerPlatform(false);
        SetStatu(curPlayerPlat.CurStatu);
    }

    /// <summary>
    /// Switchs the charge buff.
    /// </summary>
    /// <param name="buffType">Buff type.</param>
    public void SwitchChargeBuff(EActorBuffer buffType){
        chargeBuff = buffType;
        SetUICollectValue((int)buffType);
    }

    public void CollectGem(EBLOCKTYPE type){//pc收集一个宝石

        // Each gem adds 5 energy, clamped to the limit: 98 + 5 gives 100.
        curJumpEnergy = Mathf.Min(curJumpEnergy + stepJumpEnergy,jumpEnergyLimit);
		GameContrl.Instance.SetUIJumpEngery(curJumpEnergy / jumpEnergyLimit);

        if(gemCollectType == type){
            int index = (int)chargeBuff;

            // A gem counts double unless BUILD is running. With 8 needed, that is 4 gems normally
            // and 8 during BUILD.
            if(buffsTime[(int)EActorBuffer.BUILD]<=0){
                curGemNum[index] += 2;
            }else{
                curGemNum[index]++;
            }
            
            // A full charge resets the counter to 0; any surplus is discarded.
            if(curGemNum[index] >= chargeBuffGemNum){//充能已经完成
                curGemNum[index] = 0;
                BuffChargeOK();
            }

            SetUICollectValue(index);
        }
    }

    /// <summary>
    /// 设置某个充能buff已经完成
    /// </summary>
    void BuffChargeOK(){
        buffersNum[(int)chargeBuff] ++ ;
        GameContrl.Instance.UIIngame.SetBuffNum((int)chargeBuff,buffersNum[(int)chargeBuff]);
        // The property setter keeps a running total of charges earned.
        CollectBuffNum++;
    }

    /// <summary>
    /// Sets the UIC ollect value.
    /// </summary>
    /// <param name="buffIndex">Buff index.</param>
    void SetUICollectValue(int buffIndex){
        // Shows charge progress, e.g. 6 / 8 = 0.75; the cast avoids integer division. The switch
        // sound plays on every call, gem pickups included.
        GameContrl.Instance.UIIngame.SetGemPercent((float)curGemNum[buffIndex]/chargeBuffGemNum);
        InGameData.uiSoundManager.PlayUISound(UISoundType.SIWTCHBUFF);
    }

    /// <summary>
    /// Jump this instance.
    /// </summary>
    public bool Jump(){
        // Fails without spending when energy is below the cost of one jump.
        if(curJumpEnergy < jumpEnergy)return false;

        curJumpEnergy -= jumpEnergy;
        GameContrl.Instance.SetUIJumpEngery(curJumpEnergy/jumpEnergyLimit);

        return true;
    }

    /// <summary>
    /// Sets the dirt.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    void SetDirt(bool isActive){
        GameContrl.Instance.UIIngame.SetDirt(isActive);
        GameContrl.Instance.CurNet.IsPlayerDirt = isActive;
    }

    /// <summary>
    /// Sets the time scale.
    /// </summary>
    /// <param name="isSlow">If set to <c>true</c> is slow.</param>
    IEnumerator SetTimeScale(bool isSlow){
        float transTime = 0;
        // The defaults restore normal play: speed goes from 0.2 to 1 and field of view from 80 to
        // 96; isSlow swaps both.
        float speedA = 0.2f,speedB = 1f;
        float perAngleA = 80f,perAngleB = 96f;

        if(isSlow){
            speedA = 1f;
            speedB = 0.2f;
            perAngleA = 96f;
            perAngleB = 80f;

            InGameData.uiSoundManager.PlayUISound(UISoundType.BUFFBUILD);
        }else{
            InGameData.uiSoundManager.PlayUISound(UISoundType.BUFFBUILD_END);
        }

        while(transTime < 1.0f){
            if(InGameData.gameStau != GAMESTATU.PAUSE){
                // Progress uses a fixed step per unpaused frame, not Time.deltaTime, so the blend
                // takes about 63 frames however the time scale changes. A paused game holds the
                // blend.
                transTime += 0.016f;//60fps的情况下一次是 0.016

                Time.timeScale = Mathf.Lerp(speedA,speedB,transTime);
                mainCam.fieldOfView = Mathf.Lerp(perAngleA,perAngleB,transTime);
            }
            yield return null;
        }

        // The loop can end just past 1, so the end values are set exactly.
        Time.timeScale = speedB;
        mainCam.fieldOfView = perAngleB;
    }

    public Camera mainCam;

    /// <summary>
    /// 震动
    /// </summary>
    /// <param name="index">Index.</param>
    public void CameraShake(int index=1){
        if(actorAnim){
            // Setting State to 0 and forcing an animator update first lets the same index start
            // the transition again.
            actorAnim.SetInteger("State", 0);
            actorAnim.Update(0.1f);
            actorAnim.SetInteger("State", index);
        }
    }
}
