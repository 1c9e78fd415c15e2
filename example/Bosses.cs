// The bosses LevelInfo names: Net prefabs made by Boss() from a gem layout, with every field Net
// reads. The boss stands at the origin (GameContrl instantiates it there); the player point and the
// platforms lie on an arc in front of it, facing it; the gems hang on a 6-wide grid on its body.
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
    }

    static string[] Tags(int random, params string[] more)
    {
        var list = new List<string>();
        for (int i = 0; i < random; i++) list.Add("RANDOM");
        list.AddRange(more);
        return list.ToArray();
    }

    /// <summary>
    /// A boss: the child "Actor" (Animator, EnableAi, behaviour tree) holds one object per section
    /// and a "Body", each with its gem slots (named "Slot", tagged as given) in that order; the player
    /// point collects <paramref name="collect"/>, one platform per entry of <paramref name="platforms"/>
    /// collects that colour. Skills of every kind, their bullets, effects and sounds come with it.
    /// </summary>
    public static Net Boss(string name, string[][] sections, string[] body, EBLOCKTYPE collect, EBLOCKTYPE[] platforms)
    {
        GameObject root = new GameObject(name);
        Net net = root.AddComponent<Net>();
        GameObject actor = Build.Obj("Actor", root.transform);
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
                GameObject slot = Build.Obj("Slot", parent, (i % 6 - 2.5f) * 1.2f, 1 + i / 6 * 1.2f, 0);
                slot.tag = tag;
                slots.Add(slot.AddComponent<MeshFilter>());
                slot.AddComponent<MeshRenderer>();
                slot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.2f);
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
            secGuns[s] = Build.Obj("Gun" + s, net.sections[s], (s - 0.5f) * 4, 5, -0.5f).transform;
        }
        Gems(Build.Obj("Body", actor.transform).transform, body);
        net.slotMeshes = slots.ToArray();
        net.partsAi = new BehaviourTreeOwner[0];

        // The player point first, then the platforms, on an arc 8 units out.
        net.playerPoint = Platform("PlayerPoint", root.transform, 0, collect);
        net.prePlatList.Add(net.playerPoint.GetComponent<PlatForm>());
        for (int i = 0; i < platforms.Length; i++)
            net.prePlatList.Add(Platform("Platform", root.transform, (i < platforms.Length / 2 ? -25 : 25) * (1 + i % 2), platforms[i]).GetComponent<PlatForm>());
        net.fleePoints = new Transform[4];
        for (int i = 0; i < 4; i++) net.fleePoints[i] = Build.Obj("FleePoint", root.transform, i % 2 == 0 ? 6 : -6, 0, i < 2 ? 6 : -2).transform;
        net.platEffects = new[] { Prefab("FireEffect").transform, Prefab("IceEffect").transform, Prefab("DirtEffect").transform };
        net.smashPlatEffect = Prefab("SmashEffect").transform;

        // Skills of each kind: their bullets come from the pool at their slots.
        Transform bullet = Bullet<BulletBase>("Bullet"), missile = Bullet<BulletMissile>("Missile");
        BulletDelayBoom boom = Bullet<BulletDelayBoom>("Boom").GetComponent<BulletDelayBoom>();
        boom.yOffsetValue = new AnimationCurve();
        Transform gun = Build.Obj("Guns", actor.transform, 0, 6, -0.5f).transform;
        List<Transform> Guns(int n)
        {
            var list = new List<Transform>();
            for (int i = 0; i < n; i++) list.Add(Build.Obj("Gun", gun, i - (n - 1) / 2f, 0, 0).transform);
            return list;
        }
        net.skills = new List<SkillBaseInfo>
        {
            new SkillBaseInfo { m_SkillNum = 1, m_SectionIndex = new List<int> { 0, 1 }, m_SecSlots = new List<Transform>(secGuns), m_Bullet = bullet },
            new SkillBaseInfo { m_SkillNum = 2, m_SectionIndex = new List<int> { 0 }, m_SecSlots = new List<Transform> { secGuns[0] }, m_Bullet = missile },
        };
        net.specialSkills = new[] { new SkillSpecialInfo { m_SkillNum = 11, m_SkillSlots = Guns(3), m_Bullet = missile } };
        net.atkPlatSkills = new SkillSpecialInfo[3];
        for (int i = 0; i < 3; i++) net.atkPlatSkills[i] = new SkillSpecialInfo { m_SkillNum = 21 + i, m_SkillSlots = Guns(1), m_Bullet = bullet };
        net.roundSkills = new[] { new skillroundinfo { m_Skillnum = 31, m_SkillSlots = Guns(4), m_Bullet = bullet } };
        net.boomSkills = new[] { new SkillSpecialInfo { m_SkillNum = 41, m_SkillSlots = Guns(2), m_Bullet = boom.transform } };
        net.decEffects = new[] { new Effectlife { thisObj = Prefab("DecEffect").transform, slot = gun } };
        GameObject hurt = Build.Obj("HurtPoint", root.transform, 0, 0, -8);
        hurt.AddComponent<SkillAttack>();
        hurt.SetActive(false);
        net.skillHurtPoints = new[] { hurt };
        net.mSound = new[] { Build.Sound("Roar", root.transform), Build.Sound("Smash", root.transform) };
        return net;
    }

    /// <summary>A platform at an angle on the arc, facing the boss: PlatForm, collider, a child that swings.</summary>
    static Transform Platform(string name, Transform parent, float angle, EBLOCKTYPE collect)
    {
        GameObject go = Build.Obj(name, parent, Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, -8));
        go.transform.rotation = Quaternion.Euler(0, angle, 0);
        go.tag = "RANDOM";
        go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.2f, 1.5f);
        PlatForm plat = go.AddComponent<PlatForm>();
        plat.gemCollectType = collect;
        plat.swingAim = Build.Obj("Board", go.transform).AddComponent<Animator>();
        return go.transform;
    }

    static GameObject Prefab(string name) => new GameObject(name);

    /// <summary>A bullet prefab the gaze can shoot down: tag BULLET, collider, the bullet script and its PoolControl.</summary>
    static Transform Bullet<T>(string name) where T : BulletBase
    {
        GameObject go = new GameObject(name) { tag = "BULLET" };
        go.AddComponent<SphereCollider>().radius = 0.3f;
        go.AddComponent<T>().needLookAim = true;
        return go.transform;
    }
}
