/*
 * Runs one named state at a time over a shared entity. A registered state gets its name and the
 * entity, and a repeated name replaces the earlier state; ChangeState ends the current state
 * before starting the next, and Update does nothing before the first ChangeState.
 */
using System.Collections.Generic;

namespace SolsaVex {
    /// <summary>
    /// Scene state machine: one FSMState per name, all working on the same entity.
    /// </summary>
    public class SceneFSMManager<T> {
        private T entity;
        private FSMState<T> current;
        private Dictionary<string, FSMState<T>> states = new Dictionary<string, FSMState<T>>();

        public SceneFSMManager(T entity) {
            this.entity = entity;
        }

        public void RegisterState(string name, FSMState<T> state) {
            state.StateName = name;
            state.RegisterEntity(entity);
            states[name] = state;
        }

        public void ChangeState(string name) {
            if(current != null)
                current.OnDestroy();
            // An unregistered name throws KeyNotFoundException after the old state's OnDestroy has
            // already run.
            current = states[name];
            current.OnStart();
        }

        public void Update() {
            if(current != null)
                current.OnUpdate();
        }
    }
}
