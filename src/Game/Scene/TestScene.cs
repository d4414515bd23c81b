/*
 * Test rig driven by the touch. Each frame it maps the touch into a rectangle and spreads the
 * result over helper objects: one each for x offset, y offset and rotation about each axis. Their
 * values are then combined into obj's position and angles and the main camera's pitch and roll. A
 * missile object moves along negative z at 30 units a second. The camera rig is set directly when
 * the touch moved less than 100 since the last frame, and otherwise is tweened there over half a
 * second.
 */
using SolsaVex;
using DG.Tweening;
using UnityEngine;

namespace Game.Scene
{
	public class TestScene : SystemBehaviour
	{
		[SerializeField]
		private UILabel label;

		[SerializeField]
		private Camera camera;

		[SerializeField]
		private GameObject obj;

		[SerializeField]
		private GameObject obj_x;

		[SerializeField]
		private GameObject obj_y;

		[SerializeField]
		private GameObject obj_rot_x;

		[SerializeField]
		private GameObject obj_rot_y;

		[SerializeField]
		private GameObject obj_rot_z;

		[SerializeField]
		private GameObject obj_camera_rot;

		public GameObject missile;

		/// <summary>
		/// Last frame's touch point, used as the baseline for the move length.
		/// </summary>
		private Vector2 touchPosition;

		public void Start()
		{
			this.touchPosition = default(Vector2);
			DOTween.Init(true, false, LogBehaviour.Default);
		}

		/// <summary>
		/// Returns the distance between the two points. When it is under play_length, it returns 0
		/// and snaps touchPosition to default_position: e.g. a 0.1 move with play_length 0.2 gives
		/// 0.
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

		public void Update()
		{
			// Starts at zero each frame; with no touch TouchPoint leaves it so, and the rig
			// returns to centre.
			Vector2 touchPosition = new Vector2();
			Vector3 localPosition = this.missile.transform.localPosition;
			this.missile.transform.localPosition = new Vector3(localPosition.x, localPosition.y, localPosition.z - 30f * Time.deltaTime);
			// The rect is in centred viewport units, x from -0.25 to 0.25 and y from -0.5 to 0;
			// touches beyond it clamp to the edge of -1..1.
			this.TouchPoint(ref touchPosition, new Rect(-0.25f, -0.5f, 0.5f, 0.5f));
			// With a play length of 0 nothing is snapped, so length is simply the distance from last
			// frame's touch.
			float length = this.PlayAdjust(ref touchPosition, this.touchPosition, 0f);
			this.label.text = string.Concat(new string[]
			{
				"(",
				touchPosition.x.ToString("0.00"),
				",",
				touchPosition.y.ToString("0.00"),
				") = length(",
				length.ToString("0.000"),
				")"
			});
			// Offsets and angles scale the -1..1 touch: x = 1 gives 0.6 across, 15 degrees of yaw
			// and 80 degrees of roll.
			this.obj_x.transform.localPosition = new Vector3(touchPosition.x * 0.6f, 0f, 0f);
			this.obj_y.transform.localPosition = new Vector3(0f, touchPosition.y * 2f, 0f);
			this.obj_rot_x.transform.localEulerAngles = new Vector3(-5f * touchPosition.y, 0f, 0f);
			this.obj_rot_y.transform.localEulerAngles = new Vector3(0f, 15f * touchPosition.x, 0f);
			this.obj_rot_z.transform.localEulerAngles = new Vector3(0f, 0f, 80f * touchPosition.x);
			if (length < 100f)
			{
				float z = touchPosition.x * 60f;
				float x = touchPosition.y * 15f;
				this.obj_camera_rot.transform.localEulerAngles = new Vector3(x, 0f, z);
				this.touchPosition = new Vector2(touchPosition.x, touchPosition.y);
			}
			else
			{
				// Kills every running DOTween tween, not only the camera rig's, before starting
				// the new rotation.
				DOTween.KillAll(false);
				float z = touchPosition.x * 60f;
				float x = touchPosition.y * 15f;
				this.obj_camera_rot.transform.DOLocalRotate(new Vector3(x, 0f, z), 0.5f, RotateMode.Fast);
				this.touchPosition = new Vector2(touchPosition.x, touchPosition.y);
			}
			Debug.Log(string.Concat(new object[]
			{
				"localY:",
				this.obj_y.transform.localPosition.y,
				" / Y:",
				this.obj_y.transform.position.y
			}));
			// obj combines the rig: x from obj_x, y from obj_y, and angles fed crosswise,
			// obj_rot_z's roll into x, obj_rot_y's yaw plus 90 into y and obj_rot_x's pitch into
			// z.
			this.obj.transform.localPosition = new Vector3(this.obj_x.transform.localPosition.x, this.obj_y.transform.localPosition.y, 0f);
			this.obj.transform.localEulerAngles = new Vector3(this.obj_rot_z.transform.eulerAngles.z, this.obj_rot_y.transform.eulerAngles.y + 90f, this.obj_rot_x.transform.eulerAngles.x);
			// The camera takes the rig's pitch and roll negated, with no yaw.
			Camera.main.transform.localEulerAngles = new Vector3(-this.obj_camera_rot.transform.eulerAngles.x, 0f, -this.obj_camera_rot.transform.eulerAngles.z);
		}

		public PlaneBehaviour.OverInput TouchPoint(ref Vector2 touch_point, Rect rect)
		{
			return PlaneBehaviour.GetTouchPoint(ref touch_point, rect);
		}

		/// <summary>
		/// Eases obj_rot_y's local y angle back to 0 over 0.25 s.
		/// </summary>
		public void completeRot()
		{
			iTween.RotateTo(this.obj_rot_y, iTween.Hash(new object[]
			{
				"y",
				0f,
				"islocal",
				true,
				"easetype",
				iTween.EaseType.easeOutCirc,
				"time",
				0.25f
			}));
		}
	}
}
