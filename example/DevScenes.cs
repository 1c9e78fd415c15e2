// The dev-tool scenes: Test (screenshot, controller log, float, gem meshes and the store test) and
// ObjTest1 / ObjTest2 (swapped every 20 s, with a camera rig kept across the swaps), and the prefabs
// they load.
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Sonic;

public static partial class Scenes
{
    static void BuildTest()
    {
        AddVrHelpers(Build.Head());
        // The gaze buttons sound through the UI sound set, which the title creates in the game.
        UnityEngine.Object.Instantiate(Resources.Load("Sound/UISounds"));
        GameObject tools = Build.Obj("DevTools");
        tools.AddComponent<CaptureIcon>();
        tools.AddComponent<ControlTest>();
        tools.AddComponent<FloatTest>();
        tools.AddComponent<MeshTest>();

        Transform canvas = Build.Obj("IapCanvas", null, 0, 0, 3).transform;
        canvas.gameObject.AddComponent<Canvas>();
        IapTest iap = canvas.gameObject.AddComponent<IapTest>();
        iap.iapStatu = Build.Text("IapStatus", canvas, new Vector3(0, 1.2f, 0));
        Build.GazeButton("CheckButton", canvas, new Vector3(-1, 0.6f, 0), iap.CheckEntitlement);
        Build.GazeButton("ProductsButton", canvas, new Vector3(1, 0.6f, 0), iap.RetrieveProducts);
        // A gaze toggle whose listener takes the value: InteractToggle hands it true.
        GameObject panelToggle = Build.Obj("PanelToggle", canvas, 0, 0.6f, 0);
        Toggle toggle = panelToggle.AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(iap.ActiveItemPanel);
        Build.Gaze(panelToggle);
        panelToggle.AddComponent<InteractToggle>().togThis = toggle;
        iap.itemPanel = Build.Obj("ItemPanel", canvas, 0, -0.6f, 0).transform;
        Build.GazeButton("CloseButton", iap.itemPanel, new Vector3(0, -0.5f, 0), () => iap.ActiveItemPanel(false));
        iap.itemPanel.gameObject.SetActive(false);
    }

    static void BuildObjTest1() => BuildObjTest();
    static void BuildObjTest2() => BuildObjTest();

    static void BuildObjTest()
    {
        GameObject rig = Build.Obj("CameraRig");
        rig.AddComponent<OCNotDestroy>();
        AddVrHelpers(Build.Head(rig.transform));
        Build.Obj("ObjTrans").AddComponent<ObjTrans>();
    }

    static void RegisterDevPrefabs()
    {
        Engine.RegisterPrefab("Iap/IapItem", () =>
        {
            GameObject go = new GameObject("IapItem");
            IapItem item = go.AddComponent<IapItem>();
            item.decription = Build.Text("Description", go.transform, new Vector3(-1, 0, 0));
            item.price = Build.Text("Price", go.transform, Vector3.zero);
            item.skuName = Build.Text("Sku", go.transform, new Vector3(1, 0, 0));
            return go;
        });
    }
}
