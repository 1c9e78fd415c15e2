// Scene and prefab registration: the build settings of the game (Main 0, LevelSelect 1, Battle 2,
// then the dev-tool scenes) and the prefabs the scripts load by path.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("LevelSelect", BuildLevelSelect);
        Engine.RegisterScene("Battle", BuildBattle);
        Engine.RegisterScene("Test", BuildTest);
        Engine.RegisterScene("ObjTest1", BuildObjTest1);
        Engine.RegisterScene("ObjTest2", BuildObjTest2);
        RegisterMainPrefabs();
        RegisterHallPrefabs();
        RegisterBattlePrefabs();
        RegisterDevPrefabs();
    }
}
