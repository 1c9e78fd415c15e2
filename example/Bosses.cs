// The bosses LevelInfo names: Net prefabs made by Boss() from a gem layout, with every field Net
// reads. The boss stands at the origin (GameContrl instantiates it there); the player point and the
// platforms lie on an arc in front of it (at -z), facing it; its "Actor" is turned to face them
// (its forward, +z local, is the boss's facing), and the gems hang on a 6-wide grid on its body.
// Boss04 (level index 3) adds the moving parts, their behaviour trees and the minions.
using System.Collections.Generic;
using NodeCanvas.BehaviourTrees;
using UnityEngine;

public static class Bosses
{
    public static void Register()
    {
        // Level index 0: two sections, two stones, fixed YELLOW gems, the rest coloured at random.
        Engine.RegisterPrefab("Monsters/Boss01", () => Boss("Boss01", new[]
        {
            new[] { "RANDOM", "RANDOM", "RANDOM", "RANDOM", "STONE" },
            new[] { "RANDOM", "RANDOM", "YELLOW", "YELLOW", "STONE" },
        }, Tags(12, "YELLOW", "YELLOW"), EBLOCKTYPE.YELLOW,
            new[] { EBLOCKTYPE.RED, EBLOCKTYPE.GREEN, EBLOCKTYPE.BLUE, EBLOCKTYPE.BLACK }).gameObject);
        Engine.RegisterPrefab("Monsters/Boss04", () => Boss04().gameObject);
    }

    static string[] Tags(int random, params string[] more)
    {
        var list = new List<string>();
        for (int i = 0; i < random; i++) list.Add("RANDOM");
        list.AddRange(more);
        return list.ToArray();
    }

    /// <summary>The pooled effect every bullet leaves when recycled (set while a boss is built).</summary>
    static Transform blast;

