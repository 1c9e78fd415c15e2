using UnityEngine;
using NodeCanvas.BehaviourTrees;

/// <summary>
/// Its public methods are targets for animation events, and most forward to Net.
/// </summary>
public class EnableAi : MonoBehaviour {
    /// <summary>
    /// The bt tree.
    /// </summary>
    public BehaviourTreeOwner btTree;

    /// <summary>
    /// The actor net.
    /// </summary>
    public Net actorNet;

    public SubFactory subFactory;

    private Animator thisAnim;

    public Animator extraAnim;

    public NetPartsAction partsAction;

	// Use this for initialization
	void Start () {
        thisAnim = this.gameObject.GetComponent<Animator>();
	}

    /// <summary>
    /// Starts the ai.
    /// </summary>
    /// <param name="isActive">Is active.</param>
    public void StartAi(int isActive){
        if(btTree){
            // A positive value enables the tree. Zero or below disables it without resetting the
            // skill state.
            btTree.enabled = isActive>0 ;
        }
        if(isActive>0){
            SetDefalutState();
        }
    }
    public void StartPartsAi(){
        actorNet.EnablePartsAi(0,0);
    }
    /// <summary>
    /// Sets the defalut state.
    /// </summary>
    public void SetDefalutState(){
        thisAnim.SetInteger("Skill",0);
        actorNet._SkillNum = 0;
    }

    /// <summary>
    /// Clears the section.
    /// </summary>
    /// <param name="index">Index.</param>
    public void ClearSection(int index){
        actorNet.DisableSection(index);
    }

    /// <summary>
    /// Spawns the normal bullet.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SpawnNormalBullet(int index){
        actorNet.SpawnNormalBullet(index);
    }

    /// <summary>
    /// Spawns the special bullet.
    /// 生成指定按钮子弹查看Patron中定义
    /// </summary>
    /// <param name="index">Index.</param>
    public void SpawnSpecialBullet(int index){
        actorNet.SpawSpecialBullet(index);
    }

    /// <summary>
    /// Spawns the platl bullet.
    /// 第一各技能是游戏开始的一个特殊技能
    /// </summary>
    /// <param name="index">Index.</param>
    public void SpawnPlatlBullet(int index){
        actorNet.SpawPlatBullet(index);
    }

    /// <summary>
    /// Spawns the boomBullet.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SpawnBoomlBullet(int index){
        actorNet.SpawBoomBullet(index);
    }

    /// <summary>
    /// Plaies the dec effect.
    /// </summary>
    /// <param name="multiIndex">Multi index.</param>
    public void PlayDecEffect(int multiIndex){
        actorNet.PlayDecEffect(multiIndex);
    }

    /// <summary>
    /// Plaies the sound.
    /// 播放声音
    /// </summary>
    /// <param name="soundIndex">Sound index.</param>
    public void PlaySound(int soundIndex){
        actorNet.PlaySound(soundIndex);
    }

    public void DimSound(int soundIndex){
        // Net.DimSound returns a coroutine, which runs on this component.
        StartCoroutine(actorNet.DimSound(soundIndex));
    }

    /// <summary>
    /// Starts the battle.
    /// </summary>
    public void StartBattle(){
        actorNet.StartBattle();
    }

    /// <summary>
    /// Anims the skill attack.
    /// </summary>
    /// <param name="index">Index.</param>
    public void AnimSkillAttack(int index){
        actorNet.AnimSkillAttackCheck(index);
    }

    /// <summary>
    /// Sets the state of the anim skill.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetAnimSkillPara(int index){
        thisAnim.SetInteger("Skill",index);
    }

    /// <summary>
    /// 所有标记的震动都是调用相机震动
    /// Hurts the actor.
    /// </summary>
    /// <param name="index">Index.</param>
    public void CameraShake(int index=1){
        // The tens digit picks the flag and the ones digit the strength: 13 gives (false, 3) and 3
        // gives (true, 3). 10 gives (true, 0) and 20 gives (false, 0).
        if(index>10){
            GameContrl.Instance.CameraShake(false,index%10);
        }else{
            GameContrl.Instance.CameraShake(true,index%10);
        }
    }

    /// <summary>
    /// Spaws the monster.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SpawMonster(int index){
        if(subFactory){
            subFactory.CreateMonster(index);
        }
    }

    /// <summary>
    /// Changes the state of the ex animator.
    /// </summary>
    /// <param name="index">Index.</param>
    public void ChangeExAnimState(int index){
        if(extraAnim){
            extraAnim.SetInteger("Skill",index);
        }
    }

    /// <summary>
    /// Sets the parts rot para.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetPartsRotPara(int index){
        if(partsAction){
            // The event value packs part*1000 + direction*100 + delay in tenths. For example, 2135
            // gives part 2, a positive direction and a delay of 3.5. Any direction digit from 1 to
            // 9 counts as positive.
            int indexPart = index/1000;
            int indexDir = (index-indexPart*1000)/100;
            float delayTime = (index-indexPart*1000-indexDir*100)/10f;

            bool isPos = indexDir>0;
            StartCoroutine(partsAction.SetRotateSpeed(indexPart,delayTime,isPos));
        }
    }

    /// <summary>
    /// Sets the parts rot speed.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetPartsRotSpeed(int index){
        if(partsAction){
            int indexPart = index/1000;
            // The value packs part*1000 + speed, so 3045 gives part 3 and speed 45.
            float speed = index-indexPart*1000;
            partsAction.SetPartsSpeed(indexPart,speed);
        }
    }

    public void AnimGotoPointOnSphere(int index){
        actorNet.AnimGotoPointOnSphere(index);
    }
}
