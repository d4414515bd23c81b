/*
 * Presents touch input on Android and iPhone and mouse input elsewhere through one set of static
 * queries, then derives a tap flag and a pinch state each frame in Update. The static queries read
 * Unity's Input state directly, so their answers hold for the current frame only; on desktop the
 * left button stands for one touch and the right or middle button for two. Update runs tap
 * detection and then pinch detection, leaving clickPhase, pinchPhase, pinchDistance and
 * pinchDeltaDistance for other code to poll.
 */
using UnityEngine;

namespace SolsaVex
{
	public class InputManager : SingletonBehaviour<InputManager>
	{
		/// <summary>
		/// Pixel-to-unit factor: 100 pixels of touch movement make 1 unit.
		/// </summary>
		public const float PIXCEL_TO_UNITS = 0.01f;
		private const int MOUSE_LEFT = 0;
		private const int MOUSE_RIGHT = 1;
		private const int MOUSE_MIDDLE = 2;
		/// <summary>
		/// Mouse axis readings are multiplied by 0.01 and by this, so a reading of 2 gives 0.5.
		/// </summary>
		private const float MOUSE_SCALE = 25f;
		public enum TouchPhase : int
		{
			None,
			Began,
			Moved,
			Ended,
			Tap,	// 拡張：シングルタップ
		}
		
		public static int CLICK_NONE = 0;
		public static int SINGLE_CLICK = 1;
		/// <summary>
		/// In pixels; tap detection scales it to 0.05 units, while pinch detection compares it with
		/// raw pixel distance changes.
		/// </summary>
		private static float MOVE_MIN_LIMIT = 5f;

		public int clickPhase {get;protected set;}
		public float clickInterval {get;set;}
		/// <summary>
		/// 1 after a touch begins, until it moves too far or the touch count is no longer 1.
		/// </summary>
		private int click_state;


		public static int PINCH_NONE = 0;
		public static int PINCH_IDLE = 1;
		public static int PINCH_IN = 2;
		public static int PINCH_OUT = 3;
		/// <summary>
		/// Pixel change in finger distance per frame that must be exceeded for PINCH_IN or
		/// PINCH_OUT.
		/// </summary>
		private static float PINCH_DEFAULT_DITECTION = 25;
		public int pinchPhase {get;protected set;}
		public float pinchDistance {get; protected set;}
		public float pinchDeltaDistance {get;protected set;}
		public float pinchDetection {get; set;}


		// タッチしているかを調べ、結果を返す
		public static int GetTouchCount()
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				return Input.touchCount;
			}

			// The release frame still counts as touching so GetTouchPhase can report Ended; left
			// is checked first, so it wins when several buttons are held.
			if (Input.GetMouseButtonDown( MOUSE_LEFT )) return 1;
			if (Input.GetMouseButtonUp( MOUSE_LEFT )) return 1;
			if (Input.GetMouseButton( MOUSE_LEFT )) return 1;

			if (Input.GetMouseButtonDown( MOUSE_RIGHT )) return 2;
			if (Input.GetMouseButtonUp( MOUSE_RIGHT )) return 2;
			if (Input.GetMouseButton( MOUSE_RIGHT )) return 2;