    /// <summary>
    /// A boss: the child "Actor" (Animator, EnableAi, behaviour tree) holds one object per section
    /// and a "Body", each with its gem slots (named "Slot", tagged as given) in that order; the player
    /// point collects <paramref name="collect"/>, one platform per entry of <paramref name="platforms"/>
    /// collects that colour, each on a stand, with two empty stands for TransPlat. Skills of every
    /// kind, their pooled bullets, effects and sounds come with it.
    /// </summary>
    public static Net Boss(string name, string[][] sections, string[] body, EBLOCKTYPE collect, EBLOCKTYPE[] platforms)
    {
        GameObject root = new GameObject(name);
        Net net = root.AddComponent<Net>();
        GameObject actor = Build.Obj("Actor", root.transform);
        actor.transform.localRotation = Quaternion.Euler(0, 180, 0);
        net.animCrl = actor.AddComponent<Animator>();
        EnableAi ai = actor.AddComponent<EnableAi>();
        ai.actorNet = net;
        ai.btTree = actor.AddComponent<BehaviourTreeOwner>();
        ai.btTree.enabled = false;

        // Gems, sections and their parts.
        var slots = new List<MeshFilter>();
        void Gems(Transform parent, string[] tags)
        {
            foreach (string tag in tags)
            {
                int i = slots.Count;
                slots.Add(Gem("Slot", parent, new Vector3((i % 6 - 2.5f) * 1.2f, 1 + i / 6 * 1.2f, 0), tag));
            }
        }
        net.sections = new Transform[sections.Length];
        net.sectionParts = new SectionParts[sections.Length];
        var secGuns = new Transform[sections.Length];
        for (int s = 0; s < sections.Length; s++)
        {
            net.sections[s] = Build.Obj("Section" + s, actor.transform).transform;
            Gems(net.sections[s], sections[s]);
            net.sectionParts[s] = new SectionParts { parts = new[] { Build.Obj("Part" + s, net.sections[s]).transform } };
            secGuns[s] = Build.Obj("Gun" + s, net.sections[s], (s - 0.5f) * 4, 5, 0.5f).transform;
        }
        Gems(Build.Obj("Body", actor.transform).transform, body);
        net.slotMeshes = slots.ToArray();
        net.partsAi = new BehaviourTreeOwner[0];

        // The player point first, then the platforms, on an arc 8 units out; empty stands at the ends.
        net.playerPoint = Platform("PlayerPoint", root.transform, 0, collect);
        net.prePlatList.Add(net.playerPoint.GetComponent<PlatForm>());
        for (int i = 0; i < platforms.Length; i++)
            net.prePlatList.Add(Platform("Platform", root.transform, (i < platforms.Length / 2 ? -25 : 25) * (1 + i % 2), platforms[i]).GetComponent<PlatForm>());
        foreach (float angle in new[] { -75f, 75f }) net.emptyPlatSlots.Add(Stand(root.transform, angle));
        net.fleePoints = new Transform[4];
        for (int i = 0; i < 4; i++) net.fleePoints[i] = Build.Obj("Flee" + i, root.transform, i % 2 == 0 ? 6 : -6, 0, i < 2 ? 6 : -2).transform;
        net.platEffects = new[] { Sheet("FireEffect"), Sheet("IceEffect"), Sheet("DirtEffect") };
        net.smashPlatEffect = Sheet("SmashEffect");
        Pooled(net.smashPlatEffect.gameObject, 1);
        Build.Obj("Flash", net.smashPlatEffect).AddComponent<BillBoard>();

        // The recycle effect: a pooled sound that stops itself, with a glow facing the camera.
        GameObject fx = new GameObject("Blast");
        AudioSource boom = fx.AddComponent<AudioSource>();
        boom.clip = new AudioClip { name = "Blast" };
        SoundControl sound = fx.AddComponent<SoundControl>();
        sound.thisAudio = boom;
        sound.lifeTime = 0.5f;
        Pooled(fx, 1);
        Build.Obj("Glow", fx.transform).AddComponent<LookatCam>();
        blast = fx.transform;

        // Skills of each kind: their bullets come from the pool at their slots.
        Transform bullet = Bullet<BulletBase>("Bullet").transform;
        BulletMissile homing = Bullet<BulletMissile>("Missile");
        homing.speed = 6;
        homing.GetComponent<PoolControl>().liveDuration = 4;
        Transform missile = homing.transform;
        Transform gun = Build.Obj("Guns", actor.transform, 0, 6, 0.5f).transform;
        List<Transform> Guns(int n)
        {
            var list = new List<Transform>();
            for (int i = 0; i < n; i++) list.Add(Build.Obj("Gun", gun, i - (n - 1) / 2f, 0, 0).transform);
            return list;
        }
        net.skills = new List<SkillBaseInfo>
        {
            new SkillBaseInfo { m_SkillNum = 1, m_SectionIndex = new List<int> { 0, 1 }, m_SecSlots = new List<Transform>(secGuns), m_Bullet = bullet },
            new SkillBaseInfo { m_SkillNum = 2, m_SectionIndex = new List<int> { 0 }, m_SecSlots = new List<Transform> { secGuns[0] }, m_Bullet = missile, lifeTime = 4 },
        };

        // A laser at the current platform, a cone sweep just before the player point, and a dart that
        // flies straight along the boss's facing to the temp position (the boss turns to it first).
        BulletPlatRay laser = Bullet<BulletPlatRay>("Laser", false);
        laser.targetType = BulletBase.ETargetType.CURPLAT;
        laser.hitDistance = 12;
        laser.GetComponent<PoolControl>().liveDuration = 5;
        laser.desPosEffect = net.smashPlatEffect;
        laser.lineEffect = Build.Obj("Line", laser.transform).transform;
        laser.lineEffect.gameObject.AddComponent<SetLineRenderStartPos>();
        for (int i = 0; i < 2; i++)
        {
            LineRenderer line = Build.Obj("Beam", laser.lineEffect).AddComponent<LineRenderer>();
            line.material = Build.Mat("Beam");
            MatUVMove uv = line.gameObject.AddComponent<MatUVMove>();
            uv.paraName = "_MainTex";
            uv.colorName = "_TintColor";
            uv.offsetSpeed = new Vector2(0, -2);
        }
        Transform sweep = Bullet<BulletAngleCheck>("Sweep", false).transform;
        BulletTempPos dart = Bullet<BulletTempPos>("Dart");
        dart.speed = 6;
        net.specialSkills = new[]
        {
            new SkillSpecialInfo { m_SkillNum = 11, m_SkillSlots = Guns(3), m_Bullet = missile },
            new SkillSpecialInfo { m_SkillNum = 12, m_SkillSlots = Guns(1), m_Bullet = laser.transform, lifeTime = 4 },
            new SkillSpecialInfo { m_SkillNum = 13, m_SkillSlots = new List<Transform> { Slot("SweepSlot", actor.transform, 0, 1, 6) }, m_Bullet = sweep },
            new SkillSpecialInfo { m_SkillNum = 14, m_SkillSlots = new List<Transform> { Slot("DartSlot", actor.transform, 0, 1, 4) }, m_Bullet = dart.transform },
        };

        // The platform attacks throw a status: fire, ice, mud.
        net.atkPlatSkills = new SkillSpecialInfo[3];
        for (int i = 0; i < 3; i++)
        {
            BulletStatu ball = Bullet<BulletStatu>(new[] { "FireBall", "IceBall", "MudBall" }[i]);
            ball.statuType = (EPlatStatu)i;
            ball.speed = 8;
            net.atkPlatSkills[i] = new SkillSpecialInfo { m_SkillNum = 21 + i, m_SkillSlots = Guns(1), m_Bullet = ball.transform, lifeTime = 2 + i };
        }

        // The round attack: rays out of the ring towards each platform (slot k faces prePlatList[k]), then shots.
        BulletDelayRay ray = Bullet<BulletDelayRay>("Ray", false);
        ray.hitDistance = 9;
        var ring = new List<Transform>();
        foreach (float angle in new[] { 0f, -25, -50, 25, 50 }) ring.Add(Slot("RoundSlot", actor.transform, angle, 0, 6));
        net.roundSkills = new[]
        {
            new skillroundinfo { m_Skillnum = 31, m_SkillSlots = ring, m_Bullet = ray.transform, endAnimState = 30, lifeTime = 5 },
            new skillroundinfo { m_Skillnum = 32, m_SkillSlots = Guns(2), m_Bullet = bullet, slotParent = true },
        };

        // Bombs onto some of the platforms, one per slot (fewer slots than platforms, so some may be
        // smashed), landing on the arc in its order from the player's.
        BulletDelayBoom bomb = Bullet<BulletDelayBoom>("Boom");
        bomb.yOffsetValue = new AnimationCurve();
        bomb.anim = bomb.gameObject.AddComponent<Animator>();
        bomb.hitDistance = 2;
        bomb.waitTime = 1;
        bomb.GetComponent<PoolControl>().liveDuration = 5;
        net.boomSkills = new[] { new SkillSpecialInfo { m_SkillNum = 41, m_SkillSlots = Guns(3), m_Bullet = bomb.transform, lifeTime = 6 } };

        net.decEffects = new[] { new Effectlife { thisObj = Pooled(new GameObject("DecEffect"), 1).transform, slot = gun } };
        GameObject hurt = Build.Obj("HurtPoint", root.transform, 0, 0, -8);
        hurt.AddComponent<SkillAttack>();
        hurt.SetActive(false);
        net.skillHurtPoints = new[] { hurt };
        net.mSound = new[] { Build.Sound("Roar", root.transform), Build.Sound("Smash", root.transform) };
        return net;
    }

