/// <summary>
/// カメラ制御)
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;

/// <summary>
/// Singleton camera that works in block units: each frame it eases currentPosition toward the last
/// targetPosition entry and CurrentScale toward targetScale, runs a short shake, then writes world
/// units to the transform and orthographicSize.
/// </summary>
public class CameraBehaviour : SingletonBehaviour<CameraBehaviour> {

	// 定数
	const float CAMERA_SCALE = 0.85f;
	/// <summary>
	/// Block-to-world multiplier used in UpdatePosition; block x 10 lands at world x 6.4.
	/// </summary>
	const float BLOCK_WIDTH_PX = 0.64f;
	const float BLOCK_HEIGHT_PX = 0.64f;
	/// <summary>
	/// Per-second easing factor; at 60 frames per second it gives 0.05, so the camera covers 5% of
	/// the remaining gap per frame and snaps once the gap is within 0.05.
	/// </summary>
	const float CAMERA_SPEED = 3.0f;
	const float MIN_SCALE = 0.01f;
	const float MAX_SCALE = 4.0f;
	const float SHAKE_OFFSET = 0.05f;


	// プロパティ
	public SpriteBehaviour TargetObject { get; private set; }
	public float DefaultScale{
		protected get;
		set;
	}

	/* ---------------------
	*  メンバー変数
	* --------------------- */

	// 自身のカメラコンポーネント
	private Camera camera;

	// ワールドサイズ
	private Vector3 worldSize = new Vector3();
	// ワールド(画面)座標
	public Vector3 worldPosition = new Vector3();
	// 現在の表示位置情報
	public Vector3 currentPosition = new Vector3();

	// 移動目標座標
	private List<Vector3> targetPosition = new List<Vector3>();
	// 追従
	private SpriteBehaviour targetObject = null;

	// 目標スケール
	private float targetScale = 0;
	// 現在スケール
	public float CurrentScale = 0;

	// 横移動を制御
	private bool lockSideMove = false;

	// 横移動中心座標
	private float centerX = 0;
	// 横移動最小値
	private float minX = 0;
	// 横移動最大値
	private float maxX = 0;

    // シェイク量
    private Vector3 offsetPosition = new Vector3();

	// シェイク
	private int shakeStep = 0;

	// シェイク量  
	private float shakeLevel = 0;


    public void SetCenter(float x)
    {
        this.centerX = x;
    }

    /// <summary>
    /// Limits that _move applies to a followed object's x, only while LockSideMove(true) is set.
    /// </summary>
    public void SetRange(float min, float max)
    {
        this.minX = min;
        this.maxX = max;
    }

	/* ---------------------
	*  基本関数
	* --------------------- */
	/// <summary>
	/// 初期化
	/// </summary>
	public void Awake() {
		// A second CameraBehaviour removes its own component and skips setup.
		if (this != SingletonBehaviour<CameraBehaviour>.Instance) {
			GameObject.Destroy(this);
			return;
		}

		// 自身のカメラを取得
		this.camera = this.GetComponent<Camera>();

		// 表示座標情報を初期化
		this.DefaultScale = CAMERA_SCALE;
		this.CurrentScale = this.DefaultScale;
		this.targetScale = this.DefaultScale;

		this.shakeLevel = SHAKE_OFFSET;

		// 移動目標座標を初期化
		this.targetPosition.Add(Vector3.zero);
		// Two seeds start the list at Count 2; pushes overwrite index 1 or append, so it never
		// exceeds two entries and PopTargetPosition can fall back to index 0.
		this.targetPosition.Add(Vector3.zero);
	}

    public Vector2 ScreenToWorldPoint(Vector2 position)
    {
        // Worldに変換
        Vector3 point = this.camera.ScreenToWorldPoint(position);
        return point;
    }

	// ワールドサイズ
	public void SetWorldSize(Vector3 size) {
		this.worldSize = size;
		// Centers on the world; a size of (10, 20) gives (5, 9.5).
		this.SetPosition(new Vector3(size.x / 2, size.y / 2 - 0.5f, 0));

		// ブロック/4
		float y = 3 * size.x / 4 - 0.25f;
		// 画面幅WORLD座標
		float scale = y / (BLOCK_WIDTH_PX * 10);
		Debug.Log("y:" + y + " / scale:" + scale);
		if (scale < 0.546875f){
			scale = 0.546875f;
		}
        this.SetScale(scale);
	}

