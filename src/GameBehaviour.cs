/*
 * Base for objects driven by FSMManager: it holds the current state, a pending state request read
 * by ObjectManager and an id from ObjectManager's counter.
 */
using UnityEngine;
using SolsaVex;
using Game.FSM;

public class GameBehaviour : SolsaVex.ModelBehaviour
{
    [SerializeField]
    private BaseFSM state;
    public BaseFSM State
    {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Empty means no request; "request_die" asks ObjectManager to destroy the object, and a
    /// registered state key asks it to switch.
    /// </summary>
    public string RequestState
    {
        get;
        set;
    }
    public int UniqId
    {
        get;
        set;
    }
    public int GameId
    {
        get;
        set;
    }

    public static GameBehaviour CreateGame(Transform parent_transform, string prefab)
    {
        GameObject go = ModelBehaviour.Create(parent_transform, prefab, true);
        Debug.Assert(go != null);

        // AddComponent<>だとStatic呼び出しになるので、
        GameBehaviour sprite = go.GetComponent<GameBehaviour>();
        if (sprite == null)
        {
            sprite = go.AddComponent("GameBehaviour") as GameBehaviour;
        }

        sprite.Init();

        return (sprite);
    }

    protected void Init()
    {
        base.Init();

        // Needs the ObjectManager singleton to exist before any object is created.
        this.UniqId = SolsaVex.SingletonBehaviour<ObjectManager>.Instance.GetUniqID();

        this.RequestState = string.Empty;
    }

    public override void SelfDestroy()
    {
        base.SelfDestroy();
    }

}
