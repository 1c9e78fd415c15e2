// The title scene (Main, build index 0) and the sound prefabs it creates.
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Sonic;

public static partial class Scenes
{
    static void BuildMain()
    {
        Camera head = Build.Head();
        AddVrHelpers(head);
        // The title controller sits on the head and takes its input from the head's VRInput.
        UI_OpenScene ui = head.gameObject.AddComponent<UI_OpenScene>();
        ui.vrInput = head.GetComponent<VRStandardAssets.Utils.VRInput>();

        InitGameData data = Build.Obj("GameData").AddComponent<InitGameData>();
        // Program sets both flags from the command line before Engine.Boot, so they already hold
        // their values when this scene is built.
        data.isCheat = Program.Cheat;
        data.clearData = Program.ClearData;

        Transform canvas = Build.Obj("TitleCanvas", null, 0, 0, 3).transform;
        canvas.gameObject.AddComponent<Canvas>();
        TextLocal title = Local(Build.Text("Title", canvas, new Vector3(0, 1.5f, 0)), "title");
        ui.startBtn = Build.GazeButton("StartButton", canvas, new Vector3(0, -0.6f, 0), ui.EnterHall);
        TextLocal start = Local(Build.Text("StartText", ui.startBtn.transform, Vector3.zero), "start");
        ui.lauguageBtn = Build.GazeButton("LanguageButton", canvas, new Vector3(0, -1.2f, 0), () => ui.ActiveLangOption(true));
        TextLocal lang = Local(Build.Text("LanguageText", ui.lauguageBtn.transform, Vector3.zero), "language");

        GameObject panel = Build.Obj("LanguagePanel", canvas, 0, 0.8f, -0.5f);
        ToggleGroup group = panel.AddComponent<ToggleGroup>();
        // Both toggles share one group, with EN at x -1 and CN at x 1, in that order.
        ui.langToggles = new[] { LangToggle("EN", panel.transform, -1, group, ui), LangToggle("CN", panel.transform, 1, group, ui) };
        Button ok = Build.GazeButton("OK", panel.transform, new Vector3(0, -0.5f, 0), ui.SetLanguage);
        TextLocal okText = Local(Build.Text("OkText", ok.transform, Vector3.zero), "ok");
        // The panel starts hidden. The language button opens it through ActiveLangOption(true).
        panel.SetActive(false);
        ui.langOption = panel;
        // The four localised texts are the title, the start and language labels, and the OK label.
        ui.textLocals = new[] { title, start, lang, okText };
    }

    static TextLocal Local(Text text, string key)
    {
        TextLocal t = text.gameObject.AddComponent<TextLocal>();
        t.text = text;
        t.idKey = key;
        return t;
    }

    static Toggle LangToggle(string name, Transform panel, float x, ToggleGroup group, UI_OpenScene ui)
    {
        GameObject go = Build.Obj(name, panel, x, 0, 0);
        Toggle t = go.AddComponent<Toggle>();
        t.group = group;
        // The listener ignores the new value, so CheckLanguage runs whenever a toggle changes,
        // whether it turns on or off.
        t.onValueChanged.AddListener(on => ui.CheckLanguage());
        Build.Gaze(go);
        go.AddComponent<InteractSelectToggle>().toggleThis = t;
        return t;
    }

    static void RegisterMainPrefabs()
    {
        Engine.RegisterPrefab("Sound/Music/HallBGM", () =>
        {
            GameObject go = new GameObject("HallBGM");
            // The music player's AudioSource is on the same object as GameBGM.
            go.AddComponent<GameBGM>().curBGM = go.AddComponent<AudioSource>();
            return go;
        });
        Engine.RegisterPrefab("Sound/UISounds", () =>
        {
            GameObject go = new GameObject("UISounds");
            UISoundManager m = go.AddComponent<UISoundManager>();
            // The manager gets one child sound per UISoundType value, named after the value.
            // ConvertAll keeps the order that Enum.GetValues returns.
            m.sounds = Array.ConvertAll((UISoundType[])Enum.GetValues(typeof(UISoundType)), t => Build.Sound(t.ToString(), go.transform));
            return go;
        });
    }
}