	// 位置情報
	public Vector3 GetPosition() {
		return this.currentPosition;
	}
	/// <summary>
	/// Jump move: the target list becomes this single point, so _move has no gap to ease unless a
	/// followed object rewrites it.
	/// </summary>
	public void SetPosition(Vector3 position) {
		this.currentPosition = position;

		this.SetTargetPosition(position);
		this.UpdatePosition();
	}
	public void AddPosition(Vector3 position) {
		this.SetPosition(new Vector3(
			this.currentPosition.x + position.x,
			this.currentPosition.y + position.y,
			this.currentPosition.z + position.z
			));
	}

	/// <summary>
	/// Leaves exactly one entry, so PopTargetPosition returns early until another push adds a
	/// second.
	/// </summary>
	public void SetTargetPosition(Vector3 position, float scale = -1) {
		this.targetPosition.Clear();

		this.PushTargetPosition(position, scale);
	}
	/// <summary>
	/// A scale of -1 keeps the current targetScale.
	/// </summary>
	public void PushTargetPosition(Vector3 position, float scale = -1) {
		if (1 < this.targetPosition.Count) {
			this.targetPosition[1] = position;
		}
		else {
			this.targetPosition.Add(position);
		}

		// スケール補正
		if (scale != -1) {
			this.targetScale = Math.Range(MIN_SCALE, scale, MAX_SCALE);
		}
	}
	/// <summary>
	/// A null sprite still clears targetObject, ending the follow without changing targets or
	/// scale.
	/// </summary>
	public void PushTargetObject(SpriteBehaviour sprite, float scale = -1) {
		this.targetObject = sprite;
		if (sprite != null) {
			// Only the start point is pushed here; _move re-reads the object's position every frame
			// while it is followed, and PopTargetPosition ends the follow.
			this.PushTargetPosition(sprite.GetPosition(), scale);
		}
	}
	/// <summary>
	/// Falls back to the index 0 target, ends following and restores DefaultScale; with one entry
	/// it changes nothing, follow included.
	/// </summary>
	public void PopTargetPosition() {
		if (this.targetPosition.Count == 1) {
			return;
		}

		// 最終目標座標を削除
		this.targetPosition.RemoveAt(this.targetPosition.Count - 1);

		// 追従を解除
		this.targetObject = null;

		// スケールは戻す
		this.targetScale = this.DefaultScale;
	}

    public void LockSideMove(bool sw)
    {
        this.lockSideMove = sw;
    }

	// 振動
	public void Shake(float shake_px = SHAKE_OFFSET) {
		// 無限振動を防ぐ
		if (this.shakeStep != 0) {
			return;
		}
		this.shakeStep = 1;
		this.shakeLevel = shake_px;
	}

	/// <summary>
	/// カメラが移動中か
	/// </summary>
	public bool IsMove() {
		// Following always counts as moving, so _scale runs every frame during a follow.
		if (this.targetObject != null) {
			return (true);
		}

		if (this.targetScale != this.CurrentScale) {
			return (true);
		}

		int last = this.targetPosition.Count;
		if (0 < last && this.targetPosition[last - 1] != this.currentPosition) {
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// 表示位置を更新
	/// </summary>
	protected void UpdatePosition() {
		this.worldPosition = new Vector3(
			BLOCK_WIDTH_PX * this.currentPosition.x + this.offsetPosition.x,
			BLOCK_HEIGHT_PX * this.currentPosition.y + this.offsetPosition.y,
			0);

		this.transform.position = this.worldPosition;
	}

    /// <summary>
    /// スケール設定
    /// </summary>
    /// <param name="scale"></param>
    public void SetScale(float scale)
    {
        scale = Math.Range(MIN_SCALE, scale, MAX_SCALE);
        this.CurrentScale = this.targetScale = scale;

        this.UpdateScale();
    }

    public void SetTargetScale(float scale)
    {
        scale = Math.Range(MIN_SCALE, scale, MAX_SCALE);

        this.targetScale = scale;
    }

    /// <summary>
    /// 表示スケールを更新
    /// </summary>
    protected void UpdateScale()
    {
        // Half the view height; the default 0.85 gives 6.4 × 0.85 = 5.44.
        this.camera.orthographicSize = (BLOCK_HEIGHT_PX * 10) * this.CurrentScale;
    }

	/*
	 * ---------------------
	 * 公開関数
	 * ---------------------
	 */
	/// <summary>
	/// カリング
	/// </summary>
	/// <returns><c>true</c>, if culling was ised, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool IsCulling(GameBehaviour obj) {
		Vector3 position;
		position = obj.GetPosition();

        float worldy = position.y;

		// Objects more than 5 below or above the camera's y are culled; with the camera at 10, y
		// from 5 to 15 inclusive is kept.
		float ay = this.currentPosition.y - 8 + 3;
		if (worldy < ay) {
			return (true);
		}

		float by = this.currentPosition.y + 8 - 3;
		if (by < worldy) {
			return (true);
		}
		return (false);
	}

	/*
	 * ---------------------
	 * 主要関数
	 * ---------------------
	 */
	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		// IsMove is read once for both steps; _shake runs last and calls UpdatePosition again so
		// this frame's offset shows.
		bool is_move = this.IsMove();

		// スケール更新
		this._scale(is_move);

		// 表示位置更新
		this._move(is_move);

		// 振動更新
		this._shake();
	}

