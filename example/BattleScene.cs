// The battle scene (Battle, build index 2) and its prefabs: the player rig with the head camera and
// its HUD, the result and pause panels, the combo popup; the boss comes from Bosses.cs.
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public static partial class Scenes
{
    /// <summary>
    /// Builds the whole battle scene in one pass. The strings given to Build.Set, Img and Txt name
    /// VRUIIngame fields, so they stay spelt exactly as those fields are, crisralAnim included.
    /// </summary>
    static void BuildBattle()
    {
        // Booted straight into the battle (as a developer does), the title's sound set is not there yet.
        if (InGameData.uiSoundManager == null) UnityEngine.Object.Instantiate(Resources.Load("Sound/UISounds"));

        // The sky EvnContrl turns.
        RenderSettings.skybox = Build.Mat("Skybox");
        Build.Obj("Environment").AddComponent<EvnContrl>();

        // The rig: Actors on the Player root, the shake animator, the buff effects, the head.
        GameObject rig = Build.Obj("Player");
        rig.tag = "Player";
        rig.layer = LayerMask.NameToLayer("Player");
        Actors actor = rig.AddComponent<Actors>();
        // The body, feet to head: the head's gaze starts inside it, so it never picks the player.
        SphereCollider body = rig.GetComponent<SphereCollider>();
        // With centre 0.8 and radius 0.85 the sphere spans y = -0.05 to 1.65, so the head placed
        // at 1.6 below sits just inside it.
        body.center = new Vector3(0, 0.8f, 0);
        body.radius = 0.85f;
        actor.statuLastTime = new[] { 5f, 5f, 5f };
        GameObject shake = Build.Obj("Shake", rig.transform);
        actor.actorAnim = shake.AddComponent<Animator>();
        // Three effects, matching the three buffNums and buffLocks made on the HUD below.
        actor.bufferEffect = new[] { Effect("RecoverEffect", rig), Effect("ShellEffect", rig), Effect("BuildEffect", rig) };
        actor.cristalLockEffect = Effect("CrystalLock", rig);

        // The head hangs under Shake, so the shake animator moves the camera and everything
        // parented to it.
        Camera cam = Build.Head(shake.transform, new Vector3(0, 1.6f, 0));
        GameObject head = cam.gameObject;
        actor.mainCam = cam;
        AddVrHelpers(cam, false);
        GameContrl game = head.AddComponent<GameContrl>();
        // This is read after AddVrHelpers, and the order relies on that call having put VRInput on
        // the head.
        game.vrInput = head.GetComponent<VRInput>();
        game.playerActor = actor;
        VRUIIngame ui = head.AddComponent<VRUIIngame>();

        // The aim canvas (ShowAimPoint hides it whole): health, energy, buffs, statuses, dirt, title.
        GameObject hud = Build.Obj("HUD", head.transform, 0, 0, 2);
        Build.Set(ui, "m_Canvas", hud.AddComponent<Canvas>());
        Image health = Img(ui, "m_HealthBar", "HealthBar", hud);
        health.fillAmount = 0.63f;
        Txt(ui, "m_HealthText", "HealthText", hud).text = "100";
        Img(ui, "m_energyBar", "EnergyBar", hud);
        // With alpha 0 the hurt frame is invisible until its colour is raised.
        Img(ui, "m_hurtFrame", "HurtFrame", hud).color = new Color(1, 0, 0, 0);
        Build.Set(ui, "energyAnim", Build.Obj("EnergyIcon", hud.transform).AddComponent<Animator>());
        Build.Set(ui, "crisralAnim", Build.Obj("Crystal", hud.transform).AddComponent<Animator>());
        Build.Set(ui, "buffNums", Array.ConvertAll(new[] { 0, 1, 2 }, i => Build.Text("BuffNum" + i, hud.transform, Vector3.zero)));
        Build.Set(ui, "buffLocks", Array.ConvertAll(new[] { 0, 1, 2 }, i => Build.Obj("BuffLock" + i, hud.transform)));
        // The Fire, Ice and Dirty groups start faint, at alpha 0.2.
        Build.Set(ui, "statuGroups", Array.ConvertAll(new[] { "Fire", "Ice", "Dirty" }, n => Group(n, hud, 0.2f)));
        Img(ui, "jumpEnergySign", "JumpEnergy", hud);
        // Dirt starts both transparent and inactive.
        CanvasGroup dirt = Group("Dirt", hud, 0);
        dirt.gameObject.AddComponent<Animator>();
        dirt.gameObject.SetActive(false);
        Build.Set(ui, "dirtGroup", dirt);
        GameObject title = Build.Obj("StartTitle", hud.transform);
        title.AddComponent<BattleStart>();
        title.SetActive(false);
        Build.Set(ui, "startBattleTitle", title);
        Build.Set(ui, "healthBeginC", Color.green);
        Build.Set(ui, "healthMiddleC", Color.yellow);
        Build.Set(ui, "healthEndC", Color.red);

        // The result and pause panels, outside the aim canvas.
        GameObject panels = Build.Obj("Panels", head.transform, 0, 0, 2);
        panels.AddComponent<Canvas>();
        ui.winPannel = Panel("WinPanel", panels);
        Transform win = ui.winPannel.transform;
        Img(ui, "classImg", "Class", ui.winPannel);
        // The sprites are indexed 0 Easy, 1 Normal, 2 Hard.
        ui.classSprites = Array.ConvertAll(new[] { "Easy", "Normal", "Hard" }, Build.Sprite);
        // Star1 to Star3 sit on the win panel and stay hidden until a result turns them on.
        Build.Set(ui, "stars", Array.ConvertAll(new[] { 1, 2, 3 }, i =>
        {
            Image star = Build.Image("Star" + i, win, Vector3.zero);
            star.gameObject.SetActive(false);
            return star;
        }));
        // Each pair is a VRUIIngame field and the name of the Text made for it on the win panel.
        foreach (var (field, name) in new[] { ("timeScoreText", "Time"), ("dTimeScoreText", "TargetTime"), ("maxComboScoreText", "MaxCombo"),
            ("dMaxComboScoreText", "TargetMaxCombo"), ("totalComboScoreText", "TotalCombo"), ("dTotalComboScoreText", "TargetTotalCombo"),
            ("totalBuffScoreText", "Buffs"), ("dTotalBuffScoreText", "TargetBuffs"), ("totalScoreText", "Score"), ("refreshPointNum", "RefreshPoints") })
            Txt(ui, field, name, ui.winPannel);
        ui.losePannel = Panel("LosePanel", panels);
        GameObject pause = Panel("PausePanel", panels);
        Build.Set(ui, "pausePannel", pause);
        ui.pauseContent = Build.Obj("PauseContent", pause.transform);
        // The pause panel opens on PauseContent, while UnfinishContent stays hidden until switched
        // in.
        ui.unFinshContent = Build.Obj("UnfinishContent", pause.transform);
        ui.unFinshContent.SetActive(false);

        // The combo popup: a root of its own, moved to each match.
        GameObject combo = Build.Obj("Combo");
        Build.Set(ui, "comboAnim", combo.AddComponent<Animator>());
        Build.Set(ui, "comboNum", Build.Text("ComboNum", combo.transform, Vector3.zero));
        // The popup is off until a combo shows it. It lives at the scene root, so it does not
        // follow the head.
        combo.SetActive(false);
    }

    static Image Img(VRUIIngame ui, string field, string name, GameObject parent) { Image i = Build.Image(name, parent.transform, Vector3.zero); Build.Set(ui, field, i); return i; }
    static Text Txt(VRUIIngame ui, string field, string name, GameObject parent) { Text t = Build.Text(name, parent.transform, Vector3.zero); Build.Set(ui, field, t); return t; }

    static CanvasGroup Group(string name, GameObject parent, float alpha)
    {
        CanvasGroup g = Build.Obj(name, parent.transform).AddComponent<CanvasGroup>();
        g.alpha = alpha;
        return g;
    }

    /// <summary>
    /// Every panel starts inactive, and the UI turns on the one it needs.
    /// </summary>
    static GameObject Panel(string name, GameObject parent)
    {
        GameObject go = Build.Obj(name, parent.transform);
        go.SetActive(false);
        return go;
    }

    /// <summary>A buff effect on the rig: BuffControl with its animator, off until used.</summary>
    static BuffControl Effect(string name, GameObject rig)
    {
        GameObject go = Build.Obj(name, rig.transform);
        go.AddComponent<Animator>();
        go.SetActive(false);
        return go.AddComponent<BuffControl>();
    }

    /// <summary>
    /// These are builders for the paths the battle loads through Resources. Each runs on the first
    /// load of its path, and later loads get the kept object.
    /// </summary>
    static void RegisterBattlePrefabs()
    {
        Engine.RegisterPrefab("Config/GemConfig", () =>
        {
            GemConfig cfg = new GameObject("GemConfig").AddComponent<GemConfig>();
            // One material per EBLOCKTYPE, named after the member. Enum.GetNames lists them in
            // value order, so index i is the member with value i when the values run 0, 1, 2 and
            // on.
            cfg.m_GemMats = Array.ConvertAll(Enum.GetNames(typeof(EBLOCKTYPE)), Build.Mat);
            cfg.m_FrameMesh = Build.Mesh("FrameMesh");
            cfg.m_GemMesh = Build.Mesh("GemMesh");
            cfg.m_GemSimpleMesh = Build.Mesh("GemSimpleMesh");
            cfg.m_StoneMesh = Build.Mesh("StoneMesh");
            cfg.m_FrameMat = Build.Mat("FrameMat");
            return cfg.gameObject;
        });
        Engine.RegisterPrefab("Effects/SelEffect", () => new GameObject("SelEffect"));
        Engine.RegisterPrefab("Effects/MatchEffect", () =>
        {
            GameObject go = new GameObject("MatchEffect");
            EffectColor effect = go.AddComponent<EffectColor>();
            effect.particles = new[] { Build.Obj("Sparks", go.transform).AddComponent<ParticleSystem>(), Build.Obj("Glow", go.transform).AddComponent<ParticleSystem>() };
            // Red is the gem value over 16, so value 4 gives (0.25, 1, 1) and value 8 gives (0.5,
            // 1, 1).
            effect.colors = Array.ConvertAll((EBLOCKTYPE[])Enum.GetValues(typeof(EBLOCKTYPE)), t => new Color((int)t / 16f, 1, 1)); // a shade per gem colour
            return go;
        });
        Engine.RegisterPrefab("Sound/Crash", () => Build.Sound("Crash", null).gameObject);
        Engine.RegisterPrefab("Sound/Music/Battle", () =>
        {
            GameObject go = new GameObject("BattleBGM");
            go.AddComponent<GameBGM>().curBGM = go.AddComponent<AudioSource>();
            return go;
        });
        Engine.RegisterPrefab("Slots/Mark", () => new GameObject("Mark"));
        Bosses.Register();
    }
}
