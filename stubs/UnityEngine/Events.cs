// Stand-in for the Unity engine's events, UI, scene management and video player.
// A plain stand-in that lets the game's code run; it is not a rebuilt engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>A slider or dropdown: a drag or pick sets its value, and it calls onValueChanged.</summary>
    public class ValueSelectable<T> : Selectable
    {
        public Events.UnityEvent<T> onValueChanged = new Events.UnityEvent<T>();
        T m_Value;

        public T value
        {
            get => m_Value;
            set
            {
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueSelectable<float>
    {
        public float minValue;
        public float maxValue = 1;
    }

    public class Dropdown : ValueSelectable<int>
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>Loading a scene ends the frame it was asked in: the scene's objects are destroyed, then
    /// the host is told, through sceneLoaded, to build the new scene's objects.</summary>
    public static class SceneManager
    {
        static string active = "";
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: whether a scene is in the build; one that is not is not loaded, as the engine refuses it.</summary>
        public static Func<string, bool> inBuild;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene:" + sceneName);
            if (inBuild != null && !inBuild(sceneName)) return;
            pending = sceneName;
        }

        internal static void FinishLoad()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            EngineHost.DestroySceneObjects();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            sceneLoaded = null;
            inBuild = null;
        }

        /// <summary>Host side: names the scene the host has built by hand.</summary>
        public static void SetActiveSceneName(string sceneName) => active = sceneName;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public VideoClip(string name) { this.name = name; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public event EventHandler loopPointReached;

        /// <summary>Host side: the clip has played to its end.</summary>
        public void ReachEnd() => loopPointReached?.Invoke(this);
    }
}