			if (Input.GetMouseButtonDown( MOUSE_MIDDLE )) return 2;
			if (Input.GetMouseButtonUp( MOUSE_MIDDLE )) return 2;
			if (Input.GetMouseButton( MOUSE_MIDDLE )) return 2;
			return 0;
		}

		// タッチフェーズ状態を取得する
		public static InputManager.TouchPhase GetTouchPhase()
		{
			if(GetTouchCount() == 0){
				return InputManager.TouchPhase.None;
			}

			if(_isSmartPhone()){
				// Stationary and Canceled touches fall through to None.
				switch(Input.GetTouch(0).phase){
				case UnityEngine.TouchPhase.Began: return InputManager.TouchPhase.Began;
				case UnityEngine.TouchPhase.Ended: return InputManager.TouchPhase.Ended;
				case UnityEngine.TouchPhase.Moved: return InputManager.TouchPhase.Moved;
				}
			}
			else {
				// A held button reports Moved even when the pointer is still, and the middle
				// button, though counted by GetTouchCount, yields None.
				if (Input.GetMouseButtonDown( MOUSE_LEFT )) return InputManager.TouchPhase.Began;
				if (Input.GetMouseButtonUp( MOUSE_LEFT )) return InputManager.TouchPhase.Ended;
				if (Input.GetMouseButton( MOUSE_LEFT )) return InputManager.TouchPhase.Moved;
				
				if (Input.GetMouseButtonDown( MOUSE_RIGHT )) return InputManager.TouchPhase.Began;
				if (Input.GetMouseButtonUp( MOUSE_RIGHT )) return InputManager.TouchPhase.Ended;
				if (Input.GetMouseButton( MOUSE_RIGHT )) return InputManager.TouchPhase.Moved;
			}
			
			return InputManager.TouchPhase.None;
		}

		// 最後にタッチされた座標を返す
		public static Vector2 GetTouchPosition()
		{
			return GetTouchPosition (0);
		}

		// 最後にタッチされた座標を返す
		public static Vector2 GetTouchPosition(int index)
		{
			if(GetTouchCount() == 0){
				return Vector2.zero;
			}
			
			if(_isSmartPhone()){
				return Input.GetTouch(index).position;
			}

			// On desktop the index is ignored.
			return Input.mousePosition;
		}

		// 最後にタッチされた移動値を返す
		public static Vector2 GetTouchDeltaPosition()
		{
			return GetTouchDeltaPosition (0);
		}

		// 最後にタッチされた移動値を返す
		public static Vector2 GetTouchDeltaPosition(int index)
		{
			if(GetTouchCount() == 0){
				return Vector2.zero;
			}

			if(_isSmartPhone()){
				return Input.GetTouch(index).deltaPosition * PIXCEL_TO_UNITS;
			}

			float x = Input.GetAxis( "Mouse X" )*PIXCEL_TO_UNITS*MOUSE_SCALE;
			float y = Input.GetAxis( "Mouse Y" )*PIXCEL_TO_UNITS*MOUSE_SCALE;

			return new Vector2(x, y);
		}


		// スクリーン座標をワールド座標に変換して返す
		public Vector2 GetTouchScreenPosition(int index = 0, Camera camera = null)
		{
			if(camera == null){
				camera = Camera.main;
			}

			return camera.ScreenToWorldPoint( GetTouchPosition(index) );
		}

		// テッチ座標にあるオブジェクトを返す
		public GameObject GetTouchGameObject (Camera camera = null)
		{
			if (GetTouchCount() == 0){
				return null;
			}
			
			Vector2 pos = GetTouchScreenPosition (0, camera);
			// The overlap only tests whether anything is under the touch; the object returned
			// comes from a downward ray cast from the same point.
			Collider2D overlapCollider2d = Physics2D.OverlapPoint (pos);
			if (overlapCollider2d == null) {
				return null;
			}

			RaycastHit2D cast = Physics2D.Raycast(pos, -Vector2.up);
			GameObject obj = cast.collider.gameObject;
			return obj;
		}

		public void Awake()
		{
			// A component that is not Instance removes only itself and sets no fields.
			if (this != Instance){
				Destroy (this);
				return;
			}
			clickPhase = CLICK_NONE;
			clickInterval = 0.1f;
			click_state = 0;
			pinchDistance = 0;
			pinchDeltaDistance = 0;
			pinchPhase = PINCH_NONE;
			pinchDetection = PINCH_DEFAULT_DITECTION;
		}

		public void Update()
		{
			// Tap: Began arms it, a move of MOVE_MIN_LIMIT pixels or more disarms it, and an armed
			// Ended sets SINGLE_CLICK. Deltas are in units, so the limit is scaled to match.
			if(GetTouchCount() == 1){
				if(GetTouchPhase() == TouchPhase.Moved){
					Vector2 delta = GetTouchDeltaPosition();
					// Example: a 6-pixel touch move is 0.06 units, at least 0.05, so the tap is
					// cancelled.
					if(MOVE_MIN_LIMIT * PIXCEL_TO_UNITS <= delta.magnitude){
						click_state = 0;
						clickPhase = CLICK_NONE;
					}
				}
				else if(GetTouchPhase() == TouchPhase.Began){
					click_state = 1;
				}
				else if(GetTouchPhase() == TouchPhase.Ended){
					if(click_state == 1){
						// The next frame with no touch clears it again, so a tap is normally seen
						// for the release frame only.
						clickPhase = SINGLE_CLICK;
					}
				}
			}
			else{
				click_state = 0;
				clickPhase = CLICK_NONE;
			}

			// On mobile this is the phase of touch 0 only.
			TouchPhase phase = GetTouchPhase();
			if (_isSmartPhone()) {
				if (GetTouchCount() < 2) {
					pinchPhase = PINCH_NONE;
					pinchDistance = 0;
					pinchDeltaDistance = 0;
				} else {
					Vector2 pos0 = GetTouchPosition(0);
					Vector2 pos1 = GetTouchPosition(1);
					float distance = Vector2.Distance (pos0, pos1);
					if (pinchPhase == PINCH_NONE) {
						// ピンチ開始
						pinchDistance = distance;
						pinchDeltaDistance = 0;
						pinchPhase = PINCH_IDLE;
					}
					if (phase == TouchPhase.Moved) {
						// ピンチ中
						float delta = pinchDistance - distance;
						pinchDeltaDistance = delta;
						pinchDistance = distance;
						if (pinchDetection < Mathf.Abs (delta)) {
							if (delta < 0) {
								pinchPhase = PINCH_IN;
							} else {
								pinchPhase = PINCH_OUT;
							}
						} else {
							// Small changes keep PINCH_IDLE, and under 5 pixels the delta is
							// zeroed, so 3 reports 0 while 10 is kept.
							if (Mathf.Abs (delta) < MOVE_MIN_LIMIT) {
								pinchDeltaDistance = 0;
							}
							pinchPhase = PINCH_IDLE;
						}
					}
					// If two touches remain, the next frame restarts the pinch from the current
					// distance.
					if (phase == TouchPhase.Ended) {
						// ピンチ終了
						pinchPhase = PINCH_NONE;
					}
				}
			} else {
				// ピンチ開始
				float wheel = Input.GetAxis( "Mouse ScrollWheel" );
				// The scroll wheel emulates a pinch starting from a distance of 100, at half the
				// wheel value; scrolling up gives PINCH_IN and, as for touches, a negative delta.
				if (wheel != 0) {
					if (pinchPhase == PINCH_NONE) {
						pinchDistance = 100;
						pinchDeltaDistance = 0;
						pinchPhase = PINCH_IDLE;
					}

					// ピンチ中
					if (wheel != 0) {
						wheel *= 0.5f;
						// A wheel value of 0.1 gives distance 100.05, delta -0.05 and PINCH_IN;
						// pinchDetection is not applied here.
						pinchDistance += wheel;
						pinchDeltaDistance = -wheel;
						if (wheel < 0) {
							pinchPhase = PINCH_OUT;
						} else {
							pinchPhase = PINCH_IN;
						}
					}
				} else {
					// ピンチ終了
					pinchPhase = PINCH_NONE;
				}
			}
		}

		static private bool _isSmartPhone()
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				return true;
			}
			return false;
		}
	}
}
