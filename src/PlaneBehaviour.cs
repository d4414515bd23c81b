/*
 * Controls the plane from touch input. GetTouchPoint maps the touch into -1..1 through a rect;
 * TouchPoint also feeds RollInput, which spots a flick from one side of the rect to the other.
 * TweenAdjust moves touchPositionObject either directly or by a short tween and returns its
 * position. UpdatePosition turns such a position into the plane's offset, yaw, roll, ellon angles
 * and camera tilt. LockCursor sweeps a cursor over the view and adds enemies under it to lockList.
 * It launches a missile at each lock after 0.2 s and drops locks whose targets are hit, inactive
 * or at z 20 or nearer.
 */
using System;
using System.Collections.Generic;
using SolsaVex;
using DG.Tweening;
using UnityEngine;

public class PlaneBehaviour : GameBehaviour
{
	public enum TouchState
	{
		Idle,
		Direct,
		Tween,
		Roll,
		Rolling
	}

	public enum OverInput
	{
		None,
		Left,
		Right
	}

	[SerializeField]
	public Camera camera3d;

	[SerializeField]
	public Camera camera2d;

	[SerializeField]
	public GameObject mesh;

	/// <summary>
	/// TweenAdjust's mode; Roll moves to Rolling, and no branch here leaves Rolling.
	/// </summary>
	[HideInInspector]
	public PlaneBehaviour.TouchState touchState;

	[SerializeField]
	public GameObject touchPositionObject;

	/// <summary>
	/// Touch point from the previous TweenAdjust call; TouchPoint measures the move against it.
	/// </summary>
	[HideInInspector]
	public Vector2 touchPositionLog = default(Vector2);

	/// <summary>
	/// Side the touch last went beyond, kept armed for 0.3 s; None when disarmed.
	/// </summary>
	[HideInInspector]
	public PlaneBehaviour.OverInput rollState;

	/// <summary>
	/// Set by RollInput to the opposite side when the touch crosses over while armed; not cleared
	/// in this class.
	/// </summary>
	[HideInInspector]
	public PlaneBehaviour.OverInput execRoll;

	[HideInInspector]
	public float rollTimer;

	public GameObject lockObject;

	/// <summary>
	/// Current locks in the order made, with at most one per enemy UniqId.
	/// </summary>
	public List<LockOnCursor> lockList = new List<LockOnCursor>();

	public float rollRot = 0f;

	[SerializeField]
	public GameObject obj_x;

	[SerializeField]
	public GameObject obj_y;

	[SerializeField]
	public GameObject obj_rot_x;

	[SerializeField]
	public GameObject obj_rot_y;

	[SerializeField]
	public GameObject obj_rot_z;

	[SerializeField]
	public GameObject obj_camera_rot;

	public Vector2 touchPosition;

	public bool isHit;

	public float time;

	/// <summary>
	/// Two objects tilted opposite ways by UpdatePosition; both entries must be set.
	/// </summary>
	[SerializeField]
	public GameObject[] ellon = new GameObject[2];

	/// <summary>
	/// One lock on one enemy. It goes Locking, then Launch once Timer runs out, and is dropped when
	/// its target is hit, gone or comes within z 20.
	/// </summary>
	public class LockOnCursor
	{
		public EnemyBehaviour target;

		public GameObject cursor;

		public LockOnCursor.State state;

		/// <summary>
		/// Counts down in LockCursor; the missile launches on the first frame it is 0 or below.
		/// </summary>
		public float Timer = 0.2f;

		public enum State
		{
			Locking,
			Launch,
			Hit
		}

		public LockOnCursor(EnemyBehaviour enemy)
		{
			// Takes its cursor from NGUIBehaviour.Create; LockCursor releases it to NGUIObjectPool
			// when the lock is dropped.
			this.cursor = NGUIBehaviour.Create(null, "Prefabs/NGUI/LockOnCursor", true, false);
			this.state = LockOnCursor.State.Locking;
			this.target = enemy;
		}
	}

	private void Awake()
	{
		this.touchPosition = default(Vector2);
	}

