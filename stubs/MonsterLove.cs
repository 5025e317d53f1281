// Stand-in for MonsterLove's StateMachine: ChangeState calls the component's Old_Exit then New_Enter, and
// each frame the engine loop calls State_Update while the component runs; methods are found by name.
using System;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public abstract class StateMachine
    {
        internal MonoBehaviour component;
        internal abstract void Update();
    }

    public class StateMachine<T> : StateMachine where T : struct, Enum
    {
        bool hasState;
        public T State { get; private set; }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var machine = new StateMachine<T> { component = component };
            EngineLoop.machines.Add(machine);
            return machine;
        }

        public void ChangeState(T newState)
        {
            if (hasState && State.Equals(newState)) return;
            if (hasState) EngineLoop.Call(component, State + "_Exit");
            hasState = true;
            State = newState;
            EngineLoop.Call(component, State + "_Enter");
        }

        internal override void Update()
        {
            if (hasState) EngineLoop.Call(component, State + "_Update");
        }
    }
}
