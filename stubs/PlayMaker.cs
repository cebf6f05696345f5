// Stand-in for PlayMaker (HutongGames.PlayMaker): an Fsm of named states, each a list of actions, with transitions
// by event name. Entering a state runs each action's OnEnter, then OnUpdate every frame until it finishes; when all
// have finished the FINISHED event fires. Fsm.Event leaves the state and enters the target at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActionCategoryAttribute : Attribute
    {
        /// <summary>
        /// The category is dropped, unlike PlayMaker, where the attribute keeps it.
        /// </summary>
        public ActionCategoryAttribute(string category) { }
    }

    public class FsmEvent
    {
        public readonly string Name;
        public FsmEvent(string name) { Name = name; }
    }

    public class FsmBool { public bool Value; }

    public class FsmInt { public int Value; }

    public class FsmGameObject { public GameObject Value; }

    public class FsmFloat
    {
        public float Value;
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public abstract class FsmStateAction
    {
        internal bool finished;
        internal FsmState State;

        public Fsm Fsm { get; internal set; }

        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        public void Finish()
        {
            finished = true;
            Fsm.CheckFinished(State);
        }
    }

    public class FsmState
    {
        public readonly string Name;
        internal readonly FsmStateAction[] Actions;
        internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
        internal bool entering;

        internal FsmState(string name, FsmStateAction[] actions) { Name = name; Actions = actions; }
    }

    public class Fsm
    {
        private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        private FsmState active;
        private int generation;

        public string ActiveStateName { get { return active == null ? null : active.Name; } }

        public void AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState(name, actions);
            foreach (var a in actions) { a.Fsm = this; a.State = state; }
            states[name] = state;
        }

        public void AddTransition(string from, string eventName, string to) { states[from].Transitions[eventName] = to; }

        public void Start(string stateName) { Enter(states[stateName]); }

        public void Event(FsmEvent fsmEvent) { Event(fsmEvent.Name); }

        public void Event(string eventName)
        {
            string target;
            // Only the active state's own transitions are looked up; PlayMaker also tries the
            // FSM's global transitions, which this stub lacks.
            if (active == null || !active.Transitions.TryGetValue(eventName, out target)) return;
            foreach (var a in active.Actions) a.OnExit();
            Enter(states[target]);
        }

        public void Update()
        {
            if (active == null) return;
            var state = active;
            var gen = generation;
            foreach (var a in state.Actions)
            {
                if (!a.finished) a.OnUpdate();
                if (gen != generation) return;
            }
        }

        internal void CheckFinished(FsmState state)
        {
            if (state == active && !state.entering && state.Actions.All(a => a.finished)) Event("FINISHED");
        }

        private void Enter(FsmState state)
        {
            active = state;
            var gen = ++generation;
            foreach (var a in state.Actions) a.finished = false;
            state.entering = true;
            foreach (var a in state.Actions)
            {
                a.OnEnter();
                if (gen != generation) break;
            }
            state.entering = false;
            if (gen == generation) CheckFinished(state);
        }
    }
}

// The component that runs an Fsm every frame.
public class PlayMakerFSM : MonoBehaviour
{
    public readonly HutongGames.PlayMaker.Fsm Fsm = new HutongGames.PlayMaker.Fsm();
    public string startState;

    protected void Start() { Fsm.Start(startState); }

    protected void Update() { Fsm.Update(); }
}
