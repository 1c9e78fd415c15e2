// The hall scene (LevelSelect, build index 1): the level page, the buff upgrade rows and the help
// pages around the head, and the head pictures the level items load.
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Sonic;
using VRStandardAssets.Utils;

public static partial class Scenes
{
    /// <summary>
    /// The Vector3 handed to Build.GazeButton for the smaller buttons: each slot's class picker and
    /// each buff row's two upgrade buttons.
    /// </summary>
    static readonly Vector3 SmallButton = new Vector3(0.6f, 0.3f, 0.05f);

    static void BuildLevelSelect()
    {
        // Booted straight into the hall, the title's sound set is not there yet.
        if (InGameData.uiSoundManager == null) UnityEngine.Object.Instantiate(Resources.Load("Sound/UISounds"));
        Camera head = Build.Head();
        AddVrHelpers(head);
        // The hall controller lives on the head camera, and its input is that head's VRInput;
        // GetComponent gives null if the head carries none.
        UI_Hall hall = head.gameObject.AddComponent<UI_Hall>();
        hall.vrInput = head.GetComponent<VRInput>();

        // The hall's animator (no controller here; its default state is LEVEL) and the component
        // its animations' events call.
        GameObject ui = Build.Obj("HallUI");
        ui.AddComponent<Canvas>();
        hall.stateAnim = ui.AddComponent<Animator>();
        hall.stateAnim.SetInteger("State", (int)EUIHallState.LEVEL);
        ui.AddComponent<HallTransEvent>().anim = hall.stateAnim;
        // Four sprites, built from the names star0 to star3 and held in that order.
        hall.starSprites = new Sprite[4];
        for (int i = 0; i < 4; i++) hall.starSprites[i] = Build.Sprite("star" + i);

        // LEVEL: ten level slots in two rows, one dot per page of ten, page and state buttons.
        Transform levels = Build.Obj("LevelPanel", ui.transform, 0, 0, 5).transform;
        hall.levelItems = new SelLevelItem[10];
        // Five columns at x = (i % 5) * 2 - 4, with the first five slots on the upper row. For
        // example, i = 0 goes to (-4, 1.2), i = 4 to (4, 1.2) and i = 7 to (0, -1.2).
        for (int i = 0; i < 10; i++) hall.levelItems[i] = LevelItem(levels, new Vector3(i % 5 * 2 - 4, i < 5 ? 1.2f : -1.2f, 0));
        hall.fightStarNum = Build.Text("FightStar", levels, new Vector3(-4, 2.6f, 0));
        hall.monsterDots = new[] { Build.Image("PageDot", levels, new Vector3(-0.2f, -2.4f, 0)), Build.Image("PageDot", levels, new Vector3(0.2f, -2.4f, 0)) };
        // The first dot keeps its default colour and the second gets the alternate colour.
        hall.monsterDots[1].color = InGameData.dotColor2;
        // Next passes true and Prev false to BtnClickLeftRight, while Up passes false and Down
        // true to BtnClickUpDown.
        Build.GazeButton("NextButton", levels, new Vector3(6, 0, 0), () => hall.BtnClickLeftRight(true));
        Build.GazeButton("PrevButton", levels, new Vector3(-6, 0, 0), () => hall.BtnClickLeftRight(false));
        Build.GazeButton("UpButton", levels, new Vector3(0, 2.6f, 0), () => hall.BtnClickUpDown(false));
        Build.GazeButton("DownButton", levels, new Vector3(0, -3, 0), () => hall.BtnClickUpDown(true));
        Build.GazeButton("HomeButton", levels, new Vector3(4, 2.6f, 0), hall.BackToHome);

        // Update: the star totals, three buff rows, the reset and store buttons, the two notices.
        Transform buffs = Build.Obj("BuffPanel", ui.transform, 0, 7, 5).transform;
        // The buff panel sits 7 units above the level panel, and the help panel sits 7 below. Its
        // four counters share one line at x = -3, -1, 1 and 3.
        hall.totalStarTex = Build.Text("TotalStar", buffs, new Vector3(-3, 2.5f, 0));
        hall.leftStarTex = Build.Text("LeftStar", buffs, new Vector3(-1, 2.5f, 0));
        hall.refreshPointTex = Build.Text("RefreshPoint", buffs, new Vector3(1, 2.5f, 0));
        hall.needRefreshPointTex = Build.Text("NeedRefreshPoint", buffs, new Vector3(3, 2.5f, 0));
        hall.buffsInfo = new UI_BuffUpdateInfo[3];
        // Each row gets its index, which sets its x position and the index strings of its upgrade
        // buttons.
        for (int i = 0; i < 3; i++) hall.buffsInfo[i] = BuffRow(buffs, i, hall);
        // The reset button is kept because the refresh-point notice below is its child, 0.4 above
        // it.
        Button reset = Build.GazeButton("ResetButton", buffs, new Vector3(-2, -2.5f, 0), hall.ResetStarPoint);
        Build.GazeButton("BuyButton", buffs, new Vector3(2, -2.5f, 0), hall.BuyResetPoint);
        // The two notices are stored as transforms and hidden at once, so neither shows until the
        // hall turns it on.
        hall.starLackTex = Build.Text("StarLack", buffs, Vector3.zero, "Not enough stars").transform;
        hall.rPointLackTex = Build.Text("RPointLack", reset.transform, new Vector3(0, 0.4f, -0.1f), "Not enough refresh points").transform;
        hall.starLackTex.gameObject.SetActive(false);
        hall.rPointLackTex.gameObject.SetActive(false);

        // HELP: three pages, the first one shown, and their dots.
        Transform help = Build.Obj("HelpPanel", ui.transform, 0, -7, 5).transform;
        hall.helpItem = new GameObject[3];
        hall.helpPageDots = new Image[3];
        // Only page 0 starts active. Its dot, at x -0.4, keeps the default colour, while the dots
        // at 0 and 0.4 take the alternate one.
        for (int i = 0; i < 3; i++)
        {
            hall.helpItem[i] = Build.Obj("Help" + i, help);
            hall.helpItem[i].SetActive(i == 0);
            hall.helpPageDots[i] = Build.Image("HelpDot", help, new Vector3(i * 0.4f - 0.4f, -2, 0));
            if (i > 0) hall.helpPageDots[i].color = InGameData.dotColor2;
        }
    }

