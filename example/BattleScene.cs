// The battle scene (Battle, build index 2) and its prefabs.
using UnityEngine;

public static partial class Scenes
{
    static void BuildBattle()
    {
        Build.Head();
    }

    static void RegisterBattlePrefabs() { }
}
