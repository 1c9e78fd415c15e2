// The VR helpers every scene's camera rig carries (VRStandardAssets Utils and Examples).
using UnityEngine;
using VRStandardAssets.Examples;
using VRStandardAssets.Utils;

public static partial class Scenes
{
    /// <summary>
    /// VRDeviceManager on a root of its own (the first is kept across loads); on the head the tracking
    /// reset, the render scale (not in the battle, whose GameContrl sets its own) and the camera UI,
    /// whose canvas VRCameraUI enables, holding the fps text.
    /// </summary>
    public static void AddVrHelpers(Camera head, bool renderScale = true)
    {
        Build.Obj("VRDeviceManager").AddComponent<VRDeviceManager>();
        head.gameObject.AddComponent<VRTrackingReset>();
        if (renderScale) head.gameObject.AddComponent<ExampleRenderScale>();
        GameObject ui = Build.Obj("VRCameraUI", head.transform, 0, 0, 1);
        Canvas canvas = ui.AddComponent<Canvas>();
        canvas.enabled = false;
        Build.Set(ui.AddComponent<VRCameraUI>(), "m_Canvas", canvas);
        Build.Text("FPS", ui.transform, new Vector3(0, -0.4f, 0)).gameObject.AddComponent<VRFPSCounter>();
    }
}