	/// <summary>
	/// スケール更新
	/// </summary>
	/// <param name="is_move">If set to <c>true</c> is_move.</param>
	private void _scale(bool is_move) {
		if (! is_move) {
			return;
		}

		// 目標スケール距離
		float SCALE_DISTANCE = this.targetScale - this.CurrentScale;

		// Snaps within deltaTime; otherwise closes a fraction of the gap, e.g. 0.85 toward 1.0 at
		// 1/60 s adds 0.15 × 0.05 = 0.0075.
		int sign = Mathf.Abs(SCALE_DISTANCE) <= Time.deltaTime ? 0 : (0 <= SCALE_DISTANCE ? 1 : -1);

        // 移動量計算用の方向ベクトル
        if (sign == 0)
        {
            this.CurrentScale = this.targetScale;
        }
        else {
            // 目標座標までの距離
            SCALE_DISTANCE *= Time.deltaTime * CAMERA_SPEED;

            // カメラを移動
            this.CurrentScale += SCALE_DISTANCE;
        }

	    // カメラ表示更新
        this.UpdateScale();
    }

	/// <summary>
	/// 表示位置更新
	/// </summary>
	/// <param name="is_move">If set to <c>true</c> is move.</param>
	private void _move(bool is_move) {
		int last = this.targetPosition.Count - 1;
		if (last < 0) {
			return;
		}

		if(this.targetObject){
			// Refreshed from the followed object each frame, so the camera chases where it is now.
			this.targetPosition[last] = this.targetObject.GetPosition();
            if (this.lockSideMove)
            {
                float x = Math.Range(this.minX, this.targetPosition[last].x, this.maxX);
                this.targetPosition[last] = new Vector3(
                    x,
                    this.targetPosition[last].y,
                    this.targetPosition[last].z);
            }
		}

		float CAMERA_DISTANCE = Time.deltaTime * CAMERA_SPEED;

		// 目標座標の距離
		float distance = Vector3.Distance(this.targetPosition[last], this.currentPosition);
		// 距離が程よいなら、目的にいけ
		if (distance <= CAMERA_DISTANCE) {
			this.currentPosition = this.targetPosition[last];
		}
		else {
			// The snap test uses full 3D distance, but the eased position keeps only x and y.
			float rate = Time.deltaTime * CAMERA_SPEED;

			// カメラを移動
			this.currentPosition = new Vector3(
				this.currentPosition.x + (this.targetPosition[last].x - this.currentPosition.x) * rate,
				this.currentPosition.y + (this.targetPosition[last].y - this.currentPosition.y) * rate,
				0);
		}

		// カメラ表示更新
		this.UpdatePosition();
	}

	/// <summary>
	/// シェイク更新
	/// </summary>
	private void _shake(){
		// Ten updates per shake: offsets from steps 1, 3, 5 and 7 each hold two frames, step 9
		// clears it, and step 10 returns to 0 so Shake works again.
		switch (this.shakeStep) {
			case 0:
				return;
		
			case 1:
                this.offsetPosition = new Vector3() { x=this.shakeLevel, y = -this.shakeLevel, z=0 };
				this.shakeStep++;
				break;
			case 2:
				this.shakeStep++;
				break;
			case 3:
                this.offsetPosition = new Vector3() { x = -this.shakeLevel, y = this.shakeLevel, z = 0 };
				this.shakeStep++;
				break;
			case 4:
				this.shakeStep++;
				break;
			case 5:
                this.offsetPosition = new Vector3() { x = -this.shakeLevel, y = -this.shakeLevel, z = 0 };
				this.shakeStep++;
				break;
			case 6:
				this.shakeStep++;
				break;
			case 7:
                this.offsetPosition = new Vector3() { x = this.shakeLevel, y = this.shakeLevel, z = 0 };
				this.shakeStep++;
				break;
			case 8:
				this.shakeStep++;
				break;
			case 9:
                this.offsetPosition = Vector3.zero;
				this.shakeStep++;
				break;

			case 10:
				this.shakeStep = 0;
				break;

			default:
				break;
			}

		// 表示位置更新
		this.UpdatePosition();
	}
}
