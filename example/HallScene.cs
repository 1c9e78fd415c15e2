// The hall scene (LevelSelect, build index 1).
using UnityEngine;

public static partial class Scenes
{
    static void BuildLevelSelect()
    {
        Build.Head();
    }

    static void RegisterHallPrefabs() { }
}