    /// <summary>A level slot: gaze item with a platform, its texts, star bars, lock panel and class picker.</summary>
    static SelLevelItem LevelItem(Transform panel, Vector3 pos)
    {
        GameObject go = Build.Obj("Level", panel, pos);
        Transform t = go.transform;
        // The slot is made gazeable with an explicit extent, unlike the parameterless Build.Gaze
        // call used on toggles.
        Build.Gaze(go, new Vector3(1.2f, 1.2f, 0.2f));
        Build.Obj("Platform", t);
        SelLevelItem item = go.AddComponent<SelLevelItem>();
        go.AddComponent<InteractSelectItem>();
        item.itemAnim = go.AddComponent<Animator>();
        // A curve with no keys.
        item.yOffsetCurve = new AnimationCurve();
        // The slot's parts sit 0.2 out along -z from the platform. The lock panel sits at -0.3,
        // further along the same axis.
        item.headIcon1 = Build.Obj("HeadIcon", t, 0, 0, -0.2f).AddComponent<RawImage>();
        item.classStoneImg = Build.Image("ClassStone", t, new Vector3(0, -0.2f, -0.2f));
        item.levelNum1 = Build.Text("LevelNum", t, new Vector3(0, 0.5f, -0.2f));
        item.unlockNum1 = Build.Text("UnlockNum", t, new Vector3(0.4f, 0.5f, -0.2f));
        item.stars1 = new Image[3];
        item.monsterClassLocks1 = new GameObject[3];
        // Star bars go at x -0.3, 0 and 0.3, and class locks at -0.4, 0 and 0.4. The arrow starts
        // over the first lock.
        for (int i = 0; i < 3; i++) item.stars1[i] = Build.Image("StarBar", t, new Vector3(i * 0.3f - 0.3f, 0.3f, -0.2f));
        for (int i = 0; i < 3; i++) item.monsterClassLocks1[i] = Build.Obj("ClassLock", t, i * 0.4f - 0.4f, -0.5f, -0.2f);
        item.classArrow1 = Build.Obj("ClassArrow", t, -0.4f, -0.5f, -0.2f);
        item.SwitchClaBtn1 = Build.GazeButton("ClassButton", t, new Vector3(0, -0.9f, 0), item.SwitchCurClass, SmallButton).gameObject;
        item.lockPanel1 = Build.Obj("LockPanel", t, 0, 0, -0.3f);
        // Both lock reasons are children of the lock panel, so hiding the panel hides them too.
        item.lockReason1_1 = Build.Obj("LockReason1", item.lockPanel1.transform);
        item.lockReason1_2 = Build.Obj("LockReason2", item.lockPanel1.transform);
        return item;
    }

