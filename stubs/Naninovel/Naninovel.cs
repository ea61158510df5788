// Stand-in for Naninovel, the visual-novel engine: a plain stand-in. It hands the services the game
// calls and keeps what they are told (volumes, what plays, the playing script, the locale); the host
// ends a script, as a reader reaching its end would. It shows and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Naninovel
{
    /// <summary>The engine's task type; the stand-in's work is done at once, so it is always complete.</summary>
    public readonly struct UniTask
    {
        public Awaiter GetAwaiter() => new Awaiter();

        public void Forget()
        {
        }

        public readonly struct Awaiter : INotifyCompletion
        {
            public bool IsCompleted => true;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => continuation();
        }
    }

    public enum PlayerSkipMode
    {
        ReadOnly,
        Everything
    }

    public interface IAudioManager
    {
        float MasterVolume { get; set; }
        float BgmVolume { get; set; }
        float SfxVolume { get; set; }
        float VoiceVolume { get; set; }
        UniTask PlaySfxAsync(string path, float volume = 1, float fadeTime = 0);
        UniTask PlayVoiceAsync(string path, float volume = 1);
        UniTask PlayBgmAsync(string path, float volume = 1, float fadeTime = 0);
        UniTask StopAllBgmAsync();
    }

    public interface IScriptPlayer
    {
        PlayerSkipMode SkipMode { get; set; }
        event Action<string> OnStop;
        UniTask PreloadAndPlayAsync(string scriptName, string label = null);
    }

    public interface ILocalizationManager
    {
        UniTask SelectLocaleAsync(string locale);
    }

    public interface IStateManager
    {
        UniTask SaveSettingsAsync();
    }

    public interface ITextManager
    {
        string GetRecordValue(string key, string category);
    }

    public interface IInputManager
    {
        bool ProcessInput { get; set; }
    }

    public class AudioService : IAudioManager
    {
        public float MasterVolume { get; set; } = 1;
        public float BgmVolume { get; set; } = 1;
        public float SfxVolume { get; set; } = 1;
        public float VoiceVolume { get; set; } = 1;

        /// <summary>Every sound effect and voice played, in order.</summary>
        public readonly List<string> Played = new List<string>();
        /// <summary>The music playing now.</summary>
        public readonly List<string> PlayingBgm = new List<string>();

        public UniTask PlaySfxAsync(string path, float volume = 1, float fadeTime = 0)
        {
            Played.Add(path);
            return default;
        }

        public UniTask PlayVoiceAsync(string path, float volume = 1)
        {
            Played.Add(path);
            return default;
        }

        public UniTask PlayBgmAsync(string path, float volume = 1, float fadeTime = 0)
        {
            PlayingBgm.Add(path);
            return default;
        }

        public UniTask StopAllBgmAsync()
        {
            PlayingBgm.Clear();
            return default;
        }
    }

    public class ScriptPlayerService : IScriptPlayer
    {
        public PlayerSkipMode SkipMode { get; set; } = PlayerSkipMode.ReadOnly;
        public event Action<string> OnStop;

        /// <summary>The script playing now, or null, and the label it started from.</summary>
        public string PlayedScript { get; private set; }
        public string PlayedLabel { get; private set; }

        public UniTask PreloadAndPlayAsync(string scriptName, string label = null)
        {
            Debug.Log($"Naninovel: playing script {scriptName}" + (label != null ? $" from {label}" : ""));
            PlayedScript = scriptName;
            PlayedLabel = label;
            return default;
        }

        /// <summary>Host side: the script has been read to its end.</summary>
        public void Stop()
        {
            string ended = PlayedScript;
            if (ended == null) return;
            PlayedScript = null;
            PlayedLabel = null;
            Debug.Log($"Naninovel: script {ended} ended");
            OnStop?.Invoke(ended);
        }
    }

    public class LocalizationService : ILocalizationManager
    {
        public string SelectedLocale { get; private set; } = "zh-TW";

        public UniTask SelectLocaleAsync(string locale)
        {
            SelectedLocale = locale;
            return default;
        }
    }

    public class StateService : IStateManager
    {
        public int SettingsSaves { get; private set; }

        public UniTask SaveSettingsAsync()
        {
            SettingsSaves++;
            return default;
        }
    }

    /// <summary>Managed text: one file a category, in the game's Resources/Naninovel/Text, with "key: value" lines.</summary>
    public class TextService : ITextManager
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources", "Naninovel", "Text");

        readonly Dictionary<string, Dictionary<string, string>> categories = new Dictionary<string, Dictionary<string, string>>();

        public string GetRecordValue(string key, string category)
        {
            if (!categories.TryGetValue(category, out var records))
            {
                records = new Dictionary<string, string>();
                string file = Path.Combine(Root, category + ".txt");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int colon = line.IndexOf(':');
                        if (line.StartsWith(";") || colon < 0) continue;
                        records[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
                categories[category] = records;
            }
            return records.TryGetValue(key, out var value) ? value : "";
        }
    }

    public class InputService : IInputManager
    {
        public bool ProcessInput { get; set; }
    }

    public static class Engine
    {
        static readonly List<object> services = new List<object>();

        public static bool Initialized { get; private set; }

        /// <summary>Starts the engine and its services; done at once in the stand-in.</summary>
        public static UniTask InitializeAsync()
        {
            if (Initialized) return default;
            services.Add(new AudioService());
            services.Add(new ScriptPlayerService());
            services.Add(new LocalizationService());
            services.Add(new StateService());
            services.Add(new TextService());
            services.Add(new InputService());
            Initialized = true;
            Debug.Log("Naninovel: engine initialized");
            return default;
        }

        /// <summary>The service of that type; null while the engine is not initialized.</summary>
        public static T GetService<T>() where T : class
        {
            foreach (var service in services)
            {
                if (service is T found) return found;
            }
            return null;
        }

        public static void Destroy()
        {
            services.Clear();
            Initialized = false;
        }
    }
}
