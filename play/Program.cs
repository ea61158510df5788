using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Play
{
    /// <summary>
    /// The start: builds the manager group and a stage as their scenes hold them, then runs frames
    /// from typed commands: press KEY, release KEY, tap KEY, wait SECONDS, quit.
    /// </summary>
    public static class Program
    {
        /// <summary>The scenes this start builds, by name, each when the game loads it; a build hands back the scene's status line.</summary>
        public static readonly Dictionary<string, Func<Func<string>>> Scenes = new Dictionary<string, Func<Func<string>>>
        {
            ["Level_0"] = () => Level0.Build().Status,
            ["Level_5"] = () => Level5.Build().Status,
        };

        public static int Main(string[] args)
        {
            string stage = args.Length > 0 ? args[0] : "Level_0";
            string prefs = Environment.GetEnvironmentVariable("ZALVETOR_PREFS");
            if (!string.IsNullOrEmpty(prefs)) PlayerPrefs.path = prefs;

            Func<string> status = null;
            bool quit = false;
            Application.quitting += () => quit = true;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                status = null;
                if (Scenes.TryGetValue(scene.name, out Func<Func<string>> build)) status = build();
                else Console.WriteLine($"This start does not build the scene {scene.name} yet.");
            };

            Managers.Build();
            EngineHost.RunFrame();
            if (!Scenes.ContainsKey(stage))
            {
                Console.Error.WriteLine($"Unknown stage {stage}; this start builds {string.Join(", ", Scenes.Keys)}.");
                return 2;
            }
            SceneManager.LoadScene(stage);
            EngineHost.RunFrame();
            Console.WriteLine($"{stage} ready. Commands: press KEY, release KEY, tap KEY, wait SECONDS, quit.");

            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                switch (words[0])
                {
                    case "press" when words.Length == 2:
                        Keyboard.current.Press(words[1]);
                        break;
                    case "release" when words.Length == 2:
                        Keyboard.current.Release(words[1]);
                        break;
                    case "tap" when words.Length == 2:
                        Keyboard.current.Press(words[1]);
                        EngineHost.RunFrame();
                        Keyboard.current.Release(words[1]);
                        break;
                    case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                        EngineHost.RunSeconds(seconds);
                        if (status != null) Console.WriteLine(status());
                        break;
                    case "quit":
                        quit = true;
                        break;
                    default:
                        Console.WriteLine("Commands: press KEY, release KEY, tap KEY, wait SECONDS, quit. Keys: a d leftArrow rightArrow space j k 1 2 3 0 e.");
                        break;
                }
            }
            return 0;
        }
    }
}