    /// <summary>Buff row i: duration (time) and count (num) values, bars, costs, upgrade buttons and lock mask.</summary>
    static UI_BuffUpdateInfo BuffRow(Transform panel, int i, UI_Hall hall)
    {
        // Rows are laid out at x = i * 4 - 4, which gives -4, 0 and 4.
        Transform t = Build.Obj("BuffRow", panel, i * 4 - 4, 0, 0).transform;
        UI_BuffUpdateInfo row = t.gameObject.AddComponent<UI_BuffUpdateInfo>();
        row.timeTexs = new[] { Build.Text("TimeNow", t, new Vector3(-0.8f, 1.2f, 0)), Build.Text("TimeNext", t, new Vector3(0.8f, 1.2f, 0)) };
        row.arrowTime = Build.Image("TimeArrow", t, new Vector3(0, 1.2f, 0));
        row.timeEnergy = Build.Image("TimeEnergy", t, new Vector3(0, 0.8f, 0));
        row.timeCost = Build.Text("TimeCost", t, new Vector3(0.8f, 0.3f, 0));
        // Each pair holds the upgrade button's image and a "max" image at the same spot. The index
        // string is the row digit followed by 0 for time or 1 for count, so row 2 gives "20" and
        // "21".
        row.timeUpBtn = new[] { UpgradeButton("TimeUp", t, 0.3f, i + "0", hall), Build.Image("TimeMax", t, new Vector3(0, 0.3f, 0)) };
        row.numTexs = new[] { Build.Text("NumNow", t, new Vector3(-0.8f, -0.4f, 0)), Build.Text("NumNext", t, new Vector3(0.8f, -0.4f, 0)) };
        row.arrowNum = Build.Image("NumArrow", t, new Vector3(0, -0.4f, 0));
        row.numEnergy = Build.Image("NumEnergy", t, new Vector3(0, -0.8f, 0));
        row.numCost = Build.Text("NumCost", t, new Vector3(0.8f, -1.3f, 0));
        row.numUpBtn = new[] { UpgradeButton("NumUp", t, -1.3f, i + "1", hall), Build.Image("NumMax", t, new Vector3(0, -1.3f, 0)) };
        row.lockMask = Build.Obj("LockMask", t, 0, 0, -0.1f);
        return row;
    }

    static Image UpgradeButton(string name, Transform row, float y, string index, UI_Hall hall)
    {
        // The reminder listener is added after the one that Build.GazeButton registers for the
        // upgrade.
        Button b = Build.GazeButton(name, row, new Vector3(0, y, 0), () => hall.UpGradeBuff(index), SmallButton);
        b.onClick.AddListener(() => hall.SetStarReminderPos(b.transform));
        // The button's target graphic is cast to Image so it can share an Image array with the max
        // image. A graphic of another type would make the cast throw.
        return (Image)b.targetGraphic;
    }

    static void RegisterHallPrefabs()
    {
        // The bounds are inclusive, so this registers eleven paths, "UI/HeadPic/0" through
        // "UI/HeadPic/10".
        for (int i = 0; i <= 10; i++)
        {
            // A fresh local is declared on each pass so each factory captures its own name.
            // Capturing the shared loop variable i would leave every factory with its final value,
            // 11.
            string n = i.ToString();
            Engine.RegisterPrefab("UI/HeadPic/" + n, () => Build.Texture(n));
        }
        Engine.RegisterPrefab("UI/HeadPic/Mark", () => Build.Texture("Mark"));
    }
}
