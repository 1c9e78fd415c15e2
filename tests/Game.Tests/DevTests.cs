/*
 * Drives the game in two ways. DevTests play ";"-separated command scripts through a disposable
 * Player and assert on the printed transcript, where each command is echoed as "> command"
 * followed by what it printed; Each and Player.After slice that transcript apart. DevRulesTests
 * boot scenes inside this process through Engine, step fixed frames, and inspect objects directly.
 * Because DevRulesTests share the "in-process" collection, they run serially, so each test first
 * resets the global state it depends on, such as Time.timeScale, VRSettings and InGameData.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using VRStandardAssets.Sonic;
using VRStandardAssets.Utils;
using Xunit;

public class DevTests
{
    /// <summary>What each run of that command printed, in order.</summary>
    static string[] Each(string output, string command) => output.Split("> " + command + "\n").Skip(1).ToArray();

    [Fact]
    public void TestSceneWritesScreenshotsLogsTheControllerAndAsksTheStoreStandIn()
    {
        using var p = new Player();
        // The 0.3 s waits separate the swipes: the expected transcript below has the first left
        // swipe print nothing and the next one, after a wait, print a line.
        string o = p.Play("key O;key O;click;click Fire2;click Fire3;swipe right;swipe left;wait 0.3;swipe left;wait 0.3;swipe up;wait 0.3;swipe down;"
            + "show IapStatus;look CheckButton;click;show IapStatus;look ProductsButton;click;show IapStatus", "Test");
        // The files are sorted by path so the _1_ shot comes before the _2_ shot; the digits after
        // the index are matched without being interpreted.
        string[] shots = Directory.GetFiles(p.Dir, "screenshot_*.png").OrderBy(f => f).ToArray();
        Assert.Equal(2, shots.Length);
        Assert.Matches(@"screenshot_1_\d+\.png$", shots[0]);
        Assert.Matches(@"screenshot_2_\d+\.png$", shots[1]);
        byte[] png = File.ReadAllBytes(shots[0]);
        // The first 24 bytes of the first shot must equal a fixed prefix, which checks the file's
        // contents and not only that it exists.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 5, 0, 0, 0, 2, 208 }, png.Take(24));
        Assert.Contains("> click\nfire1\n> click Fire2\nfire2\n> click Fire3\nfire3\n> swipe right\nrelease\n> swipe left\n> wait 0.3\n> swipe left\npasue\n"
            + "> wait 0.3\n> swipe up\nUp\n> wait 0.3\n> swipe down\nDown\n", o);
        // Line picks the IapStatus line from each chunk; the range drops the leading IapStatus
        // text=" and the trailing quote, leaving only the status text.
        Assert.Equal(new[] { "This is EDITOR platform", "You have't got the item!", "GetProductsBySKUCallback Error code: 1 http: 0 msg: no store: products unavailable" },
            Each(o, "show IapStatus").Select(s => Player.Line(s, "IapStatus")["IapStatus text=\"".Length..^1]));
    }

    [Fact]
    public void GazeToggleGivesItsListenerTrueLeavesIsOnAndDropsAClickWithin60ms()
    {
        using var p = new Player();
        // The two clicks run back to back, so a single CLICK sound shows that the second was
        // dropped; get_isOn still reads False afterwards.
        string o = p.Play("look PanelToggle;click;click;show ItemPanel;send PanelToggle get_isOn", "Test");
        Assert.Single(o.Split('\n'), l => l == "sound: CLICK");
        Assert.StartsWith("ItemPanel\n", Player.After(o, "show ItemPanel"));
        Assert.Equal("get_isOn = False\n", Player.After(o, "send PanelToggle get_isOn"));
    }

    [Fact]
    public void ObjTestScenesSwapEvery20sKeepingTheFirstCameraRigAndDeviceManager()
    {
        using var p = new Player();
        // key F hides the FPS readout first. Waits of 19 s and then 2 s cross the 20 s mark and
        // swap to ObjTest2, and 21 s more swap back to ObjTest1.
        string o = p.Play("key F;wait 19;wait 2;show;wait 21;show", "ObjTest1");
        Assert.Contains("> wait 19\n> wait 2\nscene: ObjTest2\n", o);
        Assert.Contains("scene: ObjTest1", Player.After(o, "wait 21"));
        foreach (string shown in Each(o, "show"))
        {
            Assert.Single(shown.Split('\n'), l => l == "CameraRig");
            Assert.Single(shown.Split('\n'), l => l == "VRDeviceManager");
            Assert.Equal("FPS", Player.Line(shown, "FPS")); // hidden by key F before the swaps: the same rig
        }
    }

    [Fact]
    public void TitleHeadCountsFpsRecentersOnPauseAndKeepsItsDeviceManagerIntoTheHall()
    {
        using var p = new Player();
        // LanguageButton is looked at both around pause true and around pause false, and an ONLEFT
        // sound is expected after each; StartButton then leads into LevelSelect, where the final
        // show must list exactly one VRDeviceManager.
        string o = p.Play("wait 1;show VRCameraUI;key F;show VRCameraUI;key F;show VRCameraUI;"
            + "look LanguageButton;pause true;look LanguageButton;pause false;look StartButton;click;wait 1;show", "--clear-data");
        // Each key F toggles the FPS line between showing the rate and showing the bare name.
        Assert.Equal(new[] { "FPS text=\"60 fps\"", "FPS", "FPS text=\"60 fps\"" }, Each(o, "show VRCameraUI").Select(s => Player.Line(s, "FPS")));
        Assert.Contains("sound: ONLEFT", Player.After(o, "pause true"));
        Assert.Contains("sound: ONLEFT", Player.After(o, "pause false"));
        Assert.Contains("scene: LevelSelect", o);
        Assert.Single(Player.After(o, "show").Split('\n'), l => l == "VRDeviceManager");
    }
}

[Collection("in-process")]
public class DevRulesTests
{
    /// <summary>
    /// Scenes are registered only when missing, because the registration persists across tests in
    /// this process; one frame is then run so first-frame setup has happened before any assertion.
    /// </summary>
    static void Boot(string scene)
    {
        if (!Engine.SceneNames.Contains(scene)) Scenes.Register();
        Engine.Boot(scene);
        Run(Program.Frame);
    }

    static void Run(float seconds)
    {
        Time.timeScale = 1; // another in-process test may have left the game paused
        // Rounding rather than truncating keeps float error from dropping a step; a duration under
        // half a frame runs no steps at all.
        for (int i = Mathf.RoundToInt(seconds / Program.Frame); i > 0; i--) Engine.Step(Program.Frame);
    }

    [Fact]
    public void ProductsBecomeIapItems30ApartAndClosingThePanelDestroysThem()
    {
        Boot("Test");
        IAP.SetCatalogue(new[] { new Product("Resetpoint", "10 points", "$0.99"), new Product("Resetpoint", "30 points", "$1.99") });
        // The catalogue is cleared in finally so that a failing click cannot leave these two
        // products in place for later in-process tests.
        try { Commands.Run("look ProductsButton"); Commands.Run("click"); } finally { IAP.SetCatalogue(null); }
        IapTest iap = Object.FindObjectOfType<IapTest>();
        IapItem[] items = iap.itemPanel.GetComponentsInChildren<IapItem>();
        // Items are placed 30 units apart on y, starting at the origin, in catalogue order.
        Assert.Equal(new[] { Vector3.zero, new Vector3(0, 30, 0) }, items.Select(i => i.transform.localPosition));
        Assert.Equal(new[] { "10 points $0.99 Resetpoint", "30 points $1.99 Resetpoint" }, items.Select(i => i.decription.text + " " + i.price.text + " " + i.skuName.text));
        Commands.Run("look CloseButton");
        Commands.Run("click");
        Assert.False(iap.itemPanel.gameObject.activeSelf);
        // Unity's overloaded == reports destroyed objects as null, so this checks that the items
        // were destroyed rather than testing for a C# null reference.
        Assert.All(items, i => Assert.True(i == null));
    }

    [Fact]
    public void MeshTestLaysTenGemConfigCubes3ApartAndFloatTestFallsPastZero()
    {
        Boot("Test");
        GemConfig cfg = Resources.Load<GemConfig>("Config/GemConfig");
        // The loop below relies on Roots returning the cubes in creation order, so cube i sits at
        // x = 3i.
        GameObject[] cubes = Engine.Roots().Where(g => g.name == "Cube").ToArray();
        Assert.Equal(10, cubes.Length);
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(new Vector3(3 * i, 0, 0), cubes[i].transform.position);
            // The meshes cycle frame, gem, stone by i % 3; for example, cube 4 gets the gem mesh
            // and m_GemMats[1].
            Assert.Same(new[] { cfg.m_FrameMesh, cfg.m_GemMesh, cfg.m_StoneMesh }[i % 3], cubes[i].GetComponent<MeshFilter>().mesh);
            Assert.Same(cfg.m_GemMats[i % 3], cubes[i].GetComponent<MeshRenderer>().sharedMaterial);
        }
        FloatTest f = Object.FindObjectOfType<FloatTest>();
        float before = f.timeTest;
        Run(5);
        // Five seconds lower timeTest by 2.5, a rate of 0.5 per second, compared to 3 decimal
        // places.
        Assert.Equal(before - 2.5f, f.timeTest, 3);
    }

    [Fact]
    public void VrHelpersEnableVrScaleTheEyeBuffersAndEnableTheCameraUIButTheBattleKeepsItsOwnScale()
    {
        // VR is turned off and the scale reset to 1 first, so the boot is shown to set them rather
        // than inherit them from an earlier test.
        VRSettings.enabled = false;
        VRSettings.renderScale = 1;
        Boot("Test");
        Assert.True(VRSettings.enabled);
        Assert.Equal(1.5f, VRSettings.renderScale);
        Assert.True(GameObject.Find("VRCameraUI").GetComponent<Canvas>().enabled);
        InGameData.curLevel = 0;
        Boot("Battle");
        // Battle applies its own 1.3 scale over the 1.5 left by the Test scene.
        Assert.Equal(1.3f, VRSettings.renderScale);
    }

    [Fact]
    public void TheBattleSkyTurnsAndAMatchColoursBothEffectsAsItsGems()
    {
        InGameData.curLevel = 0;
        InGameData.curMonsterClass = MONSTERCLASS.EASY;
        Boot("Battle");
        Run(1);
        // One second of running turns the skybox _Rotation to 1.
        Assert.Equal(1, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        // Selecting Slot#23 and then Slot#24 on level 0 makes one match, which the next lines
        // expect to yield two MatchEffect clones coloured yellow.
        foreach (string c in "send Actor StartBattle;look Slot#23;click;look Slot#24;click".Split(';')) Commands.Run(c);
        EffectColor[] effects = Engine.Roots().Where(g => g.name == "MatchEffect(Clone)").Select(g => g.GetComponent<EffectColor>()).ToArray();
        Assert.Equal(2, effects.Length);
        // Every particle system of both effects must start with the yellow entry of the first
        // effect's colour table.
        Assert.All(effects.SelectMany(e => e.particles), ps => Assert.Equal(effects[0].colors[(int)EBLOCKTYPE.YELLOW], ps.startColor));
    }

    [Fact]
    public void BattleEffectsFaceTheHeadAndTheLaserBeamsScrollAndTint()
    {
        InGameData.curLevel = 0;
        InGameData.curMonsterClass = MONSTERCLASS.EASY;
        Boot("Battle");
        foreach (string c in "send Actor StartBattle;send Boss01(Clone) GetPlayerPlatform;send Actor SpawnSpecialBullet 1".Split(';'))
            Commands.Run(c);
        Run(1);
        MatUVMove uv = Commands.Find("Beam").GetComponent<MatUVMove>();
        uv.colorName = "_Color";
        // With both colours white, the swinging colour stays constant, so beam.color can be
        // compared exactly whatever the timing.
        uv.startColor = uv.desColor = Color.white;
        Run(0.5f);
        Material beam = uv.GetComponent<LineRenderer>().material;
        Assert.NotEqual(Vector2.zero, beam.GetTextureOffset("_MainTex"));
        Assert.Equal(Color.white, beam.color); // the colour swings between its two, at full strength
        Commands.Run("send Boss01(Clone) SmashPlat Platform#2");
        // The recycle effect of skill 0's bullet is spawned outside the pool at a fixed point, so
        // its Glow child can be checked for facing.
        Transform blast = PoolBoss.SpawnOutsidePool(Net.Instance.skills[0].m_Bullet.GetComponent<PoolControl>().recycleEffect, new Vector3(3, 2, 0), Quaternion.identity);
        // Two frames give the spawned effect a chance to turn before its facing is measured.
        Run(2 * Program.Frame);
        Transform head = Camera.main.transform;
        foreach (Transform t in new[] { Commands.Find("Flash").transform, blast.Find("Glow") })
            Assert.InRange(Vector3.Angle(t.forward, head.position - t.position), 0, 0.5f);
    }

    [Fact]
    public void MusicVolumeFollowsAFadeWithFadeBgmAndClearSelfDropsIt()
    {
        Boot("Main");
        GameBGM bgm = InGameData.curBGM_Crl;
        CameraFade fade = UI_OpenScene.Instance.GetComponent<CameraFade>();
        // Half a second into the one-second fade, the music volume is 0.5 to one decimal place;
        // after 1.1 s it is exactly 0.
        fade.StartCoroutine(fade.BeginFade(1, 0, 1, true));
        Run(0.5f);
        Assert.Equal(0.5f, bgm.curBGM.volume, 1);
        Run(0.6f);
        Assert.Equal(0f, bgm.curBGM.volume);
        bgm.ClearSelf();
        Assert.Null(InGameData.curBGM_Crl);
        // ClearSelf clears InGameData.curBGM_Crl and destroys the component, which Unity's == then
        // reports as null.
        Assert.True(bgm == null);
    }

    [Fact]
    public void LeavingAStateSetsStateAndSkillToTheirExitValues()
    {
        Animator anim = new GameObject("Anim").AddComponent<Animator>();
        anim.SetInteger("State", 3);
        anim.SetInteger("Skill", 101);
        var button = new BtnStateExit();
        // exitInt is set through Build.Set, so the exit value is 1 rather than the field's
        // default.
        Build.Set(button, "exitInt", 1);
        // A default state info and layer 0 are enough, because only the animator's parameters are
        // checked.
        button.OnStateExit(anim, default, 0);
        new ActorSkillEnd().OnStateExit(anim, default, 0);
        Assert.Equal(1, anim.GetInteger("State"));
        Assert.Equal(0, anim.GetInteger("Skill"));
    }

    [Fact]
    public void UvTexMoveHidesUntilItsDelayThenStepsCellsFromTheTopRow()
    {
        GameObject go = new GameObject("Sheet");
        // The object starts inactive, so every field is set before the component is enabled.
        go.SetActive(false);
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.material = Build.Mat("Sheet");
        UVTexMove uv = go.AddComponent<UVTexMove>();
        // 3 rows and 4 lines give cells 1/3 high and 1/4 wide, stepped left to right from the top
        // row down. At speed 10, 0.55 s past the 0.5 s delay reaches cell 5 (column 1, row 1,
        // offset 0.25, 1/3), and 1.15 s past it reaches cell 11 (column 3, row 2, offset 0.75, 0).
        uv.rows = 3; uv.lines = 4; uv.speed = 10; uv.m_Delay = 0.5f; uv.totalIndex = 0;
        go.SetActive(true);
        Run(0.3f);
        Assert.False(r.enabled);
        Run(0.25f);
        Assert.True(r.enabled);
        Assert.Equal(new Vector2(0, 2f / 3), r.material.mainTextureOffset);
        Run(0.5f);
        Assert.Equal(new Vector2(0.25f, 1f / 3), r.material.mainTextureOffset);
        Run(0.6f);
        Assert.Equal(new Vector2(0.75f, 0), r.material.mainTextureOffset);
    }
}
