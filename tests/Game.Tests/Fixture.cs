using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Play;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh run for each test: the engine stand-in cleared, its own saved preferences, a fixed
    /// random seed, and the manager group started as the first scene starts it.
    /// </summary>
    public abstract class Fixture : IDisposable
    {
        protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "zalvetor-tests", Guid.NewGuid() + ".json");

        protected Fixture()
        {
            EngineHost.Reset();
            PlayerPrefs.path = PrefsPath;
            UnityEngine.Random.InitState(7);
            Managers.Build();
            EngineHost.RunFrame();
        }

        protected static void Tap(string key)
        {
            Keyboard.current.Press(key);
            EngineHost.RunFrame();
            Keyboard.current.Release(key);
        }

        protected static void Hold(string key, float seconds)
        {
            Keyboard.current.Press(key);
            EngineHost.RunSeconds(seconds);
            Keyboard.current.Release(key);
        }

        /// <summary>Runs until it is done, and fails if it never is.</summary>
        protected static void RunUntil(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i++) EngineHost.RunFrame();
            Assert.True(done());
        }

        protected static C[] Active<C>() where C : Component => UnityEngine.Object.FindObjectsOfType<C>();

        /// <summary>Walks the player to x, a frame's step at a time.</summary>
        protected static void WalkTo(float x)
        {
            Transform player = PlayerControl.instance.transform;
            for (int i = 0; i < 3000 && Mathf.Abs(player.position.x - x) > 0.2f; i++) Tap(player.position.x < x ? "d" : "a");
            EngineHost.RunFrame();
        }

        /// <summary>Runs the start (on its default scene when none is given) with typed commands; the status lines without their time, and notes.</summary>
        protected string[] Run(string scene, params string[] commands)
        {
            EngineHost.Reset();
            PlayerPrefs.path = PrefsPath;
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            var printed = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", commands)));
            Console.SetOut(printed);
            try
            {
                Assert.Equal(0, Program.Main(scene == null ? new string[0] : new[] { scene }));
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return printed.ToString().Split('\n').Select(l => l.Trim())
                .Where(l => l.StartsWith("t=") || l.StartsWith("No ") || l.StartsWith("This start"))
                .Select(l => Regex.Replace(l, @"^t=\S+ ", "")).ToArray();
        }

        public void Dispose()
        {
            // A message that threw is logged and passed over, as the engine does; no test may leave one.
            Exception[] errors = EngineHost.errors.ToArray();
            EngineHost.Reset();
            if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
            Assert.Empty(errors);
        }
    }

    /// <summary>
    /// A boss stage as the start builds it when the game loads it (its build hands back the status
    /// line, whose target is the level), with the stage mask faded in and the input handed over.
    /// </summary>
    public abstract class BossFixture<T> : Fixture where T : BossLevel
    {
        protected readonly Func<string> status;
        protected readonly T level;

        protected BossFixture(string scene)
        {
            status = Program.Scenes[scene]();
            level = (T)status.Target;
            EngineHost.RunSeconds(0.6f);
        }

        protected Vector3 PlayerPos => level.Player.transform.position;

        /// <summary>Walks past the intro's first point and waits until the boss starts; the intro leaves the player at x 71.</summary>
        protected void StartBattle()
        {
            WalkTo(61);
            RunUntil(() => level.Fighting.isEnable);
        }
    }
}
