/*
 * Level-select card. SetLevelInfo fills in the number, head icon, star bars, lock state and
 * difficulty class, and Update bobs the card along yOffsetCurve with a random phase. OnClick and
 * SwitchCurClass read curLevel, curClass, curStarNum and isLock, which SetLevelInfo sets, so
 * SetLevelInfo must run first. Stars open the classes: 3 open NORMAL and 6 open HARD.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelLevelItem : MonoBehaviour {

    public Animator itemAnim;
    public Text levelNum1;                      //当前关数
    public GameObject lockPanel1;               //锁面板
    public Text unlockNum1;                     //解锁需要的钥匙数
    public Image[] stars1;                      //星级进度条
    public GameObject lockReason1_1;            //锁定原因1
    public GameObject lockReason1_2;            //锁定原因2
    public RawImage headIcon1;
    private int curLevel = 0;                   //当前关卡值

    /// <summary>
    /// Despite the note beside it, this is true when the card is locked (lockState 0), and OnClick
    /// then refuses to start the level.
    /// </summary>
    private bool isLock = false;                //是否解锁

    public AnimationCurve yOffsetCurve;         //y偏移曲线
    /// <summary>
    /// Random phase in [0, 2) seconds, so each card samples the bob curve at its own point in time.
    /// </summary>
    private float randomTimeOffset;
    private float lastTime;
    Transform thisTrans;

    public GameObject[] monsterClassLocks1;

    MONSTERCLASS curClass;
    int curStarNum;         //当前关卡星数
    public GameObject classArrow1;
    public GameObject SwitchClaBtn1;

    private bool firstActive = true;
    private Vector3 originalPos = new Vector3();

    public Image classStoneImg;
    
	void Start () {
        randomTimeOffset = Random.Range(0.0f, 2.0f);
        thisTrans = this.transform;
        // Captured once in Start; Update rewrites localPosition from it every frame, so moving the
        // card later is overwritten.
        originalPos = thisTrans.localPosition;
    }

    public int CurLevel
    {
        get { return curLevel; }
        set { curLevel = value; }
    }

    public void SetLevelInfo(int lockState,int lNum,int sNum,int uNum,int lockReason)
    {
        curLevel = lNum;
        //设置头像
        Texture2D icon;
        // Levels up to 10 load a head picture named by their number, and higher levels share the
        // Mark image.
        if (lNum <= 10)
        {
            icon = Resources.Load("UI/HeadPic/" + lNum.ToString(), typeof(Texture2D)) as Texture2D;
        }
        else
        {
            icon = Resources.Load("UI/HeadPic/Mark", typeof(Texture2D)) as Texture2D;
        }

        // The shown number is lNum+1, padded to two digits: lNum 4 shows "Level 05" and lNum 9
        // shows "Level 10".
        if (lNum + 1 >= 10)
        {
            levelNum1.text = "Level " + (lNum + 1).ToString();
        }
        else
        {
            levelNum1.text = "Level 0" + (lNum + 1).ToString();
        }
        unlockNum1.text = uNum.ToString();
		
		curStarNum = sNum;
		// Each of the three bars holds three stars, and starSprites is indexed by stars in a bar
		// (0 to 3). With sNum 7, bars 0 and 1 get sprite 3 and bar 2 gets sprite 1.
		int fullBars = sNum / 3;
		int lastBarStars = sNum % 3;
		for (int i = 0; i < 3; i++)
		{
			// At sNum 9 fullBars is 3, so no index matches and all three bars are full.
			if( i == fullBars)
			{
				stars1[i].overrideSprite = UI_Hall.Instance.starSprites[lastBarStars];
			}
			else{
				if( i < fullBars)
				{
					stars1[i].overrideSprite = UI_Hall.Instance.starSprites[3];
				}
				else{
					stars1[i].overrideSprite = UI_Hall.Instance.starSprites[0];
				}
			}
		}
        // lockState 0 greys the card, hides the class controls and resets the class to EASY. Any
        // other value unlocks the card.
        if (lockState == 0)
        {
            //未解锁，上锁
            lockPanel1.SetActive(true);
            classArrow1.SetActive(false);
            SwitchClaBtn1.SetActive(false);
            isLock = true;
            classStoneImg.color = new Color(0, 0, 0, 0.3f);
            for(int i = 0; i < this.monsterClassLocks1.Length;++i)
            {
                monsterClassLocks1[i].SetActive(false);
            }
            curClass = MONSTERCLASS.EASY;
        }
		else
        {
            lockPanel1.SetActive(false);
            classStoneImg.color = new Color( 1, 1, 1, 1);
            isLock = false;
            monsterClassLocks1[0].SetActive(false);
            // Class locks follow the star count: 6 or more opens all three with HARD preselected,
            // 3 to 5 opens NORMAL, and fewer leaves only EASY. The arrow moves onto the chosen
            // class's icon, so monsterClassLocks1 needs three entries.
            if (sNum >= 6)
            {
                monsterClassLocks1[1].SetActive(false);
                monsterClassLocks1[2].SetActive(false);
                curClass = MONSTERCLASS.HARD;
                classArrow1.transform.position = monsterClassLocks1[2].transform.position;
                SwitchClaBtn1.SetActive(true);
            }
            else if (sNum >= 3)
            {
                monsterClassLocks1[1].SetActive(false);
                monsterClassLocks1[2].SetActive(true);
                curClass = MONSTERCLASS.NORMAL;
                classArrow1.transform.position = monsterClassLocks1[1].transform.position;
                SwitchClaBtn1.SetActive(true);
            }
            else
            {
                monsterClassLocks1[1].SetActive(true);
                monsterClassLocks1[2].SetActive(true);
                classArrow1.transform.position = monsterClassLocks1[0].transform.position;
                curClass = MONSTERCLASS.EASY;
                SwitchClaBtn1.SetActive(false);
            }
            classArrow1.SetActive(true);
        }
        
        // Values 0 and 1 show the matching reason; any other value leaves both objects as they
        // were.
        switch(lockReason)
        {
            case 0:
                lockReason1_1.SetActive(true);
                lockReason1_2.SetActive(false);
                break;
            case 1:
                lockReason1_1.SetActive(false);
                lockReason1_2.SetActive(true);
                break;
            default:
                break;
        }

        headIcon1.texture = icon;
    }

    void Update()
    {
        lastTime += Time.deltaTime;
        // The curve input lastTime + offset runs up to 3 and then resets to 0. With offset 1.2,
        // the wrap happens when lastTime passes 1.8 and sets it to -1.2.
        if (lastTime + randomTimeOffset > 3.0f)
        {
            lastTime = -randomTimeOffset;
        }

        thisTrans.localPosition = originalPos + new Vector3(0, yOffsetCurve.Evaluate(lastTime + randomTimeOffset), 0);

    }

    public bool OnClick()
    {
        //如果没有解锁，不会进入游戏
        if (!isLock)
        {
            // The class is stored in InGameData before UI_Hall starts the level; the return value
            // tells the caller whether the level started.
            InGameData.curMonsterClass = curClass;
            UI_Hall.Instance.OnPlayLevel(curLevel,curClass);
        }
        return !isLock;
    }

    //改变当前难度
    public void SwitchCurClass()
    {
        InGameData.uiSoundManager.PlayUISound(UISoundType.CLICK);
        // Cycles EASY to NORMAL to HARD and back, skipping classes the stars haven't opened. With
        // 4 stars, EASY goes to NORMAL and NORMAL goes back to EASY; with 2 stars, EASY stays put.
        // The click sound plays in every case.
        switch(curClass)
        {
            case MONSTERCLASS.EASY:
                if (curStarNum >= 3)
                {
                    curClass = MONSTERCLASS.NORMAL;
                    classArrow1.transform.position = monsterClassLocks1[1].transform.position;
                }
                break;
            case MONSTERCLASS.NORMAL:
                if (curStarNum >= 6)
                {
                    curClass = MONSTERCLASS.HARD;
                    classArrow1.transform.position = monsterClassLocks1[2].transform.position;
                }
                else
                {
                    curClass = MONSTERCLASS.EASY;
                    classArrow1.transform.position = monsterClassLocks1[0].transform.position;
                }
                break;
            case MONSTERCLASS.HARD:
                curClass = MONSTERCLASS.EASY;
                classArrow1.transform.position = monsterClassLocks1[0].transform.position;
                break;
            default:
                break;
        }
    }
}