    /// <summary>
    /// Level index 3: the parts boss. Spinning rings, an arm that reaches by distance, eyes that
    /// follow, a part AI (PartsNet) per section, paired and array attacks, moves, and the hive that
    /// sends minions: gem carriers that throw bombs and bombers that chase the player.
    /// </summary>
    static Net Boss04()
    {
        Net net = Boss("Boss04", new[]
        {
            new[] { "RANDOM", "RANDOM", "RANDOM", "RANDOM" },
            new[] { "RANDOM", "RANDOM", "RANDOM", "RANDOM", "STONE" },
        }, Tags(8, "BLUE", "BLUE"), EBLOCKTYPE.BLUE, new[] { EBLOCKTYPE.RED, EBLOCKTYPE.GREEN, EBLOCKTYPE.BLUE, EBLOCKTYPE.BLACK });
        net.needTransPlat = true;
        net.needSectionAnim = false;
        net.bulletSpeedMult = 1.5f;
        Transform actor = net.transform.FindChild("Actor");
        EnableAi ai = actor.GetComponent<EnableAi>();
        ai.extraAnim = Build.Obj("Tail", actor).AddComponent<Animator>();
        actor.gameObject.AddComponent<NomalTransAction>().desOffset = new Vector3(0, 2, 0);

        // A behaviour tree per section (off until StartPartsAi), each with its PartsNet.
        net.partsAi = new BehaviourTreeOwner[net.sections.Length];
        for (int s = 0; s < net.sections.Length; s++)
        {
            GameObject part = net.sectionParts[s].parts[0].gameObject;
            net.partsAi[s] = part.AddComponent<BehaviourTreeOwner>();
            net.partsAi[s].enabled = false;
            part.AddComponent<PartsNet>().net = net;
        }
        AttackPairs pairs = net.sectionParts[1].parts[0].gameObject.AddComponent<AttackPairs>();
        pairs.pairInfo = new[]
        {
            new PairAttackInfo { atTrans = Build.Obj("PairLaser", actor, -3, 2, 1).transform, attackIndex = 1 },
            new PairAttackInfo { atTrans = Build.Obj("PairDart", actor, 3, 2, 1).transform, attackIndex = 3 },
        };

        // Rings spinning about Y, Z and X; the first is still until the AI sets it going.
        NetPartsAction spin = Build.Obj("Rings", actor, 0, 4, 0).AddComponent<NetPartsAction>();
        spin.partTrans = new Transform[3];
        for (int i = 0; i < 3; i++) spin.partTrans[i] = Build.Obj("Ring" + i, spin.transform).transform;
        spin.rotateSpeed = new[] { 0f, 60, -30 };
        spin.axisIndex = new[] { 0, 1, 2 };
        ai.partsAction = spin;
        NetPartsRotateTo arm = Build.Obj("Arm", actor, 4, 3, 0).AddComponent<NetPartsRotateTo>();
        arm.range = new Vector2(4, 12);
        arm.anim = arm.gameObject.AddComponent<Animator>();
        NetPartsLookAt eyes = Build.Obj("Eyes", actor, 0, 8, 0).AddComponent<NetPartsLookAt>();
        eyes.parts = new[] { Build.Obj("Eye", eyes.transform, -1, 0, 0).transform, Build.Obj("Eye", eyes.transform, 1, 0, 0).transform };

        // Three claws; the array attack picks some, and any claw's event fires their special skills.
        RadAnimArrayAtk claws = Build.Obj("Claws", actor, 0, 2, 1).AddComponent<RadAnimArrayAtk>();
        claws.net = net;
        claws.animArry = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject claw = Build.Obj("Claw" + i, claws.transform, i - 1, 0, 0);
            claws.animArry[i] = claw.AddComponent<Animator>();
            claw.AddComponent<RadAnimEvent>().arrayAttack = claws;
        }

