// Stand-in for the Unity Input System: action assets read from the JSON the generated class holds,
// action maps, actions with key bindings, and a keyboard and mouse that the host presses and scrolls.
// A plain stand-in that lets the game's code run; it is not a rebuilt input system.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public bool enabled => maps.Any(m => m.enabled);

        /// <summary>Reads maps, actions and bindings from the asset's JSON; other properties are not needed here.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using var document = JsonDocument.Parse(json);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("name", out var assetName)) asset.name = assetName.GetString();
            foreach (var mapJson in root.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap(mapJson.GetProperty("name").GetString());
                foreach (var actionJson in mapJson.GetProperty("actions").EnumerateArray())
                {
                    var type = Enum.Parse<InputActionType>(actionJson.GetProperty("type").GetString());
                    map.actions.Add(new InputAction(actionJson.GetProperty("name").GetString(), type));
                }
                foreach (var bindingJson in mapJson.GetProperty("bindings").EnumerateArray())
                {
                    InputAction action = map.FindAction(bindingJson.GetProperty("action").GetString(), true);
                    bool isComposite = bindingJson.TryGetProperty("isComposite", out var c) && c.GetBoolean();
                    bool isPart = bindingJson.TryGetProperty("isPartOfComposite", out var p) && p.GetBoolean();
                    if (isComposite) continue;
                    action.bindings.Add((isPart ? bindingJson.GetProperty("name").GetString() : "", bindingJson.GetProperty("path").GetString()));
                }
                asset.maps.Add(map);
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var map = maps.FirstOrDefault(m => m.name == nameOrId);
            // Matches the exact map name only; Unity's FindActionMap also accepts a map's ID in
            // place of its name.
            if (map == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in asset '{name}'");
            return map;
        }

        public void Enable() => maps.ForEach(m => m.Enable());
        public void Disable() => maps.ForEach(m => m.Disable());
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name) { this.name = name; }

        public string name { get; }
        public bool enabled => actions.Any(a => a.enabled);

        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false)
        {
            // Matches the exact action name only, whereas Unity's FindAction also accepts an
            // action's ID.
            var action = actions.FirstOrDefault(a => a.name == nameOrId);
            if (action == null && throwIfNotFound) throw new ArgumentException($"No action '{nameOrId}' in map '{name}'");
            return action;
        }

        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    public sealed class InputAction
    {
        static readonly List<InputAction> all = new List<InputAction>();

        /// <summary>Each binding: the part of a composite it fills ("" for a plain one) and the control path.</summary>
        internal readonly List<(string part, string path)> bindings = new List<(string, string)>();
        bool inProgress;

        public InputAction(string name, InputActionType type)
        {
            this.name = name;
            this.type = type;
            all.Add(this);
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;

        /// <summary>
        /// Disabling an action that is in progress clears it here without raising canceled, whereas
        /// Unity cancels it and raises canceled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            inProgress = false;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            // A TValue that does not match the action's value, such as a Vector2 read from a
            // button action, gives default here, whereas Unity throws an
            // InvalidOperationException.
            object value = enabled ? Value() : (object)null;
            if (value is TValue typed) return typed;
            return default;
        }

        object Value()
        {
            // Only keyboard bindings are read, so a binding to any other device, such as a mouse
            // button, never counts as held here.
            bool Held(string part) => bindings.Any(b => b.part == part && Keyboard.current.IsHeld(b.path));
            if (bindings.Any(b => b.part != ""))
            {
                var v = new Vector2((Held("right") ? 1 : 0) - (Held("left") ? 1 : 0), (Held("up") ? 1 : 0) - (Held("down") ? 1 : 0));
                return v.normalized;
            }
            return Held("") ? 1f : 0f;
        }

        bool Actuated() => Value() switch { Vector2 v => v.magnitude > 0, float f => f > 0, _ => false };

        internal static void Reset()
        {
            all.Clear();
            Keyboard.current = new Keyboard();
            Mouse.current = new Mouse();
        }

        /// <summary>A control changed: enabled actions bound to it start, perform or cancel.</summary>
        internal static void ControlChanged(string path)
        {
            foreach (var action in all.ToArray())
            {
                if (!action.enabled || !action.bindings.Any(b => b.path == path)) continue;
                var context = new CallbackContext(action);
                bool actuated = action.Actuated();
                if (actuated && !action.inProgress)
                {
                    action.inProgress = true;
                    action.started?.Invoke(context);
                    action.performed?.Invoke(context);
                }
                else if (actuated && action.type == InputActionType.Value)
                {
                    action.performed?.Invoke(context);
                }
                else if (!actuated && action.inProgress)
                {
                    action.inProgress = false;
                    action.canceled?.Invoke(context);
                }
            }
        }

        public struct CallbackContext
        {
            public CallbackContext(InputAction action) { this.action = action; }

            public InputAction action { get; }
            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }

    /// <summary>The keyboard; the host presses and releases its keys by control name ("a", "space", "1", "leftArrow").</summary>
    public class Keyboard
    {
        public static Keyboard current = new Keyboard();

        readonly HashSet<string> held = new HashSet<string>();

        internal bool IsHeld(string path) => held.Contains(path);

        public void Press(string key)
        {
            if (held.Add("<Keyboard>/" + key)) InputAction.ControlChanged("<Keyboard>/" + key);
        }

        public void Release(string key)
        {
            if (held.Remove("<Keyboard>/" + key)) InputAction.ControlChanged("<Keyboard>/" + key);
        }
    }

    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }

    /// <summary>The mouse; the host scrolls its wheel, and the scroll lasts one frame.</summary>
    public class Mouse
    {
        public static Mouse current = new Mouse();

        public Vector2Control scroll { get; } = new Vector2Control();

        public void Scroll(Vector2 delta) => scroll.value = delta;

        internal void EndFrame() => scroll.value = Vector2.zero;
    }
}