	private void OnTriggerEnter(Collider other)
	{
		// Set on any trigger contact and not cleared in this class.
		this.isHit = true;
	}

	/// <summary>
	/// Distance from default_position, or 0 with touchPosition snapped back when it lies within
	/// play_length.
	/// </summary>
	public float PlayAdjust(ref Vector2 touchPosition, Vector2 default_position, float play_length)
	{
		float length = Vector2.Distance(default_position, touchPosition);
		if (length < play_length)
		{
			length = 0f;
			touchPosition = default_position;
		}
		return length;
	}

	/// <summary>
	/// Entering a side arms a 0.3 s window, and staying there refreshes it. Reaching the opposite
	/// side while armed sets execRoll to that side. E.g. Left on one frame, then Right within 0.3 s
	/// of moving touches, gives execRoll Right.
	/// </summary>
	public void RollInput(PlaneBehaviour.OverInput input_type, float touch_length)
	{
		// With no finger down the state resets before the switch.
		if (InputManager.GetTouchCount() == 0)
		{
			this.rollState = PlaneBehaviour.OverInput.None;
		}
		switch (this.rollState)
		{
		case PlaneBehaviour.OverInput.None:
			if (input_type != PlaneBehaviour.OverInput.None)
			{
				this.rollTimer = 0.3f;
				this.rollState = input_type;
			}
			break;
		case PlaneBehaviour.OverInput.Left:
			if (input_type == PlaneBehaviour.OverInput.None)
			{
				// A near-still touch, 0.05 or less since the logged point, disarms at once;
				// otherwise the timer runs down.
				if (touch_length <= 0.05f)
				{
					this.rollState = PlaneBehaviour.OverInput.None;
				}
				this.rollTimer -= Time.deltaTime;
				if (this.rollTimer <= 0f)
				{
					this.rollState = PlaneBehaviour.OverInput.None;
				}
			}
			else if (input_type == PlaneBehaviour.OverInput.Left)
			{
				this.rollTimer = 0.3f;
			}
			// Crossing to the opposite side sets the roll but leaves rollState on the first side
			// without refreshing the timer.
			if (input_type == PlaneBehaviour.OverInput.Right)
			{
				this.execRoll = input_type;
			}
			break;
		case PlaneBehaviour.OverInput.Right:
			if (input_type == PlaneBehaviour.OverInput.None)
			{
				if (touch_length <= 0.05f)
				{
					this.rollState = PlaneBehaviour.OverInput.None;
				}
				this.rollTimer -= Time.deltaTime;
				if (this.rollTimer <= 0f)
				{
					this.rollState = PlaneBehaviour.OverInput.None;
				}
			}
			else if (input_type == PlaneBehaviour.OverInput.Right)
			{
				this.rollTimer = 0.3f;
			}
			if (input_type == PlaneBehaviour.OverInput.Left)
			{
				this.execRoll = input_type;
			}
			break;
		}
	}

	/// <summary>
	/// Maps the touch through rect (see GetTouchPoint) and feeds RollInput with the over-input and
	/// the move since touchPositionLog, every frame.
	/// </summary>
	public PlaneBehaviour.OverInput TouchPoint(ref Vector2 touch_point, Rect rect)
	{
		PlaneBehaviour.OverInput over = PlaneBehaviour.GetTouchPoint(ref touch_point, rect);
		// touchPositionLog starts at zero, so before any TweenAdjust call this length is the
		// distance from centre.
		this.RollInput(over, Vector2.Distance(touch_point, this.touchPositionLog));
		return over;
	}

