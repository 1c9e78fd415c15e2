// The Unity player's part: registers the scenes and prefabs, boots the first scene, runs frames of
// 1/60 s and takes head and controller input as typed commands, one per line.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public const float Frame = 1f / 60f;
    public static bool Cheat, ClearData;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string scene = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Main";
        Cheat = args.Contains("--cheat");
        ClearData = args.Contains("--clear-data");
        Scenes.Register();
        Engine.Boot(scene);
        // Half a second passes before the first command, as a player puts the headset on.
        for (int i = 0; i < 30; i++) Engine.Step(Frame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Commands.Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine("error: " + e.Message);
                Engine.Step(Frame);
            }
        }
        return 0;
    }
}
