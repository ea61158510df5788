// Stand-in for the Unity engine's animator. The controller and clip assets are not written: the host
// stands in for them with a RuntimeAnimatorController that, when a parameter takes a value, calls a
// named animation event or a state behaviour after a set time. It is not a rebuilt animation system.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Host side: what the clips would do, as timed reactions to parameter values.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class Rule
        {
            public string parameter;
            public object value;
            public float time;
            public Action<Animator> action;
        }

        internal readonly List<Rule> rules = new List<Rule>();

        /// <summary>When the parameter takes the value (a trigger: whenever it is set), calls the named event method on the animator's object after the time.
        /// A null parameter stands for the default state, which plays each time the animator is enabled.</summary>
        public void AddEvent(string parameter, object value, float time, string method) =>
            AddEvent(parameter, value, time, animator => EngineHost.SendMessageToObject(animator.gameObject, method));

        /// <summary>As above, running the action with the animator, for a state behaviour's enter or exit.</summary>
        public void AddEvent(string parameter, object value, float time, Action<Animator> action) =>
            rules.Add(new Rule { parameter = parameter, value = value, time = time, action = action });
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();

        class Pending
        {
            public RuntimeAnimatorController.Rule rule;
            public float remaining;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<Pending> pending = new List<Pending>();

        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public Animator()
        {
            all.Add(this);
        }

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);
        public void SetTrigger(string name) => Set(name, null, true);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        void OnEnable()
        {
            if (m_Controller == null) return;
            foreach (var rule in m_Controller.rules.Where(r => r.parameter == null))
            {
                pending.Add(new Pending { rule = rule, remaining = rule.time });
            }
        }

        void OnDisable() => pending.Clear();

        void Set(string name, object value, bool trigger = false)
        {
            bool changed = trigger || !parameters.TryGetValue(name, out var old) || !Equals(old, value);
            parameters[name] = value;
            if (!changed || m_Controller == null) return;
            // A state left before its event is due does not fire that event.
            pending.RemoveAll(p => p.rule.parameter == name && p.rule.value != null && !Equals(p.rule.value, value));
            foreach (var rule in m_Controller.rules.Where(r => r.parameter == name && (trigger || Equals(r.value, value))))
            {
                pending.Add(new Pending { rule = rule, remaining = rule.time });
            }
        }

        internal static void StepAll(float dt)
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var animator in all.ToArray())
            {
                if (animator.gameObject == null || !animator.isActiveAndEnabled) continue;
                foreach (var p in animator.pending.ToArray())
                {
                    p.remaining -= dt * animator.speed;
                    if (p.remaining > 1e-4f) continue;
                    animator.pending.Remove(p);
                    try
                    {
                        p.rule.action(animator);
                    }
                    catch (Exception e)
                    {
                        EngineHost.errors.Add(e);
                        Console.Error.WriteLine($"Exception in animation event on {animator.name}: {e}");
                    }
                }
            }
        }
    }
}
