/*
 * Owner of the live enemies and missiles: each frame it runs their states' OnUpdate unless paused,
 * then destroys those that requested "request_die", then applies any other requested state
 * FSMManager knows; it also keeps the score, mirrored to a label, and hands out ids.
 */
using UnityEngine;
using SolsaVex;
using System.Collections.Generic;

public class ObjectManager : SingletonBehaviour<ObjectManager> {
    [HideInInspector]
    public List<EnemyBehaviour> Planes{ get; private set;}
    [HideInInspector]
    public List<MissileBehaviour> Missiles{ get; private set;}

    public PlaneBehaviour F16;

    public UILabel ScoreLabel;

    private int score;
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            // ScoreLabel must be assigned before Score is set, including the reset to 0 in Start.
            ScoreLabel.text = score.ToString();
        }
    }

    // ポーズ
    public bool Pause {get;set;}

    /// <summary>
    /// Static, so ids keep counting across manager instances; post-increment hands out 0, 1, 2 and
    /// so on.
    /// </summary>
    static private int uniqID;
    public int GetUniqID()
    {
        return uniqID++;
    }

    // スピード
    public float MoveSpeed { get; set; }

    // ----------------
    // 主要関数
    // ----------------
	void Start () {
        // The lists are created here, so CreateEnemy and CreateMissile need Start to have run
        // first.
        this.Planes = new List<EnemyBehaviour>();
        this.Missiles = new List<MissileBehaviour>();

        this.MoveSpeed = 1;
        this.Score = 0;
	}

    public void Awake()
    {
        if (this != SingletonBehaviour<ObjectManager>.Instance)
        {
            GameObject.Destroy(this);
            return;
        }
    }

    public EnemyBehaviour CreateEnemy(string prefab_name)
    {
        EnemyBehaviour sprite = EnemyBehaviour.CreateEnemy(this.transform, prefab_name);
        this.Planes.Add(sprite);
        return sprite;
    }

    public MissileBehaviour CreateMissile(string prefab_name , Vector3 init_position)
    {
        // Missiles made here start in missile_init with count 0, the CreateMissile defaults.
        MissileBehaviour sprite = MissileBehaviour.CreateMissile(this.transform, prefab_name, init_position);
        this.Missiles.Add(sprite);
        return sprite;
    }

    public void DeleteMissile(MissileBehaviour missile)
    {
        // Only removes the missile from updates; its object is not destroyed here.
        if (this.Missiles.Contains(missile))
        {
            this.Missiles.Remove(missile);
        }
    }

    void Update()
    {
        this._updateState();

        // Requests set during OnUpdate are handled in the same frame, and removal runs first so a
        // dying object gets no state change.
        this._checkDestory();

        this._checkChangeState();
    }

    private void _updateState()
    {
        if (!Pause)
        {
            foreach (EnemyBehaviour sprite in this.Planes)
            {
                if (sprite.State != null)
                {
                    sprite.State.OnUpdate(sprite);
                }
            }

            foreach (MissileBehaviour missile in this.Missiles)
            {
                if (missile.State != null)
                {
                    missile.State.OnUpdate(missile);
                }
            }
        }
    }

    private void _checkDestory()
    {
        // Iterating backward keeps indexes valid while entries are removed.
        for (int i = this.Planes.Count - 1; 0 <= i; i--)
        {
            EnemyBehaviour sprite = this.Planes[i];
            if (sprite.RequestState == "request_die")
            {
                this.Planes.Remove(sprite);
                sprite.SelfDestroy();
            }
        }

        for (int i = this.Missiles.Count - 1; 0 <= i; i--)
        {
            MissileBehaviour missile = this.Missiles[i];
            if (missile.RequestState == "request_die")
            {
                this.Missiles.Remove(missile);
                missile.SelfDestroy();
            }
        }
    }

    private void _checkChangeState()
    {
        for (int i = this.Planes.Count - 1; 0 <= i; i--)
        {
            EnemyBehaviour sprite = this.Planes[i];
            // Empty and unregistered names fail IsState and stay as they are.
            if (SingletonBehaviour<FSMManager>.Instance.IsState(sprite.RequestState))
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(sprite, sprite.RequestState);
                // The request is cleared after ChangeState, so a request set by the new state's
                // OnStart is lost.
                sprite.RequestState = string.Empty;
            }
        }


        for (int i = this.Missiles.Count - 1; 0 <= i; i--)
        {
            MissileBehaviour missile = this.Missiles[i];
            if (SingletonBehaviour<FSMManager>.Instance.IsState(missile.RequestState))
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(missile, missile.RequestState);
                missile.RequestState = string.Empty;
            }
        }
    }
}
