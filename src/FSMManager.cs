/*
 * Registry of state objects by key that switches a GameBehaviour between states, calling the old
 * state's OnDestroy and then the new one's OnStart, and logging each call.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;
using Game.FSM;

public class FSMManager : SingletonBehaviour<FSMManager>
{
    // デバッグ出力
    const bool DebugPrintf = true;

    private Dictionary<string, BaseFSM> fsmList = new Dictionary<string, BaseFSM>();

    public void Awake(){
        if (this != SingletonBehaviour<FSMManager>.Instance){
            GameObject.Destroy(this);
            return;
        }
	}

    public void AddState<T>(string key, T fsm) where T:BaseFSM{
        Debug.Log("FSMManager.AddState[" + key + "]");
        // Registering a key again replaces the earlier state.
        this.fsmList[key] = fsm;
        fsm.StateName = key;
    }

    public bool IsState(string key)
    {
        // Empty keys return false, which is how a cleared RequestState is skipped.
        if (key == string.Empty)
        {
            return false;
        }
        return (this.fsmList.ContainsKey(key));
    }

    public BaseFSM GetState(string key){
        // Unknown keys throw KeyNotFoundException.
        return (this.fsmList[key]);
    }

    public void ChangeState(GameBehaviour sprite, string key){
        if (sprite.State != null)
        {
            _debugPrintf(sprite, "OnDestroy");
            sprite.State.OnDestroy(sprite);
        }

        sprite.State = this.GetState(key);
        _debugPrintf(sprite, "OnStart");
        // OnStart may call ChangeState itself, as enemy_init does, so one call can pass through
        // several states.
        sprite.State.OnStart(sprite);
    }

    private void _debugPrintf(GameBehaviour sprite, string func)
    {
        if (!DebugPrintf)
        {
            return;
        }
        Debug.Log(string.Format("[{0}] {1}.{2}", sprite.UniqId, sprite.State.StateName , func));
    }
}
