/*
 * Runs a boss whose body is covered in gem slots, together with its attacks, flee points and the
 * arena platforms it targets. At start-up the slots are split by tag, random ones get paired
 * colours and materials, and per-section collider lists are built. MatchGems retires matched
 * pairs, updates health and may clear a section, which drops that section's bullet slots from the
 * normal skills. Attack methods mostly just set the Animator's "Skill" integer, while separate
 * spawn methods fire pooled bullets from the slots each skill lists. The platform lists feed
 * targeting, smashing, relocation and swinging, and a shared "current platform" links these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.BehaviourTrees;


public class Net : MonoBehaviour
{
    /// <summary>
    /// The one live instance, published through Instance. Awake destroys any earlier instance's
    /// GameObject before replacing it.
    /// </summary>
    static Net net;
    GemConfig gemcfg;

    /// <summary>
    /// Each slot's tag picks its role in InitBlocks. RANDOM slots get a random paired colour, STONE
    /// slots become inert stone, and any other tag must already be an EBLOCKTYPE name.
    /// </summary>
    public MeshFilter[] slotMeshes;
    public bool useSimpleMesh;

    public Transform[] sections;

    /// <summary>
    /// Both arrays are indexed by section number, the same index used for sections, when they are
    /// not empty.
    /// </summary>
    public SectionParts[] sectionParts;
    public BehaviourTreeOwner[] partsAi;

    /// <summary>
    /// These per-section lists hold the live slot colliders, the stone slot colliders and the
    /// matched slot colliders of each section. They stay null when sections is empty, so code that
    /// reads them checks sections.Length first.
    /// </summary>
    List<Collider>[] sectionSlots;
    List<Collider>[] sectionStoneSlots;
    List<Collider>[] deSectionSlots;

    /// <summary>
    /// Each skill pairs m_SectionIndex with m_SecSlots entry by entry: entry k says which section
    /// owns bullet slot k. SectionClear removes pairs as sections fall.
    /// </summary>
    public List<SkillBaseInfo> skills;
    public SkillSpecialInfo[] specialSkills;
    public SkillSpecialInfo[] atkPlatSkills;
    public skillroundinfo[] roundSkills;
    public SkillSpecialInfo[] boomSkills;


    List<MeshFilter> randomSlotMesh = new List<MeshFilter>();
    List<MeshFilter> stoneSlotMesh = new List<MeshFilter>();
    List<MeshFilter> preActiveSlotMesh = new List<MeshFilter>();
    /// <summary>
    /// realActiveSlotMesh, realRender and bColliders stay index-aligned, one slot per index, and so
    /// do deActiveSlotMesh, deActiveRender and deColliders. Every removal must hit the same index
    /// in all three lists of a group.
    /// </summary>
    List<MeshFilter> realActiveSlotMesh = new List<MeshFilter>();
    List<MeshFilter> deActiveSlotMesh = new List<MeshFilter>();
    List<MeshRenderer> stoneRender = new List<MeshRenderer>();
    List<MeshRenderer> realRender = new List<MeshRenderer>();
    List<MeshRenderer> deActiveRender = new List<MeshRenderer>();

    /// <summary>
    /// The fraction of active gem slots still unmatched: 1 at start and 0 at death.
    /// </summary>
    float healthRate = 1f;

    List<Collider> bColliders = new List<Collider>();
    List<Collider> deColliders = new List<Collider>();
    List<Collider> stoneColliders = new List<Collider>();

    /// <summary>
    /// Set when no normal skill has a section slot left; the random normal attack checks it before
    /// searching.
    /// </summary>
    bool hasNoNormalSkill;

    bool isAlive = true;

    Transform playerTrans;
    Transform actorTrans;
    /// <summary>
    /// The count of gem slots after InitBlocks, stone slots excluded; it is the denominator of
    /// healthRate.
    /// </summary>
    int totalActiveNum;

    public static Net Instance
    {
        get { return net; }
    }

     public GemConfig GemsCfg
    {
        get
        {
            // Loads the config lazily, so the property also works if read before Awake has run.
            if (gemcfg == null)
            {
                gemcfg = Resources.Load<GemConfig>("Config/GemConfig");
            }
            return gemcfg;
        }
    }



    #region 动画参数
    public bool _HasNoNormalSkill
    {
        get { return hasNoNormalSkill; }
        set { hasNoNormalSkill = value; }
    }


    public Transform _PlayerTrans
    {
        get
        {
            if (playerTrans == null)
            {
                // FindWithTag returns null when no object carries the Player tag, and reading
                // .transform then throws.
                playerTrans = GameObject.FindWithTag("Player").transform;
            }
            return playerTrans;
        }
        set { playerTrans = value; }
    }

    public Transform _ActorTrans
    {
        get
        {
            if (actorTrans == null)
            {
                // FindChild looks only at direct children. When it finds nothing the field stays
                // null and the next read searches again.
                actorTrans = transform.FindChild("Actor");
            }
            return actorTrans;
        }
        set { actorTrans = value; }
    }


    public float _HealthRate
    {
        get { return healthRate; }
        set { healthRate = value; }
    }

    public bool IsAlive
    {
        get { return isAlive; }
        set { isAlive = value; }
    }

    public Animator animCrl;
     #endregion

    /// <summary>
    /// 四方逃离点
    /// </summary>
    public Transform[] fleePoints;
    /// <summary>
    /// The flee point the actor moves to, set by CheckFleePoint, CheckNearPoint or GetOneFleePoint.
    /// </summary>
    Transform curFleePoint;
    /// <summary>
    /// Grows by 2 on every match in MatchGems; apart from that it changes only through its
    /// property.
    /// </summary>
    int judgeFleeNum;

     
    public Transform _CurFleePoint
    {
        get
        {
            if (curFleePoint == null)
            {
                // With no point chosen yet, the first flee point is used, so fleePoints must not
                // be empty.
                curFleePoint = fleePoints[0];
            }
            return curFleePoint;
        }
        set { curFleePoint = value; }
    }

    public int _JudgeFleeNum
    {
        get { return judgeFleeNum; }
        set { judgeFleeNum = value; }
    }

    public int _SkillNum
    {
        get { return skillNum; }
        set { skillNum = value; }
    }

    /// <summary>
    /// 偏离中心平台
    /// </summary>
    public Transform playerPoint;

    
    /// <summary>
    /// Starts at -1. The values set in this class are a skill's m_SkillNum, 100 on death, 101 after
    /// ten matched gems, 102 plus the section index on a cleared section, and index plus 500 for
    /// AnimSkillAttack.
    /// </summary>
    int skillNum = -1;
    /// <summary>
    /// Counts matched gems since the last reset; five matches bring it to 10.
    /// </summary>
    int hurtGemCount;


    #region 平台
    /// <summary>
    /// The platforms still standing. SmashPlat removes entries, and every nearest or facing lookup
    /// searches this list.
    /// </summary>
    public List<PlatForm> prePlatList = new List<PlatForm>();
    /// <summary>
    /// The holder objects that Awake wraps around each platform. TransPlat swaps anchors in and out
    /// of this list.
    /// </summary>
    List<Transform> platSlots = new List<Transform>();
    public List<Transform> emptyPlatSlots = new List<Transform>();
    /// <summary>
    /// A working subset of prePlatList. InitPlatform rebuilds it, the selection methods trim and
    /// reorder it, and boom targeting, relocation and swinging read it.
    /// </summary>
    List<PlatForm> platList = new List<PlatForm>();
    PlatForm curFacingPlat;
    Transform curPlatform;


    public Transform CurPlatform
    {
        get
        {
            if (curPlatform == null)
            {
                // Falls back to the first platform, so prePlatList must hold at least one entry.
                curPlatform = prePlatList[0].transform;
            }
            return curPlatform;
        }
        set { curPlatform = value; }
    }


    Transform curDesPos;

    public Transform CurDesPos
    {
        get
        {
            if (curDesPos == null)
            {
                // With no destination set, the boss's own transform is used.
                curDesPos = transform;
            }
            return curDesPos;
        }
        set { curDesPos = value; }
    }

    /// <summary>
    /// StartKeepAtkPlat draws from min up to max minus one, because the int Random.Range never
    /// returns its upper bound. The defaults 1 and 1 always give 1.
    /// </summary>
    public int atkPlatMaxNum = 1;
    public int atkPlatMinNum = 1;
    bool beKeepAtkPlat;
    public bool BeAtkPlat
    {
        get { return beKeepAtkPlat; }
        set { beKeepAtkPlat = value; }
    }

    int curAtkPlatIndex;
    public int CurAtkPlatIndex
    {
        get { return curAtkPlatIndex; }
        set { curAtkPlatIndex = value; }
    }

    EPlatStatu platBulletType;
    public EPlatStatu PlatBulletType
    {
        get { return platBulletType; }
        set { platBulletType = value; }
    }

    public Transform[] platEffects;
    #endregion



    public AudioSource[] mSound;


    public Effectlife[] decEffects;

    [Header("For some reason,this num need to set one more than actural num")]
    public int colorNumLimit = 5;

    float skillSpendTime;



    [Header("Disable sections by code or by animation")]
    public bool needSectionAnim = true;

    public GameObject[] skillHurtPoints;


    public Transform smashPlatEffect;

    bool isPlayerDirt;
    public bool IsPlayerDirt
    {
        get { return isPlayerDirt; }
        set { isPlayerDirt = value; }
    }

    bool isPlayerFreeze;
    public bool IsPlayerFreeze
    {
        get { return isPlayerFreeze; }
        set { isPlayerFreeze = value; }
    }


    /// <summary>
    /// Order matters here. The config must be loaded and colorNumLimit clamped before InitBlocks,
    /// which reads gemcfg directly rather than through GemsCfg.
    /// </summary>
    private void Awake()
    {
        if (net != null)
        {
            Object.DestroyImmediate(net.gameObject);
        } 
        net = this;

        // playerPoint must carry a PlatForm component, or this line throws.
        GameContrl.Instance.SetCollectGemType(playerPoint.GetComponent<PlatForm>().gemCollectType);

        actorTrans = transform.FindChild("Actor");

        gemcfg = Resources.Load<GemConfig>("Config/GemConfig");

        if (colorNumLimit > 9)
        {
            colorNumLimit = 9;
        }
        else if (colorNumLimit < 1)
        {
            colorNumLimit = 1;
        }

        InitBlocks();
        InitSections();
        InitPlatform();

        // Copies the inspector multipliers into the shared InGameData statics. A monster class
        // outside these three cases leaves hurtMultiply as it was.
        InGameData.bulletSpeedMult = bulletSpeedMult;
        switch (InGameData.curMonsterClass)
        {
            case MONSTERCLASS.EASY:
                InGameData.hurtMultiply = 1f;
                break;
            case MONSTERCLASS.NORMAL:
                InGameData.hurtMultiply = normalHurtAdd;
                break;
            case MONSTERCLASS.HARD:
                InGameData.hurtMultiply = hardHurtAdd;
                break;
        }

        // Wraps each platform in a new empty parent named platSlotN with the platform's pose. The
        // platform stays where it is in the world, and TransPlat can then move the wrapper between
        // anchors.
        for (int i = 0; i < prePlatList.Count; i++)
        {
            GameObject newSlot = new GameObject();
            newSlot.name = "platSlot"+i.ToString();
            newSlot.transform.position = prePlatList[i].transform.position;
            newSlot.transform.rotation = prePlatList[i].transform.rotation;  
            newSlot.transform.parent = prePlatList[i].transform.parent;
            prePlatList[i].transform.parent = newSlot.transform;
            platSlots.Add(newSlot.transform);
        }

        playerTrans = GameObject.FindWithTag("Player").transform;
        // Places the player on the player platform at start.
        playerTrans.position = playerPoint.position;
    }

    public float normalHurtAdd = 1.2f;
    public float hardHurtAdd = 1.6f;
    public float bulletSpeedMult = 1f;

    public void InitBlocks()
    {
        // Splits slots by tag. Any tag other than RANDOM or STONE is taken as a preset gem type
        // and kept as it is.
        for (int i = 0; i < slotMeshes.Length; i++)
        {
            if (slotMeshes[i].tag == "RANDOM")
            {
                randomSlotMesh.Add(slotMeshes[i]);
                continue;
            }
            if (slotMeshes[i].tag == "STONE")
            {
                stoneSlotMesh.Add(slotMeshes[i]);
                continue;
            }
            preActiveSlotMesh.Add(slotMeshes[i]);
        }

        List<MeshFilter> allMeshes = new List<MeshFilter>();
        // Draws without replacement, which shuffles the random slots into allMeshes.
        while (randomSlotMesh.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any remaining item can be
            // picked.
            int i = UnityEngine.Random.Range(0, randomSlotMesh.Count);
            allMeshes.Add(randomSlotMesh[i]);
            randomSlotMesh.RemoveAt(i);
        }
        randomSlotMesh = allMeshes;
        // Pairs neighbours in the shuffled order and gives each pair the same colour, so random
        // colours come in matching pairs. With 7 random slots the pairs are 0-1, 2-3 and 4-5, and
        // slot 6 keeps its tag.
        for (int i = 0; i + 1 < randomSlotMesh.Count; i += 2)
        {
            int j = UnityEngine.Random.Range(1, colorNumLimit);
            // The colour goes into the tag as the enum name, so the Enum.Parse below maps it back
            // to the same number.
            string name = ((EBLOCKTYPE)j).ToString();
            randomSlotMesh[i].tag = name;
            randomSlotMesh[i+1].tag = name;
        }

        // Random slots come first and preset slots after them; this order fixes the shared index
        // of the three aligned lists.
        foreach (MeshFilter mesh in randomSlotMesh)
        {
            realActiveSlotMesh.Add(mesh);
        }

        foreach (MeshFilter mesh in preActiveSlotMesh)
        {
            realActiveSlotMesh.Add(mesh);
        }

        for (int i = 0; i < stoneSlotMesh.Count; i++)
        {
            stoneSlotMesh[i].mesh = gemcfg.m_StoneMesh;
            MeshRenderer mr = stoneSlotMesh[i].gameObject.GetComponent<MeshRenderer>();
            // Stone slots always use the STONE material slot, 9, which is also the upper bound
            // that colorNumLimit is clamped to in Awake.
            mr.material = gemcfg.m_GemMats[(int)EBLOCKTYPE.STONE];
            stoneRender.Add(mr);
            Collider col = stoneSlotMesh[i].gameObject.GetComponent<Collider>();
            stoneColliders.Add(col);
        }

        for (int i = 0; i < realActiveSlotMesh.Count; i++)
        {
            // The tag, parsed to its enum number, picks the material index. Every active slot's
            // tag must therefore be an EBLOCKTYPE name.
            int num = (int)System.Enum.Parse(typeof(EBLOCKTYPE), realActiveSlotMesh[i].tag);
            MeshRenderer mr = realActiveSlotMesh[i].GetComponent<MeshRenderer>();
            mr.material = gemcfg.m_GemMats[num];
            realRender.Add(mr);
            if (useSimpleMesh)
            {
                realActiveSlotMesh[i].mesh = gemcfg.m_GemSimpleMesh;
            }
            else
            {
                realActiveSlotMesh[i].mesh = gemcfg.m_GemMesh;
            }
            Collider col = realActiveSlotMesh[i].GetComponent<Collider>();
            bColliders.Add(col);
        }

        // Fixes the health denominator; stone slots are not counted.
        totalActiveNum = realActiveSlotMesh.Count;
        healthRate = 1;
    }


    /// <summary>
    /// Retires two matched gems. Each is shown as an empty frame, moved from the active lists to
    /// the deactivated lists, and has its collider disabled. Returns the number of active gems
    /// left. Both colliders must still be in bColliders, or IndexOf gives -1 and indexing throws.
    /// </summary>
    public int MatchGems(Collider col1, Collider col2)
    {
        int index = bColliders.IndexOf(col1);
        realRender[index].material = gemcfg.m_FrameMat;
        realActiveSlotMesh[index].mesh = gemcfg.m_FrameMesh;
        deActiveSlotMesh.Add(realActiveSlotMesh[index]);
        realActiveSlotMesh.RemoveAt(index);
        realRender[index].material = gemcfg.m_FrameMat;
        deActiveRender.Add(realRender[index]);
        realRender.RemoveAt(index);
        bColliders[index].enabled = false;
        deColliders.Add(col1);
        bColliders.Remove(col1);

        // The index is looked up again because the removals above shifted every later entry down
        // by one.
        index = bColliders.IndexOf(col2);
        realRender[index].material = gemcfg.m_FrameMat;
        realActiveSlotMesh[index].mesh = gemcfg.m_FrameMesh;
        deActiveSlotMesh.Add(realActiveSlotMesh[index]);
        realActiveSlotMesh.RemoveAt(index);
        realRender[index].material = gemcfg.m_FrameMat;
        deActiveRender.Add(realRender[index]);
        realRender.RemoveAt(index);
        bColliders[index].enabled = false;
        deColliders.Add(col2);
        bColliders.Remove(col2);

        // Moves each collider to its section's matched list. When a section loses its last live
        // slot it is cleared, and that can happen twice in one call.
        if (sections.Length > 0)
        {
            for (int i = 0; i < sectionSlots.Length; i++)
            {
                if (sectionSlots[i].Count > 0)
                {
                    if (sectionSlots[i].Contains(col1))
                    {
                        sectionSlots[i].Remove(col1);
                        deSectionSlots[i].Add(col1);
                        if (sectionSlots[i].Count == 0)
                        {
                            SectionClear(i);
                        }
                    }

                    if (sectionSlots[i].Contains(col2))
                    {
                        sectionSlots[i].Remove(col2);
                        deSectionSlots[i].Add(col2);
                        if (sectionSlots[i].Count == 0)
                        {
                            SectionClear(i);
                        }
                    }
                }
            }
        }
        judgeFleeNum += 2;
        hurtGemCount += 2;

        // Every ten matched gems trigger the hurt state, 101, and restart the count.
        if (hurtGemCount >= 10)
        {
            skillNum = 101;
            animCrl.SetInteger("Skill", skillNum);
            hurtGemCount = 0;
        }
       
        // For example, 20 active gems with 6 matched gives 14/20 = 0.7. Reaching 0 calls Dead.
        healthRate = (float)realActiveSlotMesh.Count / totalActiveNum;
        if (healthRate <= 0)
        {
            Dead();
        }

        return realActiveSlotMesh.Count;
    }


    /// <summary>
    /// Handles a section losing its last gem. It stops the section's part AI, optionally hides the
    /// section, purges its slots from every tracking list, plays state 102 plus the index and
    /// strips its bullet slots from all normal skills.
    /// </summary>
    void SectionClear(int index)
    {
        if (partsAi.Length > 0)
        {
            // partsAi is indexed by section, so when it is not empty it must have an entry for
            // every section.
            partsAi[index].enabled = false;
        }
        if (!needSectionAnim)
        {
            DisableSection(index);
        }

        // Removes each of the section's slots from whichever aligned group still holds it. Using
        // one index across the three lists keeps them aligned.
        for (int i = 0; i < deSectionSlots[index].Count; i++)
        {
            if (bColliders.Contains(deSectionSlots[index][i]))
            {
                int slotIndex = bColliders.IndexOf(deSectionSlots[index][i]);
                bColliders.RemoveAt(slotIndex);
                realActiveSlotMesh.RemoveAt(slotIndex);
                realRender.RemoveAt(slotIndex);
            }

            if (deColliders.Contains(deSectionSlots[index][i]))
            {
                int slotIndex = deColliders.IndexOf(deSectionSlots[index][i]);
                deColliders.RemoveAt(slotIndex);
                deActiveSlotMesh.RemoveAt(slotIndex);
                deActiveRender.RemoveAt(slotIndex);
            }
        }
        hurtGemCount = 0;

        // Section 2, for example, plays state 104.
        skillNum = 102 + index;
        animCrl.SetInteger("Skill", skillNum);

        // Despawns whatever is attached to the removed bullet slot, then drops the
        // section-and-slot pair. Only the first pair that names this section is removed from each
        // skill.
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].m_SectionIndex.Contains(index))
            {
                int slotIndex = skills[i].m_SectionIndex.IndexOf(index);

                if (skills[i].m_SecSlots[slotIndex].childCount > 0)
                {
                    PoolBoss.Despawn(skills[i].m_SecSlots[slotIndex].GetChild(0));

                }
                skills[i].m_SectionIndex.RemoveAt(slotIndex);
                skills[i].m_SecSlots.RemoveAt(slotIndex);

            }
        }

        // When no normal skill has any section slot left, normal attacks are marked unavailable.
        // StartAttack's RANDOM NORMAL branch then fires nothing and returns false.
        hasNoNormalSkill = true;
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].m_SectionIndex.Count > 0)
            {
                hasNoNormalSkill = false;
                break;
            }
        }
    }

    void InitSections()
    {
        // Collects the colliders named "Slot" under each section into live or stone lists by tag.
        // The arrays stay null when there are no sections.
        if (sections.Length > 0)
        {
            sectionSlots = new List<Collider>[sections.Length];
            deSectionSlots = new List<Collider>[sections.Length];
            sectionStoneSlots = new List<Collider>[sections.Length];
            for (int i = 0; i < sections.Length; i++)
            {
                sectionSlots[i] = new List<Collider>();
                deSectionSlots[i] = new List<Collider>();
                sectionStoneSlots[i] = new List<Collider>();
                Collider[] allColliders = sections[i].GetComponentsInChildren<Collider>();
                if (allColliders.Length > 0)
                {
                    for (int j = 0; j < allColliders.Length; j++)
                    {
                        if (allColliders[j].name == "Slot")
                        {
                            if (allColliders[j].tag != "STONE")
                            {
                                sectionSlots[i].Add(allColliders[j]);
                            }
                            else
                            {
                                sectionStoneSlots[i].Add(allColliders[j]);
                            }
                        }
                    }
                }
            }
        }
    }

  
    /// <summary>
    /// Starts an attack and records its duration, readable through SkillSpendTime. FIXED uses the
    /// given index, while RANDOM ignores it and draws one. It returns false only when a normal
    /// attack is impossible, and then the duration is 0. ROUND and BOOM are handled only under
    /// FIXED; other pairs fall through and return true with a duration of 0.
    /// </summary>
    public bool StartAttack(ATTACKTYPE type, CHOOSEATTACK way, int index)
    {
        skillSpendTime = 0;
        bool startAttack = true;
        switch (way)
        {
            case CHOOSEATTACK.FIXED:
                  switch (type)
                {
                    case ATTACKTYPE.NORMAL:
                        if (skills.Count <= 0)
                        {
                            skillSpendTime = 0;
                            return false;
                        }
                        // A skill whose sections have all been cleared has no bullet slots left,
                        // so it cannot fire.
                        if (skills[index].m_SectionIndex.Count <= 0)
                        {
                            skillSpendTime = 0;
                            return false;
                        }
                        NormalAttack(index);
                        skillSpendTime = skills[index].lifeTime;
                        break;
                    case ATTACKTYPE.SPECIAL:
                        SpecialAttack(index);
                        skillSpendTime = specialSkills[index].lifeTime;
                        break;
                    case ATTACKTYPE.PLAT:
                        PlatAttack(atkPlatSkills[index].m_SkillNum);
                        skillSpendTime = atkPlatSkills[index].lifeTime;
                        break;
                    case ATTACKTYPE.ROUND:
                        // A round attack runs as a coroutine that changes the animator state again
                        // after animTime.
                        StartCoroutine(RoundAttack(index));
                        skillSpendTime = roundSkills[index].lifeTime;
                        break;
                    case ATTACKTYPE.BOOM:
                        BoomAttack(index);
                        skillSpendTime = boomSkills[index].lifeTime;
                        break;
                }

                break;
            case CHOOSEATTACK.RANDOM:
                switch (type)
                {
                    case ATTACKTYPE.NORMAL:
                        if (!hasNoNormalSkill)
                        {
                            if (skills.Count <= 0)
                            {
                                hasNoNormalSkill = true;
                                skillSpendTime = 0;
                                return false;
                            }
                            // Lists the skills that still have section slots and draws one at
                            // random. If skills 0 and 2 are eligible, tempSkills is [0,2] and a
                            // draw of 1 picks skill 2.
                            tempSkills.Clear();
                            for (int i = 0; i < skills.Count; i++)
                            {
                                if (skills[i].m_SectionIndex.Count > 0)
                                {
                                    tempSkills.Add(i);
                                }
                            }
                            if (tempSkills.Count <= 0)
                            {
                                hasNoNormalSkill = true;
                                startAttack = false;
                                return startAttack;
                            }
                            index = UnityEngine.Random.Range(0, tempSkills.Count);
                            index = tempSkills[index];
                            NormalAttack(index);
                            skillSpendTime = skills[index].lifeTime;
                        }
                        else
                        {
                            startAttack = false;
                        }
                        break;
                    case ATTACKTYPE.SPECIAL:
                        index = UnityEngine.Random.Range(0, specialSkills.Length);
                        SpecialAttack(index);
                        skillSpendTime = specialSkills[index].lifeTime;
                        break;
                    case ATTACKTYPE.PLAT:
                        // Draws only from the first three entries of atkPlatSkills.
                        index = UnityEngine.Random.Range(0, 3);
                        PlatAttack(atkPlatSkills[index].m_SkillNum);
                        skillSpendTime = atkPlatSkills[index].lifeTime;
                        break;
                }

                break;
        }
        return startAttack;
    }

    /// <summary>
    /// A reused buffer for the random normal attack, which avoids creating a new list on every
    /// call.
    /// </summary>
    List<int> tempSkills = new List<int>();


    public void NormalAttack(int index)
    {
        skillNum = skills[index].m_SkillNum;
        animCrl.SetInteger("Skill", skillNum);
    }

    public void SpawnNormalBullet(int index)
    {
        // Fires one bullet per remaining section slot, so each cleared section means fewer
        // bullets.
        int num = skills[index].m_SecSlots.Count;
        if (num > 0 && skills[index].m_Bullet != null)
        {
            Transform bullet;
            for (int i = 0; i < num; i++)
            {
                bullet = PoolBoss.SpawnOutsidePool(skills[index].m_Bullet, skills[index].m_SecSlots[i].position, skills[index].m_SecSlots[i].rotation);
                if (skills[index].slotParent == true)
                {
                    bullet.parent = skills[index].m_SecSlots[i];
                }
            }
        }
    }

    public void SpecialAttack(int index)
    {
        skillNum = specialSkills[index].m_SkillNum;
        animCrl.SetInteger("Skill", skillNum);
    }

    public void SpawSpecialBullet(int index)
    {
        int num = specialSkills[index].m_SkillSlots.Count;
        if (num > 0 && specialSkills[index].m_Bullet != null)
        {
            Transform bullet;
            for (int i = 0; i < num; i++)
            {
                bullet = PoolBoss.SpawnOutsidePool(specialSkills[index].m_Bullet, specialSkills[index].m_SkillSlots[i].position, specialSkills[index].m_SkillSlots[i].rotation);
                if (specialSkills[index].slotParent == true)
                {
                    bullet.parent = specialSkills[index].m_SkillSlots[i];
                    // Resets the scale under the new parent, because parenting keeps the world
                    // scale and would change the local one.
                    bullet.localScale = Vector3.one;
                }
            }
        }
    }

    public void BoomAttack(int index)
    {
        skillNum = boomSkills[index].m_SkillNum;
        animCrl.SetInteger("Skill", skillNum);
    }

    public void SpawBoomBullet(int index)
    {
        int num = boomSkills[index].m_SkillSlots.Count;
        // This fills platList with up to num target platforms, one for each bullet slot. Bullet i
        // is then aimed at platList[i]; slots past the platforms left fire nothing.
        SortRandomPlatform(num);
        if (num > 0 && boomSkills[index].m_Bullet != null)
        {
            Transform bullet;
            BulletDelayBoom delay;
            for (int i = 0; i < platList.Count; i++)
            {
                // Slot i fires at platList[i], so the spawned prefab must carry BulletDelayBoom.
                bullet = PoolBoss.SpawnOutsidePool(boomSkills[index].m_Bullet, boomSkills[index].m_SkillSlots[i].position, boomSkills[index].m_SkillSlots[i].rotation);
                if (boomSkills[index].slotParent == true)
                {
                    bullet.parent = boomSkills[index].m_SkillSlots[i];
                }
                delay = bullet.GetComponent<BulletDelayBoom>();
                delay.DesPos = platList[i].transform.position;
            }
        }
    }

    public IEnumerator RoundAttack(int index)
    {
        // Plays the round skill's state, waits animTime seconds, then switches to its end state.
        animCrl.SetInteger("Skill", roundSkills[index].m_Skillnum);
        yield return new WaitForSeconds(roundSkills[index].animTime);
        animCrl.SetInteger("Skill", roundSkills[index].endAnimState);
    }


    public void SpawRoundBullet(int multiIndex)
    {
        // The argument packs two indices: 23 means round skill 2, slot 3. The slot part is
        // therefore limited to 0-9.
        int index = multiIndex / 10;
        int miniIndex = multiIndex % 10;
        Transform bullet = PoolBoss.SpawnOutsidePool(roundSkills[index].m_Bullet, roundSkills[index].m_SkillSlots[miniIndex].position, roundSkills[index].m_SkillSlots[miniIndex].rotation);
        if (roundSkills[index].slotParent == true)
        {
            bullet.parent = roundSkills[index].m_SkillSlots[miniIndex];
        }
    }

    public void CheckFleePoint()
    {
        // Picks the flee point farthest from the player. Because the test is strict, ties keep the
        // earlier point. Resetting Skill to 0 leaves the current attack state.
        int farIndex = 0;
        float curDis = 0;
        for (int i = 0; i < fleePoints.Length; i++)
        {
            float dis = Vector3.Distance(playerTrans.position, fleePoints[i].position);
            if (dis > curDis)
            {
                farIndex = i;
                curDis = dis;
            }
        }
        curFleePoint = fleePoints[farIndex];
        animCrl.SetInteger("Skill", 0);
    }

    public void CheckNearPoint()
    {
        int nearIndex = 0;
        // Starts from 10000 rather than infinity, so if every point is farther than that, point 0
        // is used.
        float curDis = 10000;
        for (int i = 0; i < fleePoints.Length; i++)
        {
            float dis = Vector3.Distance(playerTrans.position, fleePoints[i].position);
            if (dis < curDis)
            {
                nearIndex = i;
                curDis = dis;
            }
        }

        curFleePoint = fleePoints[nearIndex];
        animCrl.SetInteger("Skill", 0);
    }

    public Transform GetOneFleePoint()
    {
        // The int Random.Range gives an index from 0 to Length minus 1.
        int index = Random.Range(0, fleePoints.Length);
        curFleePoint = fleePoints[index];
        return curFleePoint;
    }

    /// <summary>
    /// 没有动画状态机效果，通过Ai内节点调用
    /// </summary>
    /// <param name="index"></param>
    public void DisableSection(int index)
    {
        // sectionParts is indexed by section. This hides the section's parts, its matched slots
        // and its stone slots.
        if (sectionParts.Length > 0)
        {
            for (int i = 0; i < sectionParts[index].parts.Length; i++)
            {
                sectionParts[index].parts[i].gameObject.SetActive(false);
            }
        }
        if (deSectionSlots[index].Count > 0)
        {
            for (int i = 0; i < deSectionSlots[index].Count; i++)
            {
                deSectionSlots[index][i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < sectionStoneSlots[index].Count; i++)
        {
            sectionStoneSlots[index][i].gameObject.SetActive(false);
        }
    }

    private void InitPlatform()
    {
        // Clears whichever list platList currently points to, which may be the candidates list
        // SortRandomPlatform assigned, then refills it from prePlatList.
        platList.Clear();
        for (int i = 0; i < prePlatList.Count; i++)
        {
            platList.Add(prePlatList[i]);
        }
    }

    public void GetRandomPlats(int num)
    {
        InitPlatform();
        // Keeps num random platforms by removing the rest. With 5 platforms and num 2, three
        // random removals happen. When num is at least the count, every platform is kept.
        if (num < prePlatList.Count)
        {
            num = prePlatList.Count - num;
            int index;
            for (int i = 0; i < num; i++)
            {
                index = Random.Range(0, platList.Count);
                platList.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Fills platList with target platforms and sets CurPlatform to the first. The list keeps
    /// prePlatList order read circularly, starting from the platform nearest the player. num must
    /// be at least 1 and platforms must exist, since platList[0] is read at the end.
    /// </summary>
    public void SortRandomPlatform(int num)
    {
        InitPlatform();
        float curDis = Mathf.Infinity;
        int indexof = 0;
        List<PlatForm> candidates = new List<PlatForm>();
        // Asking for more platforms than exist uses all of them, rotated so the one nearest the
        // player comes first.
        if (num > platList.Count)
        {
            for (int i = 0; i < platList.Count; i++)
            {
                float dis = Vector3.Distance(playerTrans.position, platList[i].transform.position);
                if (dis < curDis)
                {
                    curDis = dis;
                    indexof = i;
                }
            }

            for (int i = indexof; i < platList.Count; i++)
            {
                candidates.Add(platList[i]);
            }
            for (int i = 0; i < indexof; i++)
            {
                candidates.Add(platList[i]);
            }
            platList.Clear();
            platList = candidates;
        }
        else
        {
            // Otherwise it draws num distinct platforms, then bubble-sorts them by their position
            // in prePlatList, swapping allIndex and candidates together.
            for (int i = 0; i < num; i++)
            {
                indexof = Random.Range(0, platList.Count);
                candidates.Add(platList[indexof]);
                platList.RemoveAt(indexof);
            }
            platList.Clear();
            List<int> allIndex = new List<int>();
            for (int i = 0; i < candidates.Count; i++)
            {
                allIndex.Add(prePlatList.IndexOf(candidates[i]));
            }

            PlatForm op;
            int t;
            for (int i = 0; i < candidates.Count - 1; i++)
            {
                for (int j = 0; j < candidates.Count - 1; j++)
                {
                    if (allIndex[j] > allIndex[j + 1])
                    {
                        t = allIndex[j];
                        allIndex[j] = allIndex[j + 1];
                        allIndex[j + 1] = t;
                        op = candidates[j];
                        candidates[j] = candidates[j + 1];
                        candidates[j + 1] = op;
                    }
                }
            }

            // curDis is still infinity here, so the first candidate always replaces the leftover
            // indexof. For example, picks {4,1,3} sort to [1,3,4], and if 3 is nearest the list
            // becomes [3,4,1].
            for (int i = 0; i < candidates.Count; i++)
            {
                float dis = Vector3.Distance(playerTrans.position, candidates[i].transform.position);
                if (dis < curDis)
                {
                    curDis = dis;
                    indexof = i;
                }
            }
            for (int i = indexof; i < candidates.Count; i++)
            {
                platList.Add(candidates[i]);
            }
            for (int i = 0; i < indexof; i++)
            {
                platList.Add(candidates[i]);
            }
        }

        curPlatform = platList[0].transform;
    }

    public void StartKeepAtkPlat()
    {
        // Picks how many platforms the sustained platform attack will cover.
        int num = Random.Range(atkPlatMinNum, atkPlatMaxNum);
        SortRandomPlatform(num);
        curAtkPlatIndex = 0;
        curPlatform = platList[0].transform;

        beKeepAtkPlat = true;
    }

    public void NextPlat()
    {
        curAtkPlatIndex++;
        if (curAtkPlatIndex > platList.Count)
        {
            beKeepAtkPlat = false;
            curAtkPlatIndex = 0;
        }
    }

    /// <summary>
    /// Returns the platform in prePlatList nearest the player, or null if none is left; in that
    /// case needChange throws. Passing false leaves CurPlatform as it is, which SmashPlat relies
    /// on.
    /// </summary>
    public PlatForm GetPlayerPlatform(bool needChange = true)
    {
        PlatForm obj = null;
        float dis = Mathf.Infinity;
        for (int i = 0; i < prePlatList.Count; i++)
        {
            float tempDis = Vector3.Distance(prePlatList[i].transform.position, playerTrans.position);
            if (tempDis < dis)
            {
                dis = tempDis;
                obj = prePlatList[i];
            }
        }
        if (needChange)
        {
            curPlatform = obj.transform;
        }
        return obj;
    }

    public PlatForm GetOnePlat()
    {
        int platIndex = Random.Range(0, prePlatList.Count);
        curDesPos = prePlatList[platIndex].transform;
        return prePlatList[platIndex];
    }

    public void GetFacingPlatform(Transform originalTrans)
    {
        PlatForm obj = null;
        float angle = Mathf.Infinity;
        for (int i = 0; i < prePlatList.Count; i++)
        {
            // Chooses the platform whose direction from originalTrans forms the smallest angle
            // with its forward axis. The same platform becomes both CurPlatform and the target of
            // SwingFacingPlat.
            float tempAngle = Vector3.Angle(prePlatList[i].transform.position - originalTrans.position, originalTrans.forward);
            if (tempAngle < angle)
            {
                angle = tempAngle;
                obj = prePlatList[i];
            }
        }
        curPlatform = obj.transform;
        curFacingPlat = obj;
    }

    /// <summary>
    /// Receives a skill number, not an index into atkPlatSkills; StartAttack passes m_SkillNum.
    /// </summary>
    public void PlatAttack(int index)
    {
        animCrl.SetInteger("Skill", index);
    }

    public void SpawPlatBullet(int index)
    {
        // Fires from the skill's first slot only. Subtracting the offset aims the bullet at a
        // point 1.5 units below the current platform's position.
        PoolBoss.SpawnOutsidePool(atkPlatSkills[index].m_Bullet, atkPlatSkills[index].m_SkillSlots[0].position, Quaternion.LookRotation(CurPlatform.position - atkPlatSkills[index].m_SkillSlots[0].position - new Vector3(0,1.5f, 0)));
    }

    public void AnimSkillAttack(int index)
    {
        // The offset of 500 keeps these states apart from the other Skill values.
        animCrl.SetInteger("Skill", index + 500);
    }

    public void AnimSkillAttackCheck(int index)
    {
        skillHurtPoints[index].SetActive(true);
    }

    public void PlayDecEffect(int multIndex)
    {
        Transform effect = PoolBoss.SpawnOutsidePool(decEffects[multIndex].thisObj, decEffects[multIndex].slot.position, decEffects[multIndex].slot.rotation);
        if (decEffects[multIndex].needParent == true)
        {
            effect.parent = decEffects[multIndex].slot;
        }
    }

    public void PlaySound(int soundIndex)
    {
        // Stopping first makes Play restart the clip from the beginning even if it is already
        // playing.
        mSound[soundIndex].Stop();
        mSound[soundIndex].Play();
    }

    /// <summary>
    /// Fades the source at one volume unit per second, so 0.5 fades in about half a second. It then
    /// stops the source and restores the starting volume for the next PlaySound.
    /// </summary>
    public IEnumerator DimSound(int soundIndex)
    {
        float curSoundVol = mSound[soundIndex].volume;
        float tempVol = curSoundVol;
        while (tempVol > 0)
        {
            tempVol -= Time.deltaTime;
            mSound[soundIndex].volume = tempVol;
            yield return null;
        }
        mSound[soundIndex].Stop();
        mSound[soundIndex].volume = curSoundVol;
    }

    public void StartBattle()
    {
        // Dead only runs the win sequence while the state set here is BATTLE.
        InGameData.gameStau = GAMESTATU.BATTLE;
        GameContrl.Instance.StartButtle();
    }

    public float SkillSpendTime
    {
        get { return skillSpendTime; }
    }

    public void Dead()
    {
        // isAlive is cleared before the state check. The win sequence then runs once, because it
        // moves the state to WIN and later calls return early.
        isAlive = false;
        if (InGameData.gameStau != GAMESTATU.BATTLE)
        {
            return;
        }
        InGameData.gameStau = GAMESTATU.WIN;
        animCrl.SetInteger("Skill", 100);
        animCrl.SetBool("BeDead", true);
        GameContrl.Instance.GameEnd(true);
    }

    public bool needTransPlat;
    public void SmashPlat(PlatForm plat)
    {
        // Spawns the smash effect if one is assigned. A player standing on the smashed platform,
        // nearest platform less than 1 unit away, takes 1000 damage.
        if (smashPlatEffect)
        PoolBoss.SpawnOutsidePool(smashPlatEffect, plat.transform.position, Quaternion.identity);
        PlatForm player = GetPlayerPlatform(false);
        if (Vector3.Distance(player.transform.position, plat.transform.position) < 1)
        {
            GameContrl.Instance.playerActor.Hurt(1000,true);
        }
        if (needTransPlat)
        {
            // With needTransPlat, the platSlot wrapper made in Awake is hidden instead of the
            // platform alone.
            plat.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            plat.gameObject.SetActive(false);
        }
        // Removing the platform from prePlatList takes it out of later nearest and facing lookups.
        // platList keeps it until InitPlatform runs again.
        prePlatList.Remove(plat);   
    }

    public void TransPlat(Transform platTrans)
    {
        // Treats the wrapper's parent as an anchor. The vacated anchor joins the end of the free
        // queue, and the wrapper snaps to the head of the queue with a zero local pose. With free
        // [A] and the wrapper under B, the queue becomes [A,B], the wrapper moves to A and the
        // queue becomes [B].
        Transform pos = platTrans.parent;
        emptyPlatSlots.Add(pos.parent);
        platSlots.Remove(pos.parent);
        pos.parent = emptyPlatSlots[0];
        pos.localPosition = Vector3.zero;
        pos.localEulerAngles = Vector3.zero;
        platSlots.Add(emptyPlatSlots[0]);
        emptyPlatSlots.RemoveAt(0);
    }

    public void TransAllPlat()
    {
        for (int i = 0; i < platList.Count; i++)
        {
            TransPlat(platList[i].transform);
        }
    }

    public void SwingFacingPlat(Vector2 forceFactor, float transTime = 0)
    {
        // curFacingPlat is set only by GetFacingPlatform, which must run first.
        StartCoroutine(curFacingPlat.SwingPlat(forceFactor, transTime));
    }

    public void SwingAllPlat(Vector2 forceFactor, float transTime = 0)
    {
        for (int i = 0; i < platList.Count; i++)
        {
            StartCoroutine(platList[i].SwingPlat(forceFactor, transTime));
        }
    }

    public Vector3 GotoPointOnSphere(Transform desTrans, Vector2 distanceRange, Transform obj)
    {
        // Builds a random offset with a side component of at least 0.2 in size, a non-negative
        // height and any depth, then normalises it. A draw of (0.5,0,0) becomes (1,0,0), and a
        // distance of 4 places the point 4 units to the target's side.
        float x = Random.Range(0.2f, 1);
        if (Random.Range(-1f, 1f) < 0)
        {
            x *= -1;
        }
        Vector3 res = new Vector3(x, Random.Range(0f, 1f), Random.Range(-1f, 1f));
        res = Vector3.Normalize(res);
        float dis = Random.Range(distanceRange.x, distanceRange.y);
        res = res * dis + desTrans.position;
        if (obj)
        {
            obj.position = res;
            obj.LookAt(desTrans);
        }
        return res;
    }

    public void AnimGotoPointOnSphere(int disRange)
    {
        // The int packs a distance range as hundreds and remainder: 510 gives the range 5 to 10.
        Vector2 tempV = new Vector2(disRange / 100, disRange % 100);
        GotoPointOnSphere(CurPlatform, tempV, actorTrans);
    }

    public float GetRandomValue(float lowLimit, float upLimit)
    {
        // The float Random.Range includes both limits.
        return Random.Range(lowLimit, upLimit);
    }

    public void EnablePartsAi(int statu, int index = 0)
    {
        if (partsAi.Length > 0)
        {
            // A statu of 0 enables every part AI, a positive value enables the one at index and a
            // negative value disables it.
            if (statu == 0)
            {
                for (int i = 0; i < partsAi.Length; i++)
                {
                    partsAi[i].enabled = true;
                }
            }
            else
            {
                partsAi[index].enabled = statu > 0;
            }
        }
    }
}