	/// <summary>
	/// The touch in centred viewport units (-0.5 to 0.5) mapped through rect to -1..1 on each axis
	/// and clamped; Left or Right when it lies beyond the rect's side. No touch leaves touch_point
	/// as it is and gives None.
	/// </summary>
	public static PlaneBehaviour.OverInput GetTouchPoint(ref Vector2 touch_point, Rect rect)
	{
		if (InputManager.GetTouchCount() == 0)
		{
			return PlaneBehaviour.OverInput.None;
		}
		Vector2 touch = InputManager.GetTouchPosition();
		// A touch at the screen's centre gives p = (0, 0).
		Vector2 p = new Vector2(touch.x / Screen.width - 0.5f, touch.y / Screen.height - 0.5f);
		// E.g. rect (-0.25, -0.5, 0.5, 0.5) has centre (0, -0.25) and half-sizes 0.25; p = (0.1,
		// 0) maps to (0.4, 1).
		touch_point = new Vector2(Mathf.Clamp((p.x - rect.center.x) / (rect.width / 2f), -1f, 1f), Mathf.Clamp((p.y - rect.center.y) / (rect.height / 2f), -1f, 1f));
		// The side tests use the unclamped p, so a touch beyond a side is both clamped to ±1 and
		// reported.
		if (p.x < rect.xMin)
		{
			return PlaneBehaviour.OverInput.Left;
		}
		return rect.xMax < p.x ? PlaneBehaviour.OverInput.Right : PlaneBehaviour.OverInput.None;
	}

	/// <summary>
	/// Returns the object's position from before this call's move, so a tween started now shows
	/// only on later frames.
	/// </summary>
	public Vector3 TweenAdjust(Vector2 touch_position, float touch_length)
	{
		Vector3 localPosition = this.touchPositionObject.transform.localPosition;
		// The gap from the object to the new touch decides, in directOrTween, between a jump and a
		// tween.
		float distance = Vector2.Distance(localPosition, touch_position);
		switch (this.touchState)
		{
		case PlaneBehaviour.TouchState.Idle:
			this.directOrTween(touch_position, distance);
			break;
		case PlaneBehaviour.TouchState.Direct:
			// Releasing the finger tweens the object back to the centre.
			if (InputManager.GetTouchCount() == 0)
			{
				this.touchState = PlaneBehaviour.TouchState.Idle;
				this.setTweenTouchPosition(Vector3.zero);
			}
			else
			{
				this.directOrTween(touch_position, distance);
			}
			break;
		case PlaneBehaviour.TouchState.Tween:
			if (InputManager.GetTouchCount() == 0)
			{
				this.touchState = PlaneBehaviour.TouchState.Idle;
				this.setTweenTouchPosition(Vector3.zero);
			}
			else if (0.001f < touch_length)
			{
				this.directOrTween(touch_position, distance);
			}
			break;
		// Roll becomes Rolling on the next call; Rolling ignores touches.
		case PlaneBehaviour.TouchState.Roll:
			this.touchState = PlaneBehaviour.TouchState.Rolling;
			break;
		case PlaneBehaviour.TouchState.Rolling:
			break;
		}
		// Logged in every state, so TouchPoint's next length is measured from here.
		this.touchPositionLog = touch_position;
		return localPosition;
	}

	public void UpdatePosition(Vector3 position)
	{
		// obj_x closes a quarter of the gap per call: from 0 toward 1 it goes to 0.25, then
		// 0.4375.
		float gap = position.x - this.obj_x.transform.localPosition.x;
		this.obj_x.transform.localPosition = new Vector3(this.obj_x.transform.localPosition.x + gap * 0.25f, 0f, 0f);
		// Yaw faces along the remaining gap, easing to straight ahead as obj_x catches up, plus 15
		// degrees per unit of position.x.
		Vector3 forward = new Vector3(position.x - this.obj_x.transform.localPosition.x, 0f, 1f);
		this.obj_rot_y.transform.rotation = Quaternion.LookRotation(forward) * Quaternion.AngleAxis(15f * position.x, Vector3.up);
		this.obj_rot_z.transform.localEulerAngles = new Vector3(0f, 0f, 80f * position.x);
		Debug.Log("ellon:" + position.x.ToString());
		// The two angles move opposite ways by 30 degrees per unit x: at x = 1 they are 60 and
		// 300.
		this.ellon[0].transform.localEulerAngles = new Vector3(90f - position.x * 30f, -90f, 0f);
		this.ellon[1].transform.localEulerAngles = new Vector3(270f + position.x * 30f, -90f, 0f);
		float z = position.x * 60f;
		float x = position.y * 15f;
		this.obj_camera_rot.transform.localEulerAngles = new Vector3(x, 0f, z);
		this.touchPosition = new Vector2(position.x, position.y);
		// The plane's x is 0.6 of obj_x; y comes from obj_y, which this method does not change.
		base.transform.localPosition = new Vector3(this.obj_x.transform.localPosition.x * 0.6f, this.obj_y.transform.localPosition.y, 0f);
		base.transform.localEulerAngles = new Vector3(this.obj_rot_z.transform.eulerAngles.z, this.obj_rot_y.transform.eulerAngles.y + 90f, this.obj_rot_x.transform.eulerAngles.x);
		// The camera takes the rig's pitch and roll negated, with no yaw.
		this.camera3d.transform.localEulerAngles = new Vector3(-this.obj_camera_rot.transform.eulerAngles.x, 0f, -this.obj_camera_rot.transform.eulerAngles.z);
	}

