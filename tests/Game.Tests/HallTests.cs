/*
 * Checks the level-select hall by seeding saved prefs, playing command scripts through a Player
 * and matching the printed transcript. Hall turns the shared Save string plus any extra entries
 * into "i key value" commands, one per integer pref. Classes reads the difficulty each arrow marks
 * from its position, Last and Player.After slice out what a command printed, and Lines trims
 * indentation so nested hierarchy dumps compare as flat runs of lines. HallInProcessTests instead
 * boots Main inside this process, reads scene and InGameData state directly, and restores prefs
 * and output afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HallTests
{
    /// <summary>From the title into the hall, as a player does.</summary>
    public const string Enter = "look StartButton;click;wait 1;";

    /// <summary>Page 0: level 1 passed with 6 stars, level 2 passed with 3, level 3 open with none, the
    /// rest locked; 9 stars, none spent; 3 refresh points; level 2 is the open one.</summary>
    const string Save = "FirstRun 1;TotalStar 9;LeftStar 9;RereshPoint 3;MaxUnLockLevel 2;Level0 2;LevelStar0 3;LevelStar2_0 3;Level1 2;LevelStar1 3;Level2 1";

    public static Player Hall(string extra = "")
    {
        var p = new Player();
        // Empty entries are dropped so an empty extra adds no bare "i " command; for example,
        // extra "LeftStar 2" appends "i LeftStar 2" after the Save entries.
        p.Save(string.Join(";", (Save + ";" + extra).Split(';', StringSplitOptions.RemoveEmptyEntries).Select(kv => "i " + kv)));
        return p;
    }

    /// <summary>What the last such command printed.</summary>
    static string Last(string output, string command) => Player.After(output.Substring(output.LastIndexOf("> " + command + "\n")), command);

    /// <summary>The classes the class arrows were seen on (at the EASY, NORMAL or HARD lock), in order.</summary>
    static string[] Classes(string output) => output.Split('\n').Where(l => l.StartsWith("get_localPosition = (")).Select(l =>
        l.Contains("(-0.4, -0.5,") ? "EASY" : l.Contains("(0.0, -0.5,") ? "NORMAL" : l.Contains("(0.4, -0.5,") ? "HARD" : l).ToArray();

    /// <summary>
    /// Trimming each line removes the hierarchy indentation, so expected runs of lines match at any
    /// depth.
    /// </summary>
    static string Lines(string output) => string.Join("\n", output.Split('\n').Select(l => l.Trim()));

    [Fact]
    public void LevelPageShowsNumbersStarsLocksAndClasses()
    {
        // An extra star key for level 23 shows that level 3's bars do not read another level's
        // key.
        using var p = Hall("LevelStar22 3"); // level 23's stars, which are not level 3's
        string o = p.Play(Enter + "show LevelPanel;send ClassArrow#1 get_localPosition;send ClassArrow#2 get_localPosition;send ClassArrow#3 get_localPosition");
        string page = Lines(Player.After(o, "show LevelPanel"));
        Assert.Contains("Level#1 layer=VRButton\nPlatform#1\nHeadIcon#1\nClassStone#1 fill=1.00\nLevelNum#1 text=\"Level 01\"\nUnlockNum#1 text=\"0\"\n"
            + "StarBar#1 fill=1.00 sprite=star3\nStarBar#2 fill=1.00 sprite=star3\nStarBar#3 fill=1.00 sprite=star0\nClassArrow#1\nClassButton#1", page);
        Assert.Contains("StarBar#4 fill=1.00 sprite=star3\nStarBar#5 fill=1.00 sprite=star0\nStarBar#6 fill=1.00 sprite=star0\nClassLock#1\nClassArrow#2\nClassButton#2", page);
        Assert.Contains("StarBar#7 fill=1.00 sprite=star0", page);
        // Level 3 has no stars, so two class locks show before its arrow; levels 1 to 3 are the
        // open ones, and each has one arrow.
        Assert.Contains("StarBar#9 fill=1.00 sprite=star0\nClassLock#2\nClassLock#3\nClassArrow#3\nLevel#4", page);
        // Locked: level 4 needs 6 stars (9 are had), so an earlier level blocks it; level 6 needs 10.
        Assert.Contains("UnlockNum#4 text=\"6\"\nStarBar#10 fill=1.00 sprite=star0\nStarBar#11 fill=1.00 sprite=star0\nStarBar#12 fill=1.00 sprite=star0\nLockPanel#1\nLockReason2#1\nLevel#5", page);
        // Level 6 needs 10 stars with 9 had, so its lock shows LockReason1, whereas level 4 shows
        // LockReason2.
        Assert.Contains("LockPanel#3\nLockReason1#1\nLevel#7", page);
        Assert.Contains("LevelNum#10 text=\"Level 10\"", page);
        Assert.Equal(3, page.Split('\n').Count(l => l.StartsWith("ClassArrow")));
        // The arrows sit at HARD, NORMAL and EASY for levels with six, three and no stars.
        Assert.Equal(new[] { "HARD", "NORMAL", "EASY" }, Classes(o));
    }

    [Fact]
    public void SwipesAndArrowsTurnPagesAndStopAtBothEnds()
    {
        using var p = Hall();
        string o = p.Play(Enter + "swipe right;wait 0.1;swipe left;show LevelNum#1;show LockPanel#1;send PageDot#1 get_color;send PageDot#2 get_color;"
            + "wait 0.1;swipe left;look PrevButton;click;show LevelNum#1;send PageDot#1 get_color");
        // On page 0 a right swipe plays CLICK and then CLICKFAIL, so paging stops at the first
        // page.
        Assert.Equal("sound: CLICK\nsound: CLICKFAIL\n", Player.After(o, "swipe right"));
        Assert.Equal("sound: CLICK\n", Player.After(o, "swipe left"));
        Assert.Contains("LevelNum#1 text=\"Level 11\"", Player.After(o, "show LevelNum#1"));
        Assert.Contains("LockReason1", Player.After(o, "show LockPanel#1"));
        // The inactive page dot is black at 0.4 alpha and the current one is opaque white.
        Assert.Contains("RGBA(0.000, 0.000, 0.000, 0.400)", Player.After(o, "send PageDot#1 get_color"));
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.000)", Player.After(o, "send PageDot#2 get_color"));
        // A second left swipe fails the same way, so page 1 is the last page.
        Assert.Equal("sound: CLICK\nsound: CLICKFAIL\n", Last(o, "swipe left"));
        Assert.Contains("LevelNum#1 text=\"Level 01\"", Last(o, "show LevelNum#1"));
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.000)", Last(o, "send PageDot#1 get_color"));
    }

    [Fact]
    public void BootedDirectlyTheHallSoundsItsGazeClicksAndSwipes()
    {
        using var p = Hall();
        // Booting LevelSelect directly skips the title, yet the gaze, click and swipe sounds still
        // play; Level#4 is locked, so its click fails.
        string o = p.Play("look Level#4;click;wait 0.1;swipe left", "LevelSelect");
        Assert.Equal("sound: ONOVER\n", Player.After(o, "look Level#4"));
        Assert.Equal("sound: CLICKFAIL\n", Player.After(o, "click"));
        Assert.Equal("sound: CLICK\n", Player.After(o, "swipe left"));
    }

    [Fact]
    public void TheClassButtonCyclesTheClassesTheStarsOpen()
    {
        using var p = Hall();
        const string Arrow1 = "send ClassArrow#1 get_localPosition;", Arrow2 = "send ClassArrow#2 get_localPosition;";
        string o = p.Play(Enter + "look ClassButton#1;click;" + Arrow1 + "wait 0.1;click;" + Arrow1 + "wait 0.1;click;" + Arrow1
            + "look ClassButton#2;click;" + Arrow2 + "wait 0.1;click;" + Arrow2 + "send Level#3 SwitchCurClass;send ClassArrow#3 get_localPosition");
        // 6 stars: HARD → EASY → NORMAL → HARD; 3 stars: NORMAL → EASY → NORMAL; none: stays EASY.
        Assert.Equal(new[] { "EASY", "NORMAL", "HARD", "EASY", "NORMAL", "EASY" }, Classes(o));
        Assert.Equal("sound: CLICK\nsound: CLICK\n", Last(o, "click"));
    }

    [Fact]
    public void AnOpenLevelFadesIntoBattleAndALockedOneRefuses()
    {
        using var p = Hall();
        // Level#4 is locked and Level#3 is open: the refused click leaves no scene change, while
        // the accepted one shows the fade partway through and then loads Battle exactly once.
        string o = p.Play(Enter + "look Level#4;click;wait 0.5;look Level#3;click;wait 0.1;show FadeCanvas;wait 0.5;show");
        Assert.Equal("sound: CLICKFAIL\n", Player.After(o.Substring(o.IndexOf("> look Level#4")), "click"));
        Assert.Contains("sound: CLICK\n", Last(o, "click"));
        Assert.StartsWith("FadeCanvas alpha=0.", Player.After(o, "show FadeCanvas").Trim());
        Assert.Single(o.Split('\n'), l => l == "scene: Battle");
        Assert.DoesNotContain("scene: Battle", o.Substring(0, o.IndexOf("> look Level#3")));
        // The hall music does not carry over into Battle.
        Assert.DoesNotContain("HallBGM(Clone)", Last(o, "show"));
    }

    [Fact]
    public void UpgradesSpendStarsAndTooFewShowTheNoticeAtThatButton()
    {
        using var p = Hall();
        // One time upgrade and two count upgrades are bought, and a third count click with too few
        // stars left must show StarLack beside that button.
        string o = p.Play(Enter + "show BuffPanel;send TimeEnergy#1 get_localScale;look TimeUp#1;click;wait 0.1;look NumUp#1;click;wait 0.1;click;wait 0.1;click;"
            + "show BuffPanel;send NumEnergy#1 get_localScale;prefs");
        string before = Lines(Player.After(o, "show BuffPanel"));
        Assert.Contains("TotalStar text=\"9\"\nLeftStar text=\"9\"\nRefreshPoint text=\"3\"\nNeedRefreshPoint text=\"0\"\nBuffRow#1\nTimeNow#1 text=\"5'\"\nTimeNext#1 text=\"6'\"\n", before);
        Assert.Contains("TimeCost#1 text=\"x2\"\nTimeUp#1 layer=VRButton fill=1.00\nNumNow#1 text=\"1\"\nNumNext#1 text=\"2\"\n", before);
        // Row 2 opens at level 2, which has no first-class stars yet; row 3 opens at level 4.
        Assert.Contains("NumCost#2 text=\"x3\"\nNumUp#2 fill=1.00\nLockMask#1\nBuffRow#3", before);
        Assert.Contains("NumUp#3 fill=1.00\nLockMask#2\nResetButton", before);
        // With no time upgrades bought, the time energy bar's x scale is 0.
        Assert.Equal("get_localScale = (0.0, 1.0, 1.0)\n", Player.After(o, "send TimeEnergy#1 get_localScale"));
        // 9 - 2 (time 1) - 2 (count 1) - 4 (count 2) = 1 left; count 3 costs 6.
        string after = Lines(Last(o, "show BuffPanel"));
        Assert.Contains("LeftStar text=\"1\"\nRefreshPoint text=\"3\"\nNeedRefreshPoint text=\"4\"\nBuffRow#1\nTimeNow#1 text=\"6'\"\nTimeNext#1 text=\"7'\"", after);
        Assert.Contains("NumNow#1 text=\"3\"\nNumNext#1 text=\"4\"\nNumArrow#1 fill=1.00\nNumEnergy#1 fill=1.00\nNumCost#1 text=\"x6\"\nNumUp#1 layer=VRButton fill=1.00\nStarLack text=", after);
        Assert.Equal("get_localScale = (0.7, 1.0, 1.0)\n", Player.After(o, "send NumEnergy#1 get_localScale"));
        // prefs prints the saved values: the stars left and each upgrade's stage for row 0.
        foreach (string line in new[] { "LeftStar = 1", "BufferTimeLevel0 = 1", "BufferNumLevel0 = 2" }) Assert.Contains(line + "\n", o);
    }

    [Fact]
    public void AResetCostsHalfTheSpentStarsRoundedDownAndGivesThemAllBack()
    {
        // With 9 stars in total and 2 left, 7 are spent, so a reset needs 7 / 2 = 3 refresh
        // points, rounded down, which uses all 3 saved points.
        using var p = Hall("LeftStar 2;BufferTimeLevel0 2;BufferNumLevel0 1");
        // After the reset, one time upgrade costs 2 of the 9 stars, leaving 7; the next reset
        // needs 2 / 2 = 1 point with none left, so RPointLack shows and LeftStar stays 7.
        string o = p.Play(Enter + "show NeedRefreshPoint;look ResetButton;click;wait 0.1;show BuffRow#1;prefs;look TimeUp#1;click;look ResetButton;click;show BuffPanel;prefs");
        Assert.Contains("text=\"3\"", Player.After(o, "show NeedRefreshPoint"));
        Assert.Contains("TimeNow#1 text=\"5'\"", Player.After(o, "show BuffRow#1"));
        foreach (string line in new[] { "LeftStar = 9", "RereshPoint = 0", "BufferTimeLevel0 = 0", "BufferNumLevel0 = 0" })
            Assert.Contains(line + "\n", Player.After(o, "prefs"));
        string lack = Lines(Last(o, "show BuffPanel"));
        Assert.Contains("LeftStar text=\"7\"\nRefreshPoint text=\"0\"\nNeedRefreshPoint text=\"1\"", lack);
        Assert.Contains("ResetButton layer=VRButton fill=1.00\nRPointLack text=", lack);
        Assert.Contains("LeftStar = 7\n", Last(o, "prefs"));
    }

    [Fact]
    public void SwipesAndButtonsMoveBetweenStatesOncePerSecondAndNotWhileFading()
    {
        using var p = Hall();
        // Each show HallUI prints the hall animator's IsUp and State. The script mixes moves
        // spaced 1 s apart with moves closer together or during the start fade, and ends by
        // setting the state directly through SetAnimState 0.
        string o = p.Play("look StartButton;click;wait 0.3;swipe up;wait 0.5;show HallUI;swipe down;wait 0.1;swipe up;show HallUI;"
            + "wait 1;swipe up;show HallUI;wait 1;look UpButton;click;show HallUI;wait 1;swipe up;wait 1;look DownButton;click;show HallUI;"
            + "send HallUI SetAnimState 0;show HallUI");
        string[] states = o.Split('\n').Where(l => l.StartsWith("HallUI")).ToArray();
        Assert.Equal(new[] { "HallUI anim(State=1)", "HallUI anim(State=2)", "HallUI anim(IsUp=False, State=1)",
            "HallUI anim(IsUp=False, State=0)", "HallUI anim(IsUp=True, State=1)", "HallUI anim(IsUp=True, State=0)" }, states);
    }

    [Fact]
    public void TheFirstRunOpensHelpWhoseSwipesTurnPagesClampedAtBothEnds()
    {
        using var p = new Player();
        // --clear-data starts with no save, so the hall opens on help (State 2) and FirstRun 1 is
        // then saved.
        string o = p.Play(Enter + "show HallUI;prefs;wait 1;swipe right;show HelpPanel;swipe left;swipe left;show HelpPanel;"
            + "swipe left;show HelpPanel;send HelpDot#1 get_color;send HelpDot#3 get_color", "--clear-data");
        Assert.StartsWith("HallUI anim(State=2)\n", Player.After(o, "show HallUI"));
        Assert.Contains("FirstRun = 1\n", o);
        // Help pages print as two spaces, "Help" and one digit, seven characters in all, which
        // picks them out of the dumps. A right swipe stays on page 0, two left swipes reach page
        // 2, and a third left swipe stays there.
        string[] pages = o.Split('\n').Where(l => l.Length == 7 && l.StartsWith("  Help")).ToArray();
        Assert.Equal(new[] { "  Help0", "  Help2", "  Help2" }, pages);
        Assert.Contains("RGBA(0.000, 0.000, 0.000, 0.400)", Player.After(o, "send HelpDot#1 get_color"));
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.000)", Player.After(o, "send HelpDot#3 get_color"));
    }

    [Fact]
    public void TheStoreAddsNothingUnpaidAndHomeKeepsOneMusicAndOneSoundSet()
    {
        using var p = Hall();
        // BuyButton leaves the refresh points at 3 in both the display and prefs; HomeButton
        // returns to Main, where the scene must hold exactly one music object and one sound
        // object.
        string o = p.Play(Enter + "look BuyButton;click;show RefreshPoint;prefs;look HomeButton;click;wait 0.5;show");
        Assert.Contains("RefreshPoint text=\"3\"", Player.After(o, "show RefreshPoint"));
        Assert.Contains("RereshPoint = 3\n", Player.After(o, "prefs"));
        Assert.Contains("scene: Main", Last(o, "click"));
        string home = Last(o, "show");
        Assert.Single(home.Split('\n'), l => l == "HallBGM(Clone)");
        Assert.Single(home.Split('\n'), l => l == "UISounds(Clone)");
        Assert.Contains("  StartButton layer=VRButton", home);
    }

    [Fact]
    public void AtTheTopStageTheUpgradeButtonMakesWayAndNothingIsSpent()
    {
        // Stages 4 for time and 3 for count are the top stages, so both rows show a next value of
        // 0, a cost of x0 and a Max mark.
        using var p = Hall("BufferTimeLevel0 4;BufferNumLevel0 3");
        // The upgrades are requested directly on Head, bypassing the button, and the stars and
        // stages are still expected to stay unchanged.
        string o = p.Play(Enter + "show BuffRow#1;send TimeNext#1 get_color;send Head UpGradeBuff 00;send Head UpGradeBuff 01;show LeftStar;prefs");
        string row = Lines(Player.After(o, "show BuffRow#1"));
        Assert.Contains("TimeNow#1 text=\"10'\"\nTimeNext#1 text=\"0'\"\nTimeArrow#1 fill=1.00\nTimeEnergy#1 fill=1.00\nTimeCost#1 text=\"x0\"\nTimeMax fill=1.00\n", row);
        Assert.Contains("NumNow#1 text=\"4\"\nNumNext#1 text=\"0\"\nNumArrow#1 fill=1.00\nNumEnergy#1 fill=1.00\nNumCost#1 text=\"x0\"\nNumMax fill=1.00", row);
        // At the top stage the next-stage text is fully transparent.
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 0.000)", Player.After(o, "send TimeNext#1 get_color"));
        Assert.Contains("LeftStar text=\"9\"", Player.After(o, "show LeftStar"));
        foreach (string line in new[] { "LeftStar = 9", "BufferTimeLevel0 = 4", "BufferNumLevel0 = 3" }) Assert.Contains(line + "\n", o);
    }
}

[Collection("in-process")]
public class HallInProcessTests
{
    [Fact]
    public void TheSavedPageOpensAndAClickedSlotGoesToBattleWithItsLevelAndClass()
    {
        // Engine output is captured so that any logged exception fails the test; the finally block
        // destroys every root, clears prefs and restores Console.Out so later in-process tests
        // start clean.
        var output = new StringWriter();
        Engine.Output = output;
        try
        {
            // Saved page 1 (ExPlayLevel 12 = page 1, slot 2); level 14 open with 6 stars.
            PlayerPrefs.DeleteAll();
            foreach ((string key, int value) in new[] { ("FirstRun", 1), ("ExPlayLevel", 12), ("Level13", 1), ("LevelStar13", 3), ("LevelStar2_13", 3) })
                PlayerPrefs.SetInt(key, value);
            if (!Engine.SceneNames.Contains("Main")) Scenes.Register();
            Engine.Boot("Main");
            Commands.Run("wait 0.5");
            foreach (string c in HallTests.Enter.Split(';', StringSplitOptions.RemoveEmptyEntries)) Commands.Run(c);
            Assert.Equal("Level 11", Commands.Find("LevelNum#1").GetComponent<Text>().text);
            foreach (string c in "look Level#4;click;wait 0.5".Split(';')) Commands.Run(c);
            Assert.Equal("Battle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Slot 4 of page 1 is level index 13, whose six stars open HARD, and that class is
            // expected to carry into the battle.
            Assert.Equal(13, InGameData.curLevel);
            Assert.Equal(MONSTERCLASS.HARD, InGameData.curMonsterClass);
            Assert.DoesNotContain("exception:", output.ToString());
        }
        finally
        {
            foreach (GameObject root in Engine.Roots()) UnityEngine.Object.DestroyImmediate(root);
            PlayerPrefs.DeleteAll();
            Engine.Output = Console.Out;
        }
    }
}
