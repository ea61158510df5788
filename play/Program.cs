using System;
using System.Collections.Generic;
using System.Globalization;
using Naninovel;
using Naninovel.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Play
{
    /// <summary>
    /// The start: builds the manager group and a stage as their scenes hold them, then runs frames
    /// from typed commands: press KEY, release KEY, tap KEY, click NAME, set NAME VALUE, scroll AMOUNT, story-end, video-end, wait SECONDS, quit.
    /// </summary>
    public static class Program
    {
        /// <summary>The scenes this start builds, by name, each when the game loads it; a build hands back the scene's status line.</summary>
        public static readonly Dictionary<string, Func<Func<string>>> Scenes = new Dictionary<string, Func<Func<string>>>
        {
            ["Intro"] = IntroScene.Build,
            ["StageTest"] = IntroScene.BuildStageTest,
            ["Menu"] = () => NaninovelUI.Backdrop("Menu"),
            ["Map"] = () => NaninovelUI.Backdrop("Map"),
            ["Level_0"] = () => Level0.Build().Status,
            ["Level_1"] = () => Level1.Build().Status,
            ["Level_2"] = () => Level2.Build().Status,
            ["Level_3"] = () => Level3.Build().Status,
            ["Level_4"] = () => Level4.Build().Status,
            ["Level_5"] = () => Level5.Build().Status,
        };

        static Program()
        {
            // The map's stage buttons load "Stage_" + StageID (1 to 8), and each stage's portal the next one.
            for (int n = 1; n <= AdventureStage.Count; n++)
            {
                int id = n;
                Scenes["Stage_" + id] = () => AdventureStage.Build(id).Status;
            }
        }

        const string Commands = "press KEY, release KEY, tap KEY, click NAME, set NAME VALUE, scroll AMOUNT, story-end, video-end, wait SECONDS, quit";

        /// <summary>The loaded scene's status line.</summary>
        public static Func<string> Status;

        /// <summary>The start joins the game: each scene the game loads is built through Scenes; one it does not build is not loaded, and the game stays where it is.</summary>
        public static void Join()
        {
            SceneManager.inBuild = name =>
            {
                if (Scenes.ContainsKey(name)) return true;
                Console.WriteLine($"This start does not build the scene {name} yet; the game stays in {SceneManager.GetActiveScene().name}.");
                return false;
            };
            SceneManager.sceneLoaded += (scene, mode) => Status = Scenes[scene.name]();
        }

        public static int Main(string[] args)
        {
            string stage = args.Length > 0 ? args[0] : "Intro";
            string prefs = Environment.GetEnvironmentVariable("ZALVETOR_PREFS");
            if (!string.IsNullOrEmpty(prefs)) PlayerPrefs.path = prefs;

            bool quit = false;
            Application.quitting += () => quit = true;
            Join();
            // The first scene holds the manager group; a start anywhere else stands in for the intro having run.
            if (stage != "Intro") Managers.Build();
            EngineHost.RunFrame();
            if (!Scenes.ContainsKey(stage))
            {
                Console.Error.WriteLine($"Unknown stage {stage}; this start builds {string.Join(", ", Scenes.Keys)}.");
                return 2;
            }
            SceneManager.LoadScene(stage);
            EngineHost.RunFrame();
            if (stage == "Menu")
            {
                // As the intro hands over: the story mode, and the menu open.
                ManagerGroup.instance.StoryMode();
                PageManager.instance.OpenNaninovelPage("MenuUI");
                EngineHost.RunFrame();
            }
            Console.WriteLine($"{stage} ready. Commands: {Commands}.");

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
                    case "click" when words.Length == 2:
                        if (!Clicks.Click(words[1])) Console.WriteLine($"No button named {words[1]} can be clicked now.");
                        break;
                    case "set" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                        if (!Clicks.Set(words[1], value)) Console.WriteLine($"No control named {words[1]} can be set to {words[2]} now.");
                        break;
                    case "scroll" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float amount):
                        Mouse.current.Scroll(new Vector2(0, amount));
                        break;
                    case "story-end":
                        var player = (ScriptPlayerService)Engine.GetService<IScriptPlayer>();
                        if (player.PlayedScript == null) Console.WriteLine("No script is playing.");
                        else player.Stop();
                        break;
                    case "video-end":
                        var video = UnityEngine.Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>();
                        if (video == null) Console.WriteLine("No clip is playing.");
                        else video.ReachEnd();
                        break;
                    case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                        EngineHost.RunSeconds(seconds);
                        if (Status != null) Console.WriteLine(Status());
                        break;
                    case "quit":
                        quit = true;
                        break;
                    default:
                        Console.WriteLine($"Commands: {Commands}. Keys: a d leftArrow rightArrow space j k 1 2 3 0 e.");
                        break;
                }
            }
            return 0;
        }
    }
}
