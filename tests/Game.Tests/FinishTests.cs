using System.IO;
using System.Linq;
using Xunit;

/// <summary>The battle reached as a player reaches it: from the title through the hall into a level.</summary>
public class FinishTests
{
    /// <summary>Level 01 won with 3 stars (NORMAL open), level 02 open with none: its boss is still the "Slots/Mark" placeholder.</summary>
    static Player Saved()
    {
        var p = new Player();
        p.Save("i FirstRun 1;i TotalStar 3;i MaxUnLockLevel 1;i Level0 2;i LevelStar0 3;i Level1 1");
        return p;
    }

    [Fact]
    public void TheHallsLevelAndClassReachTheBattleWhoseIntroTitleGemsHurtAndBuffEffectsWork()
    {
        using var p = Saved();
        string o = p.Play(HallTests.Enter + "look Level#1;click;wait 1;show;send Actor StartBattle;show StartTitle;send StartTitle PlayStartSound;"
            + "send StartTitle DeactiveSelf;show HUD;look Slot#8;click;show Slot#8;look Slot#9;click;send Player Hurt 10;send HealthText get_text;"
            + "swipe left;wait 3.8;show RecoverEffect;wait 0.3;show RecoverEffect;wait 1;show Player");
        string shown = Player.After(o, "show");
        Assert.Contains("scene: Battle\n", o);
        Assert.Contains("\nBoss01(Clone)\n", shown);
        Assert.Single(shown.Split('\n'), l => l == "VRDeviceManager");
        Assert.StartsWith("FPS text=", Player.Line(shown, "FPS"));
        Assert.Equal("StartTitle\n", Player.After(o, "show StartTitle"));
        Assert.Equal("sound: STARTBATTLE\n", Player.After(o, "send StartTitle PlayStartSound"));
        Assert.DoesNotContain("StartTitle", Player.After(o, "show HUD"));
        Assert.Contains("SelEffect(Clone)", Player.After(o, "show Slot#8"));
        Assert.Equal(2, Player.After(o.Substring(o.IndexOf("> look Slot#9")), "click").Split('\n').Count(l => l == "sound: Crash(Clone)"));
        // NORMAL: the boss sets the hurt multiplier 1.2.
        Assert.Equal("get_text = 88\n", Player.After(o, "send HealthText get_text"));
        // The 5 s recover effect turns OnProcess to 1 in its last second, then switches itself off.
        Assert.Equal(new[] { "RecoverEffect anim(OnProcess=0)", "RecoverEffect anim(OnProcess=1)" },
            o.Split('\n').Where(l => l.StartsWith("RecoverEffect ")));
        Assert.DoesNotContain("RecoverEffect", o.Substring(o.LastIndexOf("> show Player")));
    }

    [Fact]
    public void AnUnfinishedLevelShowsItsNoticeLosesAndAClickLetsASwipeGoBack()
    {
        using var p = Saved();
        string o = p.Play(HallTests.Enter + "look Level#2;click;wait 1;show Panels;show Mark(Clone);swipe right;wait 1;click;swipe right;wait 1;"
            + "wait 1;look Level#1;click;wait 1;swipe right;show PausePanel");
        Assert.Equal("Panels\n  PausePanel\n    UnfinishContent\n", Player.After(o, "show Panels"));
        Assert.Equal("Mark(Clone)\n", Player.After(o, "show Mark(Clone)"));
        Assert.DoesNotContain("Boss01", o);
        // LOSE: a swipe does nothing until a click.
        Assert.Equal("", Player.After(o, "swipe right"));
        Assert.Contains("scene: LevelSelect", o.Substring(o.IndexOf("> click\n> swipe right")));
        // The next battle starts in SHOW, not in the LOSE this one left: a right swipe in its intro pauses.
        Assert.Equal("PausePanel\n  PauseContent\n", Player.After(o, "show PausePanel"));
    }
}
