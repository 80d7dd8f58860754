// Stand-in for UnityEngine.Animator (Unity engine): no animation is played; it keeps its bool
// parameters and its triggers (a trigger stays set until reset, nothing consumes
// it), and sends the animation events a scene registered a given game time after their trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Configuration from the scene: copied to clones like any serialized field.
        private List<AnimationEventSpec> animationEvents = new List<AnimationEventSpec>();

        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] private List<PendingEvent> pending = new List<PendingEvent>();

        private struct AnimationEventSpec
        {
            public string trigger;
            public string method;
            public float delay;
        }

        private sealed class PendingEvent
        {
            public string trigger;
            public string method;
            public float remaining;
        }

        // Host: when `trigger` becomes set, `method` is sent to this object's MonoBehaviours
        // `delay` seconds of game time later (the clip's event at the end of its animation).
        public void AddAnimationEvent(string trigger, string method, float delay)
        {
            animationEvents.Add(new AnimationEventSpec { trigger = trigger, method = method, delay = delay });
        }

        // Host: whether the trigger is currently set.
        public bool IsTriggerSet(string name)
        {
            return triggers.Contains(name);
        }

        public void SetTrigger(string name)
        {
            if (!triggers.Add(name))
            {
                return;
            }
            foreach (AnimationEventSpec spec in animationEvents)
            {
                if (spec.trigger == name)
                {
                    pending.Add(new PendingEvent { trigger = name, method = spec.method, remaining = spec.delay });
                }
            }
        }

        // Clears the trigger; the animation it started is left, so its events no longer come.
        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
            pending.RemoveAll(p => p.trigger == name);
        }

        // A trigger parameter reads as a bool too: true while set.
        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) ? value : triggers.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // Called by the loop: pending events of active, enabled animators count down and fire.
        internal static void StepAll(float dt)
        {
            foreach (Animator animator in Engine.ActiveComponents<Animator>())
            {
                if (animator.enabled && animator.pending.Count > 0)
                {
                    animator.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            foreach (PendingEvent due in pending.ToArray())
            {
                due.remaining -= dt;
                if (due.remaining <= 0f && !destroyed)
                {
                    pending.Remove(due);
                    Engine.SendToObject(gameObject, due.method);
                }
            }
        }
    }
}
