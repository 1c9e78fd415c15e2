// The dev-tool scenes: Test, ObjTest1 and ObjTest2.
using UnityEngine;

public static partial class Scenes
{
    static void BuildTest() { Build.Head(); }
    static void BuildObjTest1() { Build.Head(); }
    static void BuildObjTest2() { Build.Head(); }
    static void RegisterDevPrefabs() { }
}