	public void LockCursor(Vector3 position)
	{
		// The cursor sits at half of position.x along a line turned by the camera roll, scaled by
		// 640 into UI units.
		Vector3 lockCursorPosition = this.getLockCursorPosition(position.x * 0.5f, -this.obj_camera_rot.transform.eulerAngles.z);
		this.lockObject.transform.localPosition = new Vector3(lockCursorPosition.x * 640f, lockCursorPosition.y * 640f, 0f);
		// The cursor is measured with camera2d and enemies with camera3d; a lock needs the enemy
		// within 0.05 of viewport width to the cursor's right.
		Vector3 cursorViewportPoint = this.camera2d.WorldToViewportPoint(this.lockObject.transform.position);
		this.lockObject.transform.localEulerAngles = new Vector3(0f, 0f, this.obj_camera_rot.transform.eulerAngles.z - this.obj_rot_z.transform.eulerAngles.z);
		// Walks backwards so removing an entry doesn't skip the next one.
		for (int i = this.lockList.Count - 1; 0 <= i; i--)
		{
			LockOnCursor lockOnCursor = this.lockList[i];
			if (lockOnCursor.state == PlaneBehaviour.LockOnCursor.State.Launch)
			{
				// Launched locks go once the target is hit, inactive or at z 20 or nearer; Locking
				// ones go only on the z test.
				if (lockOnCursor.target.isHit || !lockOnCursor.target.active || lockOnCursor.target.GetPosition().z <= 20f)
				{
					this.lockList.Remove(lockOnCursor);
					SingletonBehaviour<NGUIObjectPool>.Instance.ReleaseGameObject(lockOnCursor.cursor);
				}
			}
			else if (lockOnCursor.state == PlaneBehaviour.LockOnCursor.State.Locking && lockOnCursor.target.GetPosition().z <= 20f)
			{
				this.lockList.Remove(lockOnCursor);
				SingletonBehaviour<NGUIObjectPool>.Instance.ReleaseGameObject(lockOnCursor.cursor);
			}
		}
		// Passed as CreateMissile's last argument, counting from 0 within this call.
		int uniqIdAccum = 0;
		if (0 < this.lockList.Count)
		{
			foreach (LockOnCursor lockOnCursor in this.lockList)
			{
				// The timer keeps running after launch, but only Locking fires, so each lock
				// launches once.
				lockOnCursor.Timer -= Time.deltaTime;
				if (lockOnCursor.state == PlaneBehaviour.LockOnCursor.State.Locking && lockOnCursor.Timer <= 0f)
				{
					MissileBehaviour missileBehaviour = MissileBehaviour.CreateMissile(null, "Prefabs/Objects/MissileSelf", base.transform.position, "self_missile_init", uniqIdAccum++);
					// Placed 0.1 above the plane and added to ObjectManager.Missiles.
					missileBehaviour.SetPosition(base.transform.position + new Vector3(0f, 0.1f, 0f));
					missileBehaviour.SetTarget(lockOnCursor.target);
					missileBehaviour.parentObject = base.transform.gameObject;
					lockOnCursor.state = PlaneBehaviour.LockOnCursor.State.Launch;
					SingletonBehaviour<ObjectManager>.Instance.Missiles.Add(missileBehaviour);
				}
			}
		}
		this.lockObject.SetActive(true);
		foreach (EnemyBehaviour enemyBehaviour in SingletonBehaviour<ObjectManager>.Instance.Planes)
		{
			if (!enemyBehaviour.isHit)
			{
				// The same z limit that drops locks above also stops new ones here.
				if (enemyBehaviour.GetPosition().z <= 20f)
				{
					continue;
				}
				Vector2 enemyViewportPoint = enemyBehaviour.GetViewPortPoint(this.camera3d);
				if (cursorViewportPoint.x <= enemyViewportPoint.x && enemyViewportPoint.x <= cursorViewportPoint.x + 0.05f)
				{
					bool alreadyLocked = false;
					foreach (LockOnCursor lockedCursor in this.lockList)
					{
						// Matching on UniqId keeps one lock per enemy while the cursor stays over
						// it for many frames.
						if (lockedCursor.target.UniqId == enemyBehaviour.UniqId)
						{
							alreadyLocked = true;
							break;
						}
					}
					if (!alreadyLocked)
					{
						LockOnCursor lockOnCursor = new LockOnCursor(enemyBehaviour);
						lockOnCursor.Timer = 0.2f;
						this.lockList.Add(lockOnCursor);
						// Sound effect 0 plays once per new lock.
						SingletonBehaviour<SoundManager>.Instance.PlaySE(0);
					}
				}
			}
		}
		// Each cursor follows its target's viewport point in a 640 by 1136 space centred on 0;
		// viewport (0.75, 0.5) gives (160, 0).
		for (int j = 0; j < this.lockList.Count; j++)
		{
			if (this.lockList[j].state != PlaneBehaviour.LockOnCursor.State.Hit)
			{
				EnemyBehaviour target = this.lockList[j].target;
				if (target != null)
				{
					Vector2 targetViewportPoint = target.GetViewPortPoint(this.camera3d);
					Vector3 localPosition = new Vector3((targetViewportPoint.x - 0.5f) * 640f, (targetViewportPoint.y - 0.5f) * 1136f, 0f);
					this.lockList[j].cursor.transform.localPosition = localPosition;
					this.lockList[j].cursor.transform.localEulerAngles = new Vector3(0f, 0f, this.obj_camera_rot.transform.eulerAngles.z - this.obj_rot_z.transform.eulerAngles.z);
				}
			}
		}
	}

