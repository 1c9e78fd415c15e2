/*
 * End-to-end xUnit tests drive the battle scene through a scripted Player. The first class hands
 * Play a semicolon-separated script of look, click, swipe, wait, send and show commands, then
 * picks apart the printed output. Its static helpers do that parsing: Colours groups gem slot
 * numbers by colour from a show listing, Pairs flattens those groups into match order, Click turns
 * gem numbers back into commands, and Count and Results pull sound lines and send return values
 * out of the output. Gem colours differ per run, so tests that need them use the Play overload
 * whose callback reads the layout and returns the rest of the script. A second class checks the
 * hurt rule of Actors in process, setting shared static state and resetting it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

/// <summary>
/// The battle, booted straight into level 0 (EASY) as a developer does; the boss's intro is typed.
/// Gem colours are random: a test reads them from `show` and then types its clicks (two turns).
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Starts the battle and then lists the boss. When it is the first script of the callback form
    /// of Play, this trailing show is where the callback reads gem colours from.
    /// </summary>
    const string Intro = "send Actor StartBattle;show Boss01(Clone)";

    /// <summary>Gem numbers by colour, as `show` lists the slots ("Slot#N tag=COLOUR"); stones left out.</summary>
    internal static Dictionary<string, List<int>> Colours(string shown) =>
        shown.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Slot#") && !l.EndsWith("STONE"))
            .GroupBy(l => l.Split("tag=")[1], l => int.Parse(l.Substring(5, l.IndexOf(' ') - 5)))
            .ToDictionary(g => g.Key, g => g.ToList());

    /// <summary>Every gem, ordered so that each two in a row share a colour.</summary>
    static List<int> Pairs(string shown) => Colours(shown).Values.SelectMany(g => g).ToList();

    /// <summary>
    /// Each gem becomes a look followed by a click, so [3, 7] gives "look Slot#3;click;look
    /// Slot#7;click". There is no trailing semicolon, so callers add one before the next command.
    /// </summary>
    internal static string Click(IEnumerable<int> gems) => string.Join(";", gems.Select(n => "look Slot#" + n + ";click"));

    /// <summary>
    /// Counts only whole output lines equal to the given text, so "sound: BUFFBUILD" does not also
    /// count "sound: BUFFBUILD_END".
    /// </summary>
    internal static int Count(string output, string line) => output.Split('\n').Count(l => l == line);

    /// <summary>What each such `send` printed, in order.</summary>
    internal static string[] Results(string output, string method) =>
        output.Split('\n').Where(l => l.StartsWith(method + " = ")).Select(l => l.Substring(method.Length + 3)).ToArray();

    [Fact]
    public void EnterPutsThePlayerBeforeTheLevelsBossWithPairedGemsAndTheIntroStartsTheBattle()
    {
        using var p = new Player();
        // Slot#1 is clicked before the intro starts the battle, which is why no SELGEM sound may
        // appear. The first show lists the scene as entered, and the last lists only the HUD.
        string output = p.Play("show;send Player get_position;look Slot#1;click;" + Intro + ";show HUD", "Battle");
        string shown = Player.After(output, "show");
        Assert.DoesNotContain("FadeCanvas", shown);
        Assert.Contains("\nBoss01(Clone)\n", shown);
        // Colours reads the digits between "Slot#" and the first space and groups them by the text
        // after "tag=", so "Slot#12 tag=RED" files 12 under RED. Stone lines are dropped, so #10
        // never appears here.
        Dictionary<string, List<int>> colours = Colours(shown);
        // An even count for every colour is what lets Pairs place each gem directly after a
        // partner of its own colour.
        Assert.All(colours, c => Assert.True(c.Value.Count % 2 == 0, c.Key));
        Assert.Subset(new HashSet<string> { "RED", "GREEN", "BLUE", "BLACK", "YELLOW" }, colours.Keys.ToHashSet());
        // 22 gems make the 11 pairs that the winning tests clear in one chain.
        Assert.Equal(22, colours.Values.Sum(c => c.Count));
        Assert.Equal("Slot#10 tag=STONE", Player.Line(shown, "Slot#10"));
        // Results keeps the lines beginning "get_position = " and strips that prefix. Index 0 is
        // the position read before the intro starts the battle.
        Assert.Equal("(0.0, 0.0, -8.0)", Results(output, "get_position")[0]);
        Assert.DoesNotContain("sound: SELGEM", output);
        string hud = Player.After(output, "show HUD");
        Assert.Equal("StartTitle", Player.Line(hud, "StartTitle"));
        // A new player has RECOVER open; SHELL and BUILD open at later levels.
        Assert.Equal(new[] { "BuffLock1", "BuffLock2" }, hud.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("BuffLock")));
        Assert.Equal("Crystal anim(Type=5)", Player.Line(shown, "Crystal"));
    }

    [Fact]
    public void APairOfAColourTurnsToFramesWhileAMismatchOrAStoneFirstDoesNot()
    {
        using var p = new Player();
        // The callback takes the first gem of two different non-YELLOW colours, so clicking one
        // and then the other is a guaranteed mismatch.
        string output = p.Play(Intro, shown =>
        {
            var colours = Colours(shown).Where(c => c.Key != "YELLOW").ToList();
            int one = colours[0].Value[0], other = colours[1].Value[0];
            // In order, the script makes a jump to Platform#1, clicks the stood-on point, clicks
            // the stone #5 with nothing picked, then picks #23 and matches it with #24. It then
            // clicks the now framed #23 again, then makes the mismatch. The test relies on #23 and
            // #24 sharing a colour.
            return "look Platform#1;click;look PlayerPoint;click;show JumpEnergy;look Slot#5;click;look Slot#23;click;show Slot#23;look Slot#24;click;show;"
                + "send Slot#23 get_mesh;send Boss01(Clone) get__HealthRate;send EnergyBar get_localScale;look Slot#23;click;"
                + $"look Slot#{one};click;look Slot#{other};click;show Slot#{one};send Slot#{one} get_mesh;send EnergyBar get_localScale";
        }, "Battle");
        Assert.Equal("JumpEnergy fill=0.90", Player.After(output, "show JumpEnergy").Trim());
        Assert.Contains("SelEffect(Clone)", Player.After(output, "show Slot#23"));
        string shownAfter = Player.After(output, "show");
        Assert.Contains("MatchEffect(Clone)#2", shownAfter);
        Assert.DoesNotContain("SelEffect", shownAfter);
        // The single jump left 0.90, and the matched pair raises it by 0.05.
        Assert.Equal("JumpEnergy fill=0.95", Player.Line(shownAfter, "JumpEnergy"));
        Assert.Equal(2, Count(output, "sound: Crash(Clone)"));
        // After its match, #23 carries the frame mesh, while the mismatched gem keeps its gem
        // mesh.
        Assert.Equal(new[] { "FrameMesh", "GemMesh" }, Results(output, "get_mesh"));
        // 0.909 is 10/11 rounded, one of the level's 11 pairs cleared.
        Assert.Equal("0.909", Results(output, "get__HealthRate")[0]);
        // The bar reads the same before and after the mismatch, so the mismatch charges nothing.
        Assert.Equal(new[] { "(0.2, 1.0, 1.0)", "(0.2, 1.0, 1.0)" }, Results(output, "get_localScale"));
        // The stone and the framed gem take no pick: the picks are #23 and the first of the mismatch.
        Assert.Equal(2, Count(output, "sound: SELGEM"));
        Assert.Equal(1, Count(output, "sound: SELFAIL"));
        // LastIndexOf finds the final show Slot#{one}, so only output after the mismatch is
        // checked for a leftover selection.
        Assert.DoesNotContain("SelEffect", output.Substring(output.LastIndexOf("> show Slot#")));
    }

    [Fact]
    public void ClearingASectionDropsItsSkillSlotsAndEveryTenGemsSetSkill101()
    {
        using var p = new Player();
        string output = p.Play(Intro, shown =>
        {
            // Maps each gem number to its colour so that a partner can be found by number.
            var tagOf = Colours(shown).SelectMany(c => c.Value.Select(n => (n, c.Key))).ToDictionary(x => x.n, x => x.Key);
            // Section 0 holds #1-#4 (and the stone #5); section 1 keeps its YELLOW #8 and #9, so it never clears.
            var left = tagOf.Keys.Where(n => n != 8 && n != 9).OrderBy(n => n).ToList();
            var clear = new List<int>();
            var more = new List<int>();
            // Take removes a and the lowest-numbered remaining gem of its colour, and records both
            // as a pair. A partner always exists, because every colour count is even and the
            // YELLOW #8 and #9 leave together.
            void Take(List<int> into, int a) { left.Remove(a); int b = left.First(n => tagOf[n] == tagOf[a]); left.Remove(b); into.Add(a); into.Add(b); }
            // A gem from 1-4 may already have gone as an earlier one's partner, hence the Contains
            // check. Afterwards no gem below 5 is left.
            foreach (int g in new[] { 1, 2, 3, 4 }) if (left.Contains(g)) Take(clear, g);
            // Adds four more pairs from the lowest gems left. Three pairs (six gems) are clicked
            // before the first Skill read and the fourth pair after it.
            for (int i = 0; i < 4; i++) Take(more, left[0]);
            // show Actor comes right after section 0 clears. The two StartAttack sends, with 1 and
            // then 0, print False then True.
            return Click(clear) + ";show Actor;send Boss01(Clone) StartAttack NORMAL FIXED 1;send Boss01(Clone) StartAttack NORMAL FIXED 0;"
                + Click(more.Take(6)) + ";send Actor GetInteger Skill;" + Click(more.Skip(6)) + ";send Actor GetInteger Skill";
        }, "Battle");
        Assert.Equal("Actor anim(Skill=102)", Player.Line(Player.After(output, "show Actor"), "Actor"));
        Assert.Equal(new[] { "False", "True" }, Results(output, "StartAttack"));
        Assert.Equal(new[] { "1", "101" }, Results(output, "GetInteger"));
    }

    [Fact]
    public void MatchesWithinTwoSecondsMakeCombosAndAMismatchBreaksTheChain()
    {
        using var p = new Player();
        string output = p.Play(Intro, shown =>
        {
            // g holds pairs back to back, so g.Take(6) is three matches and g[12] opens a seventh
            // pair.
            List<int> g = Pairs(shown);
            // The 2.1 s wait breaks the chain, so the next pair reads 1 and the one after reads 2.
            // g[12] followed by the stone #5 is the mismatch that resets the count, so g[10] and
            // g[11] read 1 again.
            return Click(g.Take(6)) + ";show Combo;wait 2.1;" + Click(g.Skip(6).Take(2)) + ";send ComboNum get_text;"
                + Click(g.Skip(8).Take(2)) + ";send ComboNum get_text;" + Click(new[] { g[12], 5 }) + ";" + Click(g.Skip(10).Take(2)) + ";send ComboNum get_text";
        }, "Battle");
        string combo = Player.After(output, "show Combo");
        Assert.Equal("Combo anim(Type=2)", Player.Line(combo, "Combo"));
        Assert.Equal("ComboNum text=\"3\"", Player.Line(combo, "ComboNum"));
        Assert.Equal(new[] { "1", "2", "1" }, Results(output, "get_text"));
    }

    [Fact]
    public void AJumpMovesTheRigOntoThePlatformUnlessFrozenOrOutOfEnergy()
    {
        using var p = new Player();
        // Nineteen clicks that alternate between Platform#3 (even i) and Platform#4 (odd i).
        var jumps = Enumerable.Range(0, 19).Select(i => "look Platform#" + (3 + i % 2) + ";click");
        // Platform#2 is on FIRE before any jump, so landing there lights the Fire indicator. It
        // then turns to ICE for one second, so the jump to #3 right after fails, and the wait 1.1
        // outlasts the freeze.
        string output = p.Play("send Actor StartBattle;send Platform#2 SetPlatStatu FIRE 30;look Platform#1;click;send Player get_position;"
            + "send Player get_eulerAngles;send Head get_localEulerAngles;show HUD;look Platform#1;click;look Platform#2;click;show Fire;"
            + "send Platform#2 SetPlatStatu ICE 1;look Platform#3;click;send Player get_position;wait 1.1;"
            + string.Join(";", jumps) + ";show JumpEnergy;send Player get_position", "Battle");
        Assert.Equal("(3.4, 0.0, -7.3)", Results(output, "get_position")[0]);
        Assert.Equal("(0.0, 335.0, 0.0)", Results(output, "get_eulerAngles")[0]);
        Assert.Equal("(0.0, 0.0, 0.0)", Results(output, "get_localEulerAngles")[0]);
        string hud = Player.After(output, "show HUD");
        Assert.Equal("JumpEnergy fill=0.95", Player.Line(hud, "JumpEnergy"));
        Assert.Equal("Crystal anim(Type=1)", Player.Line(hud, "Crystal"));
        Assert.Equal("Fire alpha=1.00", Player.After(output, "show Fire").Trim());
        // This is still Platform#2's spot, because the frozen jump did not move the rig.
        Assert.Equal("(6.1, 0.0, -5.1)", Results(output, "get_position")[1]);
        // Jumps: #1, #2, then 18 of the 19 back and forth before the energy runs out.
        Assert.Equal(20, Count(output, "sound: TRANSPORT"));
        Assert.Equal(2, Count(output, "sound: SELFAIL"));
        // Looking down at the platform stood on picks neither it nor the player.
        Assert.DoesNotContain("sound: SELGEM", output);
        Assert.Equal("JumpEnergy fill=0.00", Player.After(output, "show JumpEnergy").Trim());
        // Eighteen jumps succeed; the 18th is i = 17, which is odd, so the rig ends on Platform#4.
        Assert.Equal("(-6.1, 0.0, -5.1)", Results(output, "get_position")[2]);
    }

    [Fact]
    public void ABulletUnderTheGazeIsShotDown()
    {
        using var p = new Player();
        // Bullet(Clone)#2 is the one looked at and clicked. The show before the click must list it
        // tagged BULLET.
        string output = p.Play("send Actor StartBattle;send Actor SpawnNormalBullet 0;show;look Bullet(Clone)#2;click;show Guns;show", "Battle");
        Assert.Contains("Bullet(Clone)#2 tag=BULLET", Player.After(output, "show"));
        // From the last show on, exactly one line starting Bullet(Clone) may remain.
        Assert.Single(output.Substring(output.LastIndexOf("> show")).Split('\n'), l => l.StartsWith("Bullet(Clone)"));
    }

    [Fact]
    public void SwipesUseTheRecoverBuffAndPauseInTheIntroAndTheBattle()
    {
        using var p = new Player();
        // During the intro the script pauses, resumes and clicks Slot#1. Once the battle starts,
        // it takes a hurt, uses RECOVER, spends a second paused, resumes and waits 5 s. It then
        // swipes left again, clicks a gem and swipes right twice.
        string output = p.Play("swipe right;show PausePanel;wait 0.1;swipe left;look Slot#1;click;send Actor StartBattle;"
            + "send Player Hurt 10;swipe left;show Player;wait 1;send HealthText get_text;swipe right;show Head;wait 1;"
            + "swipe left;send HealthText get_text;wait 5;show Player;swipe left;look Slot#1;click;wait 0.1;swipe right;wait 0.1;swipe right;wait 0.5", "Battle");
        Assert.Equal("PausePanel\n  PauseContent", Player.After(output, "show PausePanel").Trim());
        string used = Player.After(output, "show Player");
        Assert.Contains("RecoverEffect", used);
        Assert.Equal("BuffNum0 text=\"0\"", Player.Line(used, "BuffNum0"));
        // Both reads are 93, one after a second of play and one after a second spent paused.
        // Health reaches 100 only after the wait 5.
        Assert.Equal(new[] { "93", "93" }, Results(output, "get_text"));
        string paused = Player.After(output, "show Head");
        Assert.Contains("PausePanel", paused);
        Assert.DoesNotContain("HUD", paused);
        string later = output.Substring(output.LastIndexOf("> show Player"));
        Assert.Equal("HealthText text=\"100\"", Player.Line(later, "HealthText"));
        Assert.DoesNotContain("RecoverEffect", later);
        // The later swipe left finds BuffNum0 at 0, and only one BUFFHEALTH sounds.
        Assert.Equal(1, Count(output, "sound: BUFFHEALTH"));
        Assert.Equal(1, Count(output, "sound: SELFAIL"));
        Assert.Equal(1, Count(output, "sound: SELGEM"));
        // In battle, the first right swipe pauses and the second leaves for LevelSelect.
        Assert.EndsWith("scene: LevelSelect\n", output);
    }

    [Fact]
    public void ShellBlocksDamageClearsTheBurnAndReappliesThePlatformsStatusWhenItEnds()
    {
        using var p = new Player();
        // Having level 3 unlocked opens SHELL (BuffLock1 gone) but not BUILD (BuffLock2 stays).
        p.Save("i MaxUnLockLevel 3");
        // The second swipe down has to come round from RECOVER to SHELL, since the swipe left that
        // follows raises the shell. FIRE and INVISIBLE are set just before, so the shell has a
        // burn to clear.
        string output = p.Play("send Actor StartBattle;show HUD;swipe up;send EnergyIcon GetInteger Type;wait 0.1;swipe down;send EnergyIcon GetInteger Type;"
            + "wait 0.1;swipe down;send PlayerPoint SetPlatStatu FIRE 30;send Player SetStatu INVISIBLE;wait 0.1;swipe left;show Player;send Player Hurt 30;wait 3;send HealthText get_text;"
            + "show HUD;wait 1.2;show Player;wait 2.6;send HealthText get_text", "Battle");
        string hud = Player.After(output, "show HUD");
        Assert.Contains("BuffLock2", hud);
        Assert.DoesNotContain("BuffLock1", hud);
        // Up from RECOVER skips the locked BUILD to SHELL; down from SHELL skips it back to RECOVER.
        Assert.Equal(new[] { "1", "0" }, Results(output, "GetInteger"));
        Assert.Contains("ShellEffect", Player.After(output, "show Player"));
        Assert.Equal(1, Count(output, "sound: BUFFSHELL"));
        Assert.Equal(new[] { "95", "89" }, Results(output, "get_text"));
        // The shell also turns the burn and dirt indicators off and wipes the dirt away.
        string shelled = Player.After(output[output.LastIndexOf("> show HUD")..], "show HUD");
        Assert.Equal(new[] { "Fire alpha=0.20", "Dirty alpha=0.20", "" }, new[] { "Fire", "Dirty", "Dirt" }.Select(n => Player.Line(shelled, n)));
        Assert.DoesNotContain("ShellEffect", output.Substring(output.LastIndexOf("> show Player")));
        // One ONFIRE sounds when the platform burns and another when its status is reapplied after
        // the shell ends.
        Assert.Equal(2, Count(output, "sound: ONFIRE"));
    }

    [Fact]
    public void BuildSlowsTimeAndChargesOneAGemWhileItLastsTwoAfterAndDropsTheOvershoot()
    {
        using var p = new Player();
        // Having level 5 unlocked opens BUILD, so a single swipe up selects it.
        p.Save("i MaxUnLockLevel 5");
        // Each CollectGem send credits one gem of a colour directly, without clicking slots.
        string collect = "send Player CollectGem YELLOW;";
        string output = p.Play("send Actor StartBattle;swipe up;wait 0.1;swipe left;show Player;" + collect
            + "send Player CollectGem RED;send EnergyBar get_localScale;wait 4;show UISounds(Clone);send Head get_fieldOfView;wait 11;" + collect + collect + collect
            + "send EnergyBar get_localScale;" + collect + "send EnergyBar get_localScale;show BuffNum2;send Head get_fieldOfView", "Battle");
        string used = Player.After(output, "show Player");
        Assert.Equal("EnergyIcon anim(Type=2)", Player.Line(used, "EnergyIcon"));
        Assert.Contains("BuildEffect", used);
        Assert.Contains("CrystalLock", used);
        // At a fifth of the speed its 3 s last longer than 4 s.
        Assert.Equal(1, Count(output, "sound: BUFFBUILD"));
        Assert.DoesNotContain("sound: BUFFBUILD_END", output.Substring(0, output.IndexOf("> show UISounds")));
        Assert.Equal(1, Count(output, "sound: BUFFBUILD_END"));
        // The field of view is 80 while time is slowed and 96 once BUILD has ended.
        Assert.Equal(new[] { "80", "96" }, Results(output, "get_fieldOfView"));
        // Two gems during BUILD give 0.1. After it, three YELLOW raise the bar to 0.9, and the
        // fourth overflows it, adding one BUILD charge and leaving 0.0 rather than the excess.
        Assert.Equal(new[] { "(0.1, 1.0, 1.0)", "(0.9, 1.0, 1.0)", "(0.0, 1.0, 1.0)" }, Results(output, "get_localScale"));
        Assert.Equal("BuffNum2 text=\"1\"", Player.After(output, "show BuffNum2").Trim());
    }

    /// <summary>
    /// Clears the level 0 boss at once: 11 pairs in one chain, of which the result counts the first 10
    /// (the winning pair's combo comes after GameEnd); no buff charged (its YELLOW gives 4 of 8).
    /// </summary>
    static string Win(Player p, string then) => p.Play(Intro, shown => Click(Pairs(shown)) + ";" + then, "Battle");

    [Fact]
    public void TheLastPairWinsScoresTheLevelAndOpensTheNext()
    {
        using var p = new Player();
        // The score is read once while still counting and once after a click. The swipe right
        // afterwards leaves for LevelSelect.
        string output = Win(p, "show Panels;show Actor;wait 0.6;send Score get_text;click;wait 0.1;send Score get_text;show WinPanel;prefs;swipe right;wait 0.5;show");
        string panels = Player.After(output, "show Panels");
        Assert.Equal("Score text=\"0\"", Player.Line(panels, "Score"));
        Assert.Equal("Actor anim(BeDead=True, Skill=100)", Player.Line(Player.After(output, "show Actor"), "Actor"));
        string[] score = Results(output, "get_text");
        // Read 0.6 s after the win, the counting score is a positive multiple of 11 below the
        // final 842.
        Assert.True(int.Parse(score[0]) % 11 == 0 && int.Parse(score[0]) is > 0 and < 842, score[0]);
        Assert.Equal("842", score[1]);
        string win = Player.After(output, "show WinPanel");
        // Each expected line is looked up by its first word, which is the element's name.
        foreach (string line in new[] { "Class fill=1.00 sprite=Easy", "Star1 fill=1.00", "Star2 fill=1.00", "Time text=\"0'1''\"", "TargetTime text=\"2'0''\"",
            "MaxCombo text=\"10\"", "TargetMaxCombo text=\"5\"", "TotalCombo text=\"9\"", "TargetTotalCombo text=\"10\"", "Buffs text=\"0\"",
            "TargetBuffs text=\"2\"", "Score text=\"842\"", "RefreshPoints text=\"2\"" })
            Assert.Equal(line, Player.Line(win, line.Split(' ')[0]));
        // Two of the three stars are earned, the same 2 that prefs stores as LevelStar0.
        Assert.DoesNotContain("Star3", win);
        string prefs = Player.After(output, "prefs");
        foreach (string line in new[] { "Level0 = 2", "LevelStar0 = 2", "TotalStar = 2", "LeftStar = 2", "MaxUnLockLevel = 1", "Level1 = 1", "RereshPoint = 2" })
            Assert.Contains(line + "\n", prefs);
        Assert.DoesNotContain("Buffer1", prefs);
        Assert.Contains("scene: LevelSelect", output);
        Assert.DoesNotContain("BattleBGM", Player.After(output, "show"));
    }

    [Fact]
    public void StarsAreAddedOnlyWhenTheBestIsBeatenAndAWinOpensOneLevel()
    {
        using var best = new Player();
        // The stored best for level 0 is 3 stars, above the 2 this win earns, so the star totals
        // stay put. Refresh points still rise by 2 (4 → 6).
        best.Save("i LevelStar0 3;i TotalStar 5;i LeftStar 1;i RereshPoint 4;i MaxUnLockLevel 0;i Level0 2");
        string kept = Player.After(Win(best, "prefs"), "prefs");
        foreach (string line in new[] { "LevelStar0 = 3", "TotalStar = 5", "LeftStar = 1", "RereshPoint = 6", "MaxUnLockLevel = 0" })
            Assert.Contains(line + "\n", kept);

        using var beaten = new Player();
        // The best was 1 star, so the 2-star win adds only the difference of 1: TotalStar goes 10
        // → 11 and LeftStar 3 → 4. Unlocking moves from 1 to 2.
        beaten.Save("i LevelStar0 1;i TotalStar 10;i LeftStar 3;i MaxUnLockLevel 1;i Level0 2;i Level1 2");
        string raised = Player.After(Win(beaten, "prefs"), "prefs");
        foreach (string line in new[] { "LevelStar0 = 2", "TotalStar = 11", "LeftStar = 4", "MaxUnLockLevel = 2", "Level2 = 1", "Buffer1 = 1" })
            Assert.Contains(line + "\n", raised);
        // Only one level opens, so no Level3 key appears.
        Assert.DoesNotContain("Level3 =", raised);
        Assert.DoesNotContain("Buffer2", raised);
    }

    [Fact]
    public void AtNoHealthTheBattleIsLostAndASwipeAfterASecondReplays()
    {
        using var p = new Player();
        // The swipe left straight after the loss comes within a second and does nothing; the one
        // after wait 1.1 replays.
        string output = p.Play("send Actor StartBattle;send Player Hurt 100;show Head;swipe left;wait 1.1;swipe left;wait 0.5;show", "Battle");
        string lost = Player.After(output, "show Head");
        Assert.Contains("LosePanel", lost);
        Assert.DoesNotContain("HUD", lost);
        Assert.Equal(1, Count(output, "sound: LOSE"));
        // One Battle load is for entering and one for the replay.
        Assert.Equal(2, Count(output, "scene: Battle"));
        string again = Player.After(output, "show");
        Assert.Equal("HealthText text=\"100\"", Player.Line(again, "HealthText"));
        // The replayed scene holds a single music object.
        Assert.Single(again.Split('\n'), l => l == "BattleBGM(Clone)");
    }
}

/// <summary>
/// Joins the in-process collection, whose tests xUnit does not run in parallel with one another.
/// This test writes static InGameData fields and GameContrl's static instance.
/// </summary>
[Collection("in-process")]
public class BattleRulesTests
{
    [Fact]
    public void HurtIsMultipliedForTheClassAndTheShellBlocksAllButWhatIgnoresIt()
    {
        // Before creating the Player's Actors, the factory wires a Head with a UI and a
        // GameContrl. It registers that GameContrl in its private static field through reflection,
        // and gives the sound manager one sound for each UISoundType name.
        Actors player = Engine.MakePrefab(() =>
        {
            GameObject head = new GameObject("Head");
            VRUIIngame ui = head.AddComponent<VRUIIngame>();
            Build.Set(ui, "m_HealthBar", Build.Image("HealthBar", head.transform, Vector3.zero));
            Build.Set(ui, "m_HealthText", Build.Text("HealthText", head.transform, Vector3.zero));
            GameContrl game = head.AddComponent<GameContrl>();
            Build.Set(game, "uiIngame", ui);
            typeof(GameContrl).GetField("_gameCrl", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, game);
            InGameData.uiSoundManager = new GameObject("UISounds").AddComponent<UISoundManager>();
            InGameData.uiSoundManager.sounds = Enum.GetNames(typeof(UISoundType)).Select(n => Build.Sound(n, null)).ToArray();
            return new GameObject("Player").AddComponent<Actors>();
        });
        InGameData.hurtMultiply = 1.6f;
        // With the 1.6 multiplier, a hit of 10 becomes 16; the later asserts count down from the
        // resulting 84.
        player.Hurt(10);
        Assert.Equal(84, player._Health, 3);
        ((float[])typeof(Actors).GetField("buffsTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player))[(int)EActorBuffer.SHELL] = 1;
        // While shelled, a plain hit leaves health at 84.
        player.Hurt(10);
        Assert.Equal(84, player._Health, 3);
        // The true argument gets past the shell and costs another 16, taking health from 84 to 68.
        player.Hurt(10, true);
        Assert.Equal(68, player._Health, 3);
        // Both statics go back to 1 and null, so later tests in the same process do not inherit
        // them.
        InGameData.hurtMultiply = 1;
        InGameData.uiSoundManager = null;
    }
}
