/*
 * Missile object shared by enemy and player missiles: the creator picks the starting state, and
 * the fields hold what those states use, such as flight direction, launcher, target and drop-tween
 * completion.
 */
using UnityEngine;
using SolsaVex;

public class MissileBehaviour : GameBehaviour {

    public GameObject parentObject;
    public GameBehaviour targetBehaviour;

    public Vector3 moveDir = new Vector3();

    public float timer;

    public int count;

    public bool isDropFinish;

    public static MissileBehaviour CreateMissile(
        Transform parent_transform,
        string prefab,
        Vector3 position,
        string fsm = "missile_init",
        int count = 0)
    {
        GameObject go = ModelBehaviour.Create(parent_transform, prefab, true);
        Debug.Assert(go != null);

        // AddComponent<>だとStatic呼び出しになるので、
        MissileBehaviour sprite = go.GetComponent<MissileBehaviour>();
        if (sprite == null)
        {
            sprite = go.AddComponent("MissileBehaviour") as MissileBehaviour;
        }

        sprite.Init(parent_transform, prefab, position, fsm, count);

        return (sprite);
    }

    protected void Init(Transform parent_transform, string prefab, Vector3 position, string fsm, int _count)
    {
        this.Init();

        this.moveDir = Vector3.zero;
        this.targetBehaviour = null;
        this.isDropFinish = false;

        // count sets the drop delay in SelfMissileDrop, 0.1 s per step.
        this.count = _count;

        // Position is set before the state change so the starting state's OnStart can read it;
        // MissileInit aims from here.
        this.SetPosition(position);

        SingletonBehaviour<FSMManager>.Instance.ChangeState(this, fsm);
    }

    public void SetTarget(GameBehaviour target)
    {
        this.targetBehaviour = target;
    }

    // アニメーションFinish取得
    public void DropFinish()
    {
        // Called by the drop tween on completion; SelfMissileDrop polls the flag.
        this.isDropFinish = true;
    }
}
