/*
 * Shared enums for buffs, platform statuses, game states, UI sounds, block colors and difficulty.
 * Several of these values are cast to int and used as array indexes or animator parameters.
 */
using UnityEngine;

public enum EActorBuffer{
	RECOVER,
	SHELL,
	BUILD,
	NONE,
}
public enum EPlatStatu
{
	FIRE=0,
	ICE=1,
	INVISIBLE=2,
	/// <summary>
	/// NORMAL lies outside 0 to 2, so it never matches a statuGroups slot.
	/// </summary>
	NORMAL=100,
}
public enum EUIHallState
{
	Update = 0,
	LEVEL = 1,
	HELP = 2,
}

public enum GAMESTATU
{
	SHOW = 0,
	BATTLE = 1,
	WIN = 2,
	LOSE = 3,
	PAUSE = 4,
	
}


public enum UISoundType
{
	ONOVER=0,
	ONLEFT=1,
	CLICK,
	SWIPEFRONT,
	SWIPEBACK,
	SWIPUP,
	SWIPDOWN,
	SIWTCHBUFF,
	CLICKFAIL,
	BUFFHEALTH,
	BUFFSHELL,
	BUFFBUILD,
	SCORECOUNT,
	WIN,
	LOSE,
	HURT,
	SELGEM,
	SELFAIL,
	TRANSPORT,
	ONFIRE,
	ONFREEZE,
	STARTBATTLE,
	ONDIRT,
	BUFFBUILD_END,
}


public enum CubemapSize {
	Size_2048x2048 = 2048,
	Size_1024x1024 = 1024,
	Size_512x512   = 512,
	Size_256x256   = 256,
	Size_64x64     = 64,
	Size_32x32     = 32,
	
}

public enum EBLOCKTYPE
{
	RANDOM = 0,
	RED = 1,
	GREEN = 2,
	BLUE = 3,
	BLACK = 4,
	YELLOW = 5,
	PURPLE = 6,
	PINK = 7,
	WHITE = 8,
	/// <summary>
	/// STONE is the exclusive upper bound for gem colors shown in the HUD.
	/// </summary>
	STONE = 9,
	BROWN = 10,
	DARKCYAN = 11,
	DEEPBLUE = 12,
	WINERED = 13,
	
}
public enum MONSTERCLASS
{
	EASY,
	NORMAL,
	HARD,
	
}

public enum ATTACKTYPE
{
	NORMAL,
	SPECIAL,
	PLAT,
	ROUND,
	BOOM,
}

public enum CHOOSEATTACK
{
	RANDOM,
	FIXED,
	
}
