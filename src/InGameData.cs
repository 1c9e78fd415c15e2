/*
 * Holds static state shared across scenes: the game state, level and difficulty, fade time,
 * multipliers and references to shared audio and UI sound objects. Static fields persist across
 * scene loads but start over when the application restarts.
 */
using UnityEngine;

public static class InGameData
{
    

   /// <summary>
   /// GameContrl reads this to gate input and sets it; its Awake resets it to SHOW.
   /// </summary>
   public static GAMESTATU gameStau = GAMESTATU.SHOW;

   //从选关卡界面读取，需要保存的信息，声音的大小等等

   public static int curLevel = 0;

   public static float fadeTime = 0.2f;

   public static AudioSource gameBGM = null;

   public static GameBGM curBGM_Crl = null;

   public static UISoundManager uiSoundManager = null;

   public static OCNotDestroy ocNotDestroy = null;

   public static float bulletSpeedMult = 1.0f;

   //子弹从枪口发射出去说到的点，亦是激光的points[0]
   public static Vector3 tempPos = Vector3.zero;

   //第二关总共收集的星星数
   public static int totalStarNum = 0;

   public static MONSTERCLASS curMonsterClass = MONSTERCLASS.EASY;

   //伤害的倍数
   public static float hurtMultiply = 1.0f;

   public static string sku_resetPoint = "ResetPoint";

   public static Color dotColor1 = new Color(1, 1, 1, 1);

   //（0,0,0）a通道为alpha为1 的时候是黑色的点
   //解决方案：使用（0.1f.0.1f.0.1f.0.4f）
   //实际上解决方案是（0,0,0）a通道带有正确的alpha值
   public static Color dotColor2 = new Color(0.0f, 0.0f, 0.0f, 0.4f);

}
