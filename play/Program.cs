using System;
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
        public static int Main(string[] args)
        {
            string stage = args.Length > 0 ? args[0] : "Level_0";
            string prefs = Environment.GetEnvironmentVariable("ZALVETOR_PREFS");
            if (!string.IsNullOrEmpty(prefs)) PlayerPrefs.path = prefs;

            Level0 level = null;
            bool quit = false;
            Application.quitting += () => quit = true;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Level_0") level = Level0.Build();
                else Console.WriteLine($"This start builds only Level_0; {scene.name} is not built.");
            };

            Managers.Build();
            EngineHost.RunFrame();
            if (stage != "Level_0")
            {
                Console.Error.WriteLine($"Unknown stage {stage}; this start builds Level_0.");
                return 2;
            }
            level = Level0.Build();
            Console.WriteLine("Level_0 ready. Commands: press KEY, release KEY, tap KEY, wait SECONDS, quit.");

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
                        if (level != null) Console.WriteLine(level.Status());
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
