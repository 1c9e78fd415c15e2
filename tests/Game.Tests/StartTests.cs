/*
 * Drives the start screen end to end through Player, which runs the example as a separate process
 * and returns its echoed output. Each StartTests case gets its own save folder. `--clear-data`
 * starts from an empty profile, while Save seeds one beforehand. Assertions slice that output with
 * After and Line. TitleRulesTests instead builds UI objects directly and calls UI_OpenScene in the
 * test's own process.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunWritesTheDefaultProfile()
    {
        using var p = new Player();
        string prefs = Player.After(p.Play("prefs", "--clear-data"), "prefs");
        foreach (string line in new[] { "FirstRun = 0", "LevelLanguage = EN", "TotalStar = 0", "LeftStar = 0", "RereshPoint = 0",
            "Level0 = 1", "Level19 = 0", "LevelStar19 = 0", "LevelStar2_19 = 0", "LevelStar3_19 = 0", "BufferNumLevel2 = 0",
            "BufferTimeLevel2 = 0", "ExPlayLevel = 0", "MaxUnLockLevel = 0" })
            Assert.Contains(line + "\n", prefs);
        // Per-level keys are expected for Level0 through Level19 only, so a Level20 key fails the
        // test.
        Assert.DoesNotContain("Level20 =", prefs);
    }

    [Fact]
    public void CheatOpensEveryLevelAfterTheDefaults()
    {
        using var p = new Player();
        string prefs = Player.After(p.Play("prefs", "--clear-data", "--cheat"), "prefs");
        // With `--cheat`, LevelStar19 becomes 3 while LevelStar2_19 stays 0, so only the first
        // star key per level is raised.
        foreach (string line in new[] { "Level0 = 1", "Level19 = 1", "LevelStar19 = 3", "LevelStar2_19 = 0", "MaxUnLockLevel = 30",
            "TotalStar = 60", "LeftStar = 20", "RereshPoint = 90", "FirstRun = 0" })
            Assert.Contains(line + "\n", prefs);
    }

    [Fact]
    public void ExistingKeysAreKeptAndTheSavedLanguageApplies()
    {
        using var p = new Player();
        p.Save("i TotalStar 7;s LevelLanguage CN");
        string output = p.Play("show TitleCanvas;prefs");
        Assert.Contains("TotalStar = 7\n", output);
        Assert.Contains("Level0 = 1\n", output);
        Assert.Equal("Title text=\"宝石猎人\"", Player.Line(output, "Title"));
    }

    [Fact]
    public void TitleTextsShowInTheDefaultLanguage()
    {
        using var p = new Player();
        string shown = p.Play("show TitleCanvas", "--clear-data");
        Assert.Equal("Title text=\"Gem Hunter\"", Player.Line(shown, "Title"));
        Assert.Equal("StartText text=\"Start\"", Player.Line(shown, "StartText"));
        Assert.Equal("LanguageText text=\"Language\"", Player.Line(shown, "LanguageText"));
    }

    [Fact]
    public void LanguagePanelSavesChineseAndBlocksTheTitleButtonsMeanwhile()
    {
        using var p = new Player();
        string output = p.Play("look LanguageButton;click;show TitleCanvas;look StartButton;click;wait 0.5;look CN;click;show LanguagePanel;look OK;click;show TitleCanvas;prefs");
        string open = Player.After(output, "show TitleCanvas");
        Assert.Equal("StartButton fill=1.00", Player.Line(open, "StartButton"));
        Assert.Contains("OK layer=VRButton", open);
        Assert.DoesNotContain("scene: LevelSelect", output);
        string closed = output.Substring(output.LastIndexOf("> show TitleCanvas"));
        Assert.Equal("Title text=\"宝石猎人\"", Player.Line(closed, "Title"));
        Assert.Equal("StartButton layer=VRButton fill=1.00", Player.Line(closed, "StartButton"));
        Assert.DoesNotContain("LanguagePanel", closed);
        Assert.Contains("LevelLanguage = CN\n", closed);
        // A second Play on the same Player reuses its folder, so the saved language must load in a
        // new process.
        Assert.Equal("Title text=\"宝石猎人\"", Player.Line(p.Play("show Title"), "Title"));
    }

    [Fact]
    public void StartFadesIntoTheHallKeepingOneMusicAndOneSoundSet()
    {
        using var p = new Player();
        // At 0.1 s the fade is still running, so its alpha prints as "0.…"; by the later 0.5 s
        // wait the LevelSelect scene has loaded.
        string output = p.Play("look StartButton;click;wait 0.1;show FadeCanvas;wait 0.5;show", "--clear-data");
        Assert.StartsWith("FadeCanvas alpha=0.", Player.After(output, "show FadeCanvas").Trim());
        string hall = Player.After(output, "show");
        Assert.Contains("scene: LevelSelect", output);
        Assert.Single(hall.Split('\n'), l => l == "HallBGM(Clone)");
        Assert.Single(hall.Split('\n'), l => l == "UISounds(Clone)");
    }

    [Fact]
    public void GazeClicksWithin60msCountOnce()
    {
        using var p = new Player();
        // Two clicks with no wait fall inside 60 ms and give one sound; a 0.1 s gap gives two.
        string twice = p.Play("look StartButton;click;click");
        Assert.Single(twice.Split('\n'), l => l == "sound: CLICK");
        string apart = p.Play("look StartButton;click;wait 0.1;click");
        Assert.Equal(2, apart.Split('\n').Count(l => l == "sound: CLICK"));
    }
}

/// <summary>
/// Tests in one xUnit collection never run in parallel with each other.
/// </summary>
[Collection("in-process")]
public class TitleRulesTests
{
    [Fact]
    public void CheckLanguageTakesTheFirstToggleThatIsOn()
    {
        Toggle Lang(string name, bool on) { Toggle t = new GameObject(name).AddComponent<Toggle>(); t.isOn = on; return t; }
        UI_OpenScene ui = new GameObject("Head").AddComponent<UI_OpenScene>();
        ui.langToggles = new[] { Lang("EN", false), Lang("CN", true), Lang("XX", true) };
        ui.CheckLanguage();
        // languageType is private, so reflection reads it; XX is also on but comes after CN.
        Assert.Equal("CN", typeof(UI_OpenScene).GetField("languageType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui));
    }
}