        // The hive: two carriers (type 0) or one bomber (type 1, an odd three gems) at its slots, tagged with the type.
        SubFactory hive = Build.Obj("Hive", actor, 0, 2, 2).AddComponent<SubFactory>();
        hive.anim = net.animCrl;
        hive.subMonsterType = new[]
        {
            new SubMonsterInfo { monsterType = Minion("Carrier", 4), monster_Slots = new[] { Slot("HiveSlot", hive.transform, 0, 0, 0, -3), Slot("HiveSlot", hive.transform, 0, 0, 0, 3) }, m_SkillNum = 51 },
            new SubMonsterInfo { monsterType = Minion("Bomber", 3), monster_Slots = new[] { Slot("HiveSlot", hive.transform, 0, 0, 0) }, m_SkillNum = 52, typeIndex = 1 },
        };
        hive.curSubMonsterNums = new int[2];
        hive.subMonsterLimit = new[] { 2, 1 };
        ai.subFactory = hive;
        return net;
    }

    /// <summary>
    /// A minion: SubNet with its own gems named "SSlot" in colours 10-13 (and a stone), pooled without
    /// a timer. The carrier throws a bomb (SubBullet) at InGameData.tempPos; the bomber chases the player.
    /// </summary>
    static Transform Minion(string name, int gems)
    {
        GameObject go = new GameObject(name);
        SubNet sub = go.AddComponent<SubNet>();
        Pooled(go, 3).autoRecycle = false;
        sub.colorNumLimit = 4;
        go.GetComponent<PoolControl>().recycleEffect = blast;
        var slots = new List<MeshFilter>();
        for (int i = 0; i <= gems; i++) slots.Add(Gem("SSlot", go.transform, new Vector3(i * 0.6f - gems * 0.3f, 0, 0), i == gems ? "STONE" : "RANDOM"));
        sub.slotMeshes = slots.ToArray();
        if (name == "Bomber")
        {
            go.AddComponent<SubFollowBoom>().speed = 4;
            return go.transform;
        }
        go.AddComponent<Animator>();
        BulletTriggerBoom bomb = Bullet<BulletTriggerBoom>("Bomb");
        bomb.yOffsetValue = new AnimationCurve();
        bomb.speed = 2;
        bomb.GetComponent<PoolControl>().liveDuration = 4;
        go.AddComponent<SubBullet>().skills = new[] { new SkillSpecialInfo { m_SkillNum = 61, m_SkillSlots = new List<Transform> { Build.Obj("Hand", go.transform, 0, 0.5f, 0).transform }, m_Bullet = bomb.transform } };
        return go.transform;
    }

    static MeshFilter Gem(string name, Transform parent, Vector3 pos, string tag)
    {
        GameObject slot = Build.Obj(name, parent, pos);
        slot.tag = tag;
        slot.AddComponent<MeshRenderer>();
        slot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.2f);
        return slot.AddComponent<MeshFilter>();
    }

    /// <summary>A slot at an angle from the Actor's forward, facing out: <paramref name="radius"/> out, <paramref name="y"/> up, moved along by <paramref name="x"/>.</summary>
    static Transform Slot(string name, Transform parent, float angle, float y, float radius, float x = 0)
    {
        Transform t = Build.Obj(name, parent, Quaternion.Euler(0, angle, 0) * new Vector3(x, y, radius)).transform;
        t.localRotation = Quaternion.Euler(0, angle, 0);
        return t;
    }

    /// <summary>A stand at an angle on the arc, facing the boss, where a platform may stand.</summary>
    static Transform Stand(Transform parent, float angle)
    {
        Transform t = Build.Obj("Stand", parent, Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, -8)).transform;
        t.rotation = Quaternion.Euler(0, angle, 0);
        return t;
    }

    /// <summary>A platform on its stand: PlatForm, collider, a child that swings.</summary>
    static Transform Platform(string name, Transform parent, float angle, EBLOCKTYPE collect)
    {
        GameObject go = Build.Obj(name, Stand(parent, angle));
        go.tag = "RANDOM";
        go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.2f, 1.5f);
        PlatForm plat = go.AddComponent<PlatForm>();
        plat.gemCollectType = collect;
        plat.swingAim = Build.Obj("Board", go.transform).AddComponent<Animator>();
        return go.transform;
    }

    /// <summary>A sprite-sheet effect: its material's frames stepped by UVTexMove, 4 by 4.</summary>
    static Transform Sheet(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>().material = Build.Mat(name);
        UVTexMove uv = go.AddComponent<UVTexMove>();
        uv.rows = uv.lines = 4;
        uv.totalIndex = 0;
        uv.speed = 16;
        return go.transform;
    }

    static PoolControl Pooled(GameObject go, float live)
    {
        PoolControl pool = go.GetComponent<PoolControl>() ?? go.AddComponent<PoolControl>();
        pool.liveDuration = live;
        return pool;
    }

    /// <summary>A bullet prefab with its PoolControl and recycle effect; a flying one the gaze can shoot down (tag BULLET, collider).</summary>
    static T Bullet<T>(string name, bool flying = true) where T : BulletBase
    {
        GameObject go = new GameObject(name);
        T b = go.AddComponent<T>();
        b.needLookAim = true;
        go.GetComponent<PoolControl>().recycleEffect = blast;
        if (!flying) return b;
        go.tag = "BULLET";
        go.AddComponent<SphereCollider>().radius = 0.3f;
        return b;
    }
}
