/*
 * Runs in-process checks of localization and level scoring against the game's shipped config.
 * Every test here is in the "in-process" collection, so they run one at a time over shared static
 * state such as the language and InGameData.curMonsterClass. Before any test runs, a module
 * initializer sets UNITY_PERSISTENT_DATA_PATH to a fresh folder for this run and deletes that
 * folder when the process exits.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>In-process tests of the project's own rules; they share static game state, so they run one at a time.</summary>
[CollectionDefinition("in-process", DisableParallelization = true)]
public class InProcess
{
    /// <summary>In-process tests keep their PlayerPrefs in a temporary folder of this test run.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SaveInATemporaryFolder()
    {
        // A new GUID per run keeps runs from sharing saved prefs; the "N" format gives 32 hex
        // digits with no hyphens.
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        // Deletion is recursive and guarded by Exists, since a run may never have written into the
        // folder.
        System.AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
    }
}

[Collection("in-process")]
public class BuildTests
{
    [Fact]
    public void LocalizationSwitchesToChineseAndBackAndGivesUnknownKeysBack()
    {
        LocalizationText.SetLanguage("CN");
        Assert.Equal("CN", LocalizationText.GetLanguage());
        Assert.Equal("开始", LocalizationText.GetText("start"));
        LocalizationText.SetLanguage("EN");
        Assert.Equal("Start", LocalizationText.GetText("start"));
        // An unknown key comes back unchanged rather than as null or empty.
        Assert.Equal("no.such.key", LocalizationText.GetText("no.such.key"));
    }

    /// <summary>
    /// curMonsterClass is global state that must be set before scoring; the refresh points
    /// differing per class in the theory below show that it is read. The class set here stays in
    /// place for later in-process tests.
    /// </summary>
    static LevelResult Result(MONSTERCLASS cls, int time, int maxCombo, int totalCombo, int buffs)
    {
        InGameData.curMonsterClass = cls;
        LevelInfo info = Resources.Load("Config/LevelInfo", typeof(LevelInfo)) as LevelInfo;
        return info.CacuLevelClass(0, time, maxCombo, totalCombo, buffs);
    }

    [Theory]
    [InlineData(MONSTERCLASS.EASY, 3)]
    [InlineData(MONSTERCLASS.NORMAL, 6)]
    [InlineData(MONSTERCLASS.HARD, 9)]
    public void ShippedLevelInfoScoresATopRunPerClass(MONSTERCLASS cls, int refresh)
    {
        LevelResult r = Result(cls, 60, 6, 12, 3);
        // The four parts sum to 1217 for every class, so in this run the class changes only the
        // refresh points.
        Assert.Equal(305 + 300 + 300 + 312, r.totalScore);
        Assert.Equal(3, r.m_LevelClass);
        Assert.Equal(refresh, r.m_GetRefreshPoint);
    }

    [Fact]
    public void ATotalEqualToAThresholdFallsToTheLowerClass()
    {
        // Time 120, max combo 5, total combo 4 and no buffs total exactly 600, which gives class
        // 1; one more total combo gives class 2, so reaching a threshold exactly does not lift the
        // class.
        LevelResult at = Result(MONSTERCLASS.EASY, 120, 5, 4, 0);
        Assert.Equal(600, at.totalScore);
        Assert.Equal(1, at.m_LevelClass);
        Assert.Equal(2, Result(MONSTERCLASS.EASY, 120, 5, 5, 0).m_LevelClass);
    }
}
