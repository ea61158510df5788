// Stand-in for the Unity engine: time, logging, saved preferences, JSON, screen, rendering objects
// and inspector attributes. A plain stand-in that lets the game's code run; it is not a rebuilt engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Plain settable fields with fixed starting values; in Unity these are read-only
        /// properties the engine updates each frame, so here they change only when something
        /// assigns them.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void print(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the gizmo in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    /// <summary>Saved preferences, kept in a JSON file so that they last to the next run.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string s_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalveTor", "PlayerPrefs.json");
        static Store store;

        /// <summary>Host side: the file the preferences are kept in; each test may use its own.</summary>
        public static string path
        {
            get => s_Path;
            set
            {
                s_Path = value;
                store = null;
            }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(s_Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_Path)) : new Store();
                }
                return store;
            }
        }

        static void Write()
        {
            string folder = Path.GetDirectoryName(s_Path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllText(s_Path, JsonSerializer.Serialize(Data));
        }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            // Writes the whole file on every set, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
            Write();
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties, unlike
        /// Unity's JsonUtility, which writes public and [SerializeField] fields but no properties;
        /// private [SerializeField] fields are left out here.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    /// <summary>The window; the stand-in has no real one, so it only keeps what is set.</summary>
    public static class Screen
    {
        public static bool fullScreen = true;
        public static int width = 1920;
        public static int height = 1080;
        /// <summary>
        /// The refresh rate is fixed at 60 in this stub; Unity reports the display's own.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = Display.main.systemWidth, height = Display.main.systemHeight, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Display
    {
        public static Display main = new Display();
        public int systemWidth = 1920;
        public int systemHeight = 1080;
    }

    public static class Application
    {
        /// <summary>Raised when the game asks to quit; the host ends the run.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }
    }

    /// <summary>Blank placeholder art: a sprite is only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        [SerializeField] private List<string> m_Names = new List<string>();
        [SerializeField] private List<float> m_Values = new List<float>();

        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { CopyPropertiesFromMaterial(source); }

        public void SetFloat(string name, float value)
        {
            int i = m_Names.IndexOf(name);
            if (i < 0)
            {
                m_Names.Add(name);
                m_Values.Add(value);
            }
            else m_Values[i] = value;
        }

        public float GetFloat(string name)
        {
            int i = m_Names.IndexOf(name);
            return i < 0 ? 0 : m_Values[i];
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            for (int i = 0; i < source.m_Names.Count; i++) SetFloat(source.m_Names[i], source.m_Values[i]);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material sharedMaterial;
        private Material m_Instance;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Instance == null) m_Instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default");
                return m_Instance;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
