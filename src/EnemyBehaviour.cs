/*
 * Enemy object that carries the flags the enemy states read and write; it is built from a prefab,
 * gets its component attached if the prefab lacks it, and starts in the enemy_init state.
 */
using UnityEngine;
using SolsaVex;

public class EnemyBehaviour : GameBehaviour
{
    public bool isAttack;
    public float escapeDir;
    public bool isHit;
    public GameObject mesh;
    public float time;

    public static EnemyBehaviour CreateEnemy(Transform parent_transform, string prefab)
    {
        GameObject go = ModelBehaviour.Create(parent_transform, prefab, true);
        Debug.Assert(go != null);

        // AddComponent<>だとStatic呼び出しになるので、
        EnemyBehaviour sprite = go.GetComponent<EnemyBehaviour>();
        if (sprite == null){
            // Adds the component by type name when the prefab has none.
            sprite = go.AddComponent("EnemyBehaviour") as EnemyBehaviour;
        }
    
        sprite.Init(parent_transform, prefab);

        return (sprite);
    }

    protected void Init(Transform parent_transform, string prefab)
    {
        this.Init();

        this.isAttack = false;
        this.escapeDir = 0;
        this.isHit = false;

        this.mesh = this.transform.FindChild("mesh").gameObject;
        this.mesh.SetActive(true);

        this.SetRotation(new Vector3(0, 0, 0));

        // Entering enemy_init repeats these resets and moves straight on to enemy_move.
        SingletonBehaviour<FSMManager>.Instance.ChangeState(this, "enemy_init");
    }

    /// <summary>
    /// 画面位置
    /// </summary>
    public Vector2 GetViewPortPoint(Camera camera)
    {
        // Viewport coordinates run from 0 to 1 across the given camera's view.
        Vector3 vpos = camera.WorldToViewportPoint(transform.position);
        Vector2 point = new Vector2(vpos.x, vpos.y);
        return point;
    }
}
