using System;
using System.IO;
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

        public void Dispose()
        {
            // A message that threw is logged and passed over, as the engine does; no test may leave one.
            Exception[] errors = EngineHost.errors.ToArray();
            EngineHost.Reset();
            if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
            Assert.Empty(errors);
        }
    }
}