	private Vector3 getLockCursorPosition(float x, float rot)
	{
		// Turning about -z by the negated roll that LockCursor passes equals turning about +z by
		// the roll; x = 0.5 at 90 degrees gives (0, 0.5, 0).
		Quaternion rotation = Quaternion.AngleAxis(rot, new Vector3(0f, 0f, -1f));
		Vector3 point = new Vector3(x, 0f, 0f);
		return rotation * point;
	}

	private void directOrTween(Vector3 touch_pos, float length)
	{
		// Frames without a touch change neither state nor object.
		if (InputManager.GetTouchCount() == 0)
		{
			return;
		}
		// Under 0.3 the object jumps to the touch; at 0.3 or more it tweens there over 0.25 s.
		if (length < 0.3f)
		{
			this.touchState = PlaneBehaviour.TouchState.Direct;
			this.setDirectTouchPosition(touch_pos);
		}
		else
		{
			this.touchState = PlaneBehaviour.TouchState.Tween;
			this.setTweenTouchPosition(touch_pos);
		}
	}

	private void setDirectTouchPosition(Vector3 pos)
	{
		this.touchPositionObject.transform.localPosition = pos;
	}

	/// <summary>
	/// Kills only the touch position object's own tween before starting a 0.25 s move.
	/// </summary>
	private void setTweenTouchPosition(Vector3 pos)
	{
		this.touchPositionObject.transform.DOKill();
		this.touchPositionObject.transform.DOLocalMove(pos, 0.25f, false);
	}
}
