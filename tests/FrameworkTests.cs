/*
 * Exercises the framework's scene fader, resource loader, object pools, state machines, input,
 * camera, animation, parameter store, grid, JSON, math helpers, HTTP scheme and UI helpers, each
 * through the calls the game's scripts make. Time moves only through Frames, which sends a "frames
 * n" command to the host, so every assertion reads the state after a known number of frames.
 * Objects that must exist before a frame runs are made inside EngineHost.Build. The FSM and
 * scene-state tests record their hooks in the shared Log string, and each resets it before reading
 * it.
 */
using System.Collections.Generic;
using Game.FSM;
using Game.SceneFSM;
using Game.UI;
using SolsaVex;
using UnityEngine;
using Xunit;

/// <summary>The framework's public calls, made as the game's scripts make them.</summary>
public class FrameworkTests : GameTest
{
	/// <summary>
	/// Static, so the Rec and StateA/StateB hooks, which have no reference to the test instance,
	/// can append to it; the tests that read it set it to "" first.
	/// </summary>
	static string Log;

	static void Frames(int n) => Run("frames " + n);

	/// <summary>
	/// Makes a named object under parent; the prefab builders use it to give a prefab a child such
	/// as "mesh" or "body".
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	// A prefab registered at path (its parts added by build) and loaded by the ResourceManager.
	static void Prefab(string path, System.Action<GameObject> build = null)
	{
		// The object is made and registered inside Build, and only then does the ResourceManager
		// load the path, so later Create calls can find it.
		EngineHost.Build(() =>
		{
			var p = new GameObject(path);
			build?.Invoke(p);
			EngineHost.RegisterAsset(path, p);
		});
		ResourceManager.Instance.LoadPrefabs(new[] { path });
	}

	/// <summary>
	/// Compares by the length of the difference, so small float error from local-to-world maths or
	/// easing (under 0.001) still passes.
	/// </summary>
	static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 1e-3f, "got " + got);

	[Fact]
	public void SceneManagerFadesOutThenLoads_ALoadDuringTheFadeOutLoadsWhenItEnds()
	{
		EngineHost.RegisterScene("A", () => new GameObject("a"));
		EngineHost.RegisterScene("B", () => new GameObject("b"));
		var sm = SceneManager.Instance;
		// Asking twice for the same transition name must give the same instance.
		Assert.Same(sm.GetTransition("ColorFadeTransition"), sm.GetTransition("ColorFadeTransition"));
		sm.Load("A", 0.5f);
		Frames(15);
		Assert.True(sm.IsFading());
		// Halfway through a 0.5 s fade-out, 15 frames in, the overlay's alpha is 0.5.
		Assert.Equal(0.5f, GUI.color.a, 2);
		sm.Load("B"); // during a fade-out only the target changes
		Frames(1);
		// A Load made during a fade-out does not switch scenes early: one frame later no scene is
		// loaded yet.
		Assert.Null(EngineHost.SceneName);
		Frames(16);
		Assert.Equal("B", EngineHost.SceneName);
		sm.FadeIn(0.5f);
		Frames(6);
		Assert.Equal(0.8f, GUI.color.a, 2); // falling
		Frames(25);
		Assert.False(sm.IsFading());
		sm.FadeIn(0.5f);
		Frames(6);
		// A Load during a fade-in first fades out again and only then loads, so 32 frames pass
		// before "A" is the scene.
		sm.Load("A"); // during a fade-in: a fade-out, then the load
		Frames(32);
		Assert.Equal("A", EngineHost.SceneName);
		// After a plain fade-out the screen stays dark and a Load switches at once.
		sm.FadeOut(0.25f);
		Frames(20);
		sm.Load("B");
		Frames(1);
		Assert.Equal("B", EngineHost.SceneName);
	}

	[Fact]
	public void ResourceManagerLoadsOneFileAFrame_AndACachedPathOnce()
	{
		var sheet = new[] { new Sprite { name = "s1" }, new Sprite { name = "s2" } };
		EngineHost.RegisterAsset("S/sheet", sheet);
		EngineHost.RegisterAsset("A/clip", new AudioClip());
		EngineHost.RegisterAsset("T/text", new TextAsset("hi"));
		var a = new GameObject("a");
		EngineHost.RegisterAsset("P/a", a);
		EngineHost.RegisterAsset("P/b", new GameObject("b"));
		var rm = ResourceManager.Instance;
		rm.LoadPrefabs(new[] { "P/a", "P/b" });
		// Progress reads 1 straight after the call, and P/b can't be fetched yet; the files arrive
		// only once a frame has run.
		Assert.Equal(1, rm.Progress);
		Assert.False(rm.IsGet("P/b"));
		Frames(1);
		Assert.False(rm.IsLoading());
		Assert.Same(a, rm.Get<GameObject>("P/a"));
		rm.LoadSpriteSheets(new[] { "S/sheet" });
		rm.LoadAudioClips(new[] { "A/clip" });
		// "P/a" is already cached as a prefab, so asking for it again as a text asset must not
		// load it a second time.
		rm.LoadTextAssets(new[] { "T/text", "P/a" });
		Frames(1);
		Assert.Equal("hi", rm.Get<TextAsset>("T/text").text);
		Assert.True(rm.IsGet("A/clip"));
		// A sprite sheet is looked up by path and sprite name; "s3" is not in the two-sprite
		// sheet, so IsGetSprite gives false.
		Assert.Same(sheet[1], rm.GetSprite("S/sheet", "s2"));
		Assert.False(rm.IsGetSprite("S/sheet", "s3"));
		Assert.Null(rm.Get<GameObject>("P/none"));
		// One "[P/a] is loaded" line splits the printed text into 2 pieces; a second load would
		// make 3.
		Assert.Equal(2, Printed.Split("[P/a] is loaded").Length); // once
	}

	[Fact]
	public void CreateHandsReleasedObjectsOutOfThePoolsAgain_AndDestroysTheRest()
	{
		Prefab("P/m", p => p.AddComponent<SpriteRenderer>());
		var parent = new GameObject("parent");
		parent.transform.position = new Vector3(1, 2, 3);
		// Without the pool flag the object is parented but placed at world zero, not at the
		// parent's (1, 2, 3).
		var free = ModelBehaviour.Create(parent.transform, "P/m");
		Assert.Same(parent.transform, free.transform.parent);
		Near(Vector3.zero, free.transform.position);
		var pooled = ModelBehaviour.Create(parent.transform, "P/m", true);
		var m = pooled.AddComponent<ModelBehaviour>();
		m.SetPosition(1, 2, 3);
		// Changing one axis keeps the other two, so X=5 on local (1, 2, 3) gives (5, 2, 3).
		m.SetPositionX(5);
		Near(new Vector3(5, 2, 3), pooled.transform.localPosition);
		var fm = free.AddComponent<ModelBehaviour>();
		fm.SetPosition(1, 2, 3);
		fm.SetPositionY(5); // under a parent off the origin the other axes stay local
		Near(new Vector3(1, 5, 3), free.transform.localPosition);
		free.AddComponent<NGUIBehaviour>().SetPositionZ(7);
		Near(new Vector3(1, 5, 7), free.transform.localPosition);
		// The pooled object has a SpriteRenderer, so SetActive(false) only disables the renderer
		// and the object stays active.
		m.SetActive(false); // with a renderer only the drawing stops
		Assert.False(pooled.renderer.enabled);
		Assert.True(pooled.activeSelf);
		m.SelfDestroy();
		Assert.False(pooled.activeSelf);
		// After SelfDestroy the same pooled object is handed out again for the same path, even
		// with a null parent.
		Assert.Same(pooled, ModelBehaviour.Create(null, "P/m", true));
		ModelBehaviour.Destory(free);
		var bare = new GameObject("bare").AddComponent<ModelBehaviour>();
		bare.SetActive(false);
		Assert.False(bare.gameObject.activeSelf);
		// NGUIBehaviour keeps its own pool: Destory deactivates the pooled widget and the next
		// Create for the path returns it.
		var w = NGUIBehaviour.Create(null, "P/m", true);
		NGUIBehaviour.Destory(w);
		Assert.False(w.activeSelf);
		Assert.Same(w, NGUIBehaviour.Create(null, "P/m", true));
		Frames(1);
		// Destory on the unpooled object destroys it, which shows only after a frame, when the
		// object compares equal to null.
		Assert.True(free == null);
	}

	/// <summary>
	/// Logs every hook with its state name; when Next is set, OnStart moves the object straight on,
	/// showing that one state's start can trigger a change.
	/// </summary>
	class Rec : BaseFSM
	{
		public string Next;
		public override void OnStart(GameBehaviour self)
		{
			Log += "start " + StateName + ",";
			// ChangeState called from inside OnStart runs the old state's end hook before the new
			// state's start, as the log in the test shows.
			if (Next != null) FSMManager.Instance.ChangeState(self, Next);
		}
		public override void OnUpdate(GameBehaviour self) => Log += "update " + StateName + ",";
		public override void OnDestroy(GameBehaviour self) => Log += "end " + StateName + ",";
	}

	[Fact]
	public void FsmRunsExitThenEnterHooks_AndObjectManagerUpdatesThenRemovesThenChangesStates()
	{
		Log = "";
		Prefab("P/e", p => Child(p, "mesh"));
		ObjectManager om = null;
		EngineHost.Build(() =>
		{
			om = new GameObject("om").AddComponent<ObjectManager>();
			om.ScoreLabel = new GameObject("score").AddComponent<UILabel>();
		});
		Frames(1);
		var fsm = FSMManager.Instance;
		fsm.AddState("enemy_init", new Rec { Next = "fly" });
		fsm.AddState("fly", new Rec());
		fsm.AddState("land", new Rec());
		Assert.False(fsm.IsState(""));
		Assert.False(fsm.IsState("dive"));
		var a = om.CreateEnemy("P/e");
		// Creating an enemy enters "enemy_init", whose Rec moves it to "fly" at once: start, end,
		// then the next start.
		Assert.Equal("start enemy_init,end enemy_init,start fly,", Log);
		Assert.Same(fsm.GetState("fly"), a.State);
		var b = om.CreateEnemy("P/e");
		a.RequestState = "land";
		b.RequestState = "request_die";
		Log = "";
		Frames(1);
		// Within one frame both enemies update in "fly"; then b, asked for "request_die", is
		// removed without any hook, and only then does a change to "land".
		Assert.Equal("update fly,update fly,end fly,start land,", Log);
		// A handled request is cleared to "".
		Assert.Equal("", a.RequestState);
		Assert.Equal(new[] { a }, om.Planes);
		Assert.False(b.gameObject.activeSelf);
		// b was returned to the pool, so a new game object for the same path is b again, with a
		// UniqId different from a's.
		var g = GameBehaviour.CreateGame(null, "P/e"); // b's pooled object again
		Assert.Same(b, g);
		Assert.NotEqual(a.UniqId, g.UniqId);
		om.Pause = true;
		Log = "";
		Frames(1);
		// With Pause set, the frame runs no state updates at all.
		Assert.Equal("", Log);
	}

	static void Mouse(bool held, float x, float y)
	{
		EngineHost.SetMouse(held, new Vector2(x, y));
		Frames(1);
	}

	static void Touches(params Touch[] touches)
	{
		EngineHost.SetTouches(touches);
		Frames(1);
	}

	/// <summary>
	/// Builds a touch with the given phase and position; dx sets only the x of its delta.
	/// </summary>
	static Touch T(TouchPhase phase, float x, float y = 0, float dx = 0) =>
		new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0) };

	[Fact]
	public void InputManagerReadsMouseAndTouches_TapsAndPinches()
	{
		var im = InputManager.Instance;
		Mouse(true, 100, 200);
		Assert.Equal(InputManager.TouchPhase.Began, InputManager.GetTouchPhase());
		Assert.Equal(new Vector2(100, 200), InputManager.GetTouchPosition());
		Mouse(true, 101, 200);
		Assert.Equal(InputManager.TouchPhase.Moved, InputManager.GetTouchPhase());
		// A 1-pixel mouse move is read as a delta of 0.025 units.
		Assert.Equal(0.025f, InputManager.GetTouchDeltaPosition().x, 4);
		Mouse(false, 101, 200);
		Assert.Equal(InputManager.TouchPhase.Ended, InputManager.GetTouchPhase());
		// Press and release with a move of only 1 pixel counts as a single click; one frame later
		// the click and the touch count are reset.
		Assert.Equal(InputManager.SINGLE_CLICK, im.clickPhase);
		Frames(1);
		Assert.Equal(0, InputManager.GetTouchCount());
		Assert.Equal(InputManager.CLICK_NONE, im.clickPhase);
		Mouse(true, 0, 0);
		Mouse(true, 2, 0); // a move of 2 pixels, 0.05 units, is no tap
		Mouse(false, 2, 0);
		Assert.Equal(InputManager.CLICK_NONE, im.clickPhase);
		EngineHost.SetAxis("Mouse ScrollWheel", 10);
		Frames(1);
		// The scroll wheel stands in for a pinch: an axis of 10 gives PINCH_IN, distance 105 and
		// delta -5; -4 then gives PINCH_OUT with distance 103, a move of half the axis each time;
		// 0 ends it.
		Assert.Equal(InputManager.PINCH_IN, im.pinchPhase);
		Assert.Equal(105f, im.pinchDistance);
		Assert.Equal(-5f, im.pinchDeltaDistance); // negative, as for two fingers spreading
		EngineHost.SetAxis("Mouse ScrollWheel", -4);
		Frames(1);
		Assert.Equal(InputManager.PINCH_OUT, im.pinchPhase);
		Assert.Equal(103f, im.pinchDistance);
		EngineHost.SetAxis("Mouse ScrollWheel", 0);
		Frames(1);
		Assert.Equal(InputManager.PINCH_NONE, im.pinchPhase);

		// On Android the touches are read instead of the mouse.
		EngineHost.SetPlatform(RuntimePlatform.Android);
		Touches(T(TouchPhase.Began, 10), T(TouchPhase.Began, 110));
		Assert.Equal(2, InputManager.GetTouchCount());
		Assert.Equal(InputManager.PINCH_IDLE, im.pinchPhase);
		Touches(T(TouchPhase.Moved, 0), T(TouchPhase.Moved, 200));
		// The fingers go from 100 apart (10 and 110) to 200 apart (0 and 200); the delta of -100
		// is reported as PINCH_IN.
		Assert.Equal(InputManager.PINCH_IN, im.pinchPhase);
		Assert.Equal(-100f, im.pinchDeltaDistance);
		Touches(T(TouchPhase.Ended, 0), T(TouchPhase.Ended, 200));
		Assert.Equal(InputManager.PINCH_NONE, im.pinchPhase);
		Touches(T(TouchPhase.Began, 320, 568));
		// A touch ending where it began is a tap even with a delta of 50 pixels, which reads as
		// 0.5 units.
		Touches(T(TouchPhase.Ended, 320, 568, 50));
		Assert.Equal(InputManager.SINGLE_CLICK, im.clickPhase);
		Assert.Equal(new Vector2(0.5f, 0), InputManager.GetTouchDeltaPosition());
		var cam = new GameObject("cam").AddComponent<Camera>();
		cam.orthographic = true;
		cam.transform.position = new Vector3(2, 3, -10);
		var box = new GameObject("box");
		box.transform.position = new Vector3(2, 3, 0);
		box.AddComponent<BoxCollider2D>();
		// With this camera the touch at (320, 568) maps to the camera's own x and y, (2, 3), where
		// the box's collider lies, so the box is the object hit.
		Assert.Equal(new Vector2(2, 3), im.GetTouchScreenPosition(0, cam));
		Assert.Same(box, im.GetTouchGameObject(cam));
		EngineHost.SetTouches(T(TouchPhase.Moved, 0, 0));
		// A moved touch at the screen origin no longer gives the box.
		Assert.Null(im.GetTouchGameObject(cam));
	}

	[Fact]
	public void CameraBehaviourEasesToPushedTargets_FollowsWithTheSideLock_ShakesAndCulls()
	{
		Camera cam = null;
		CameraBehaviour cb = null;
		EngineHost.Build(() =>
		{
			cam = new GameObject("cam").AddComponent<Camera>();
			cb = cam.gameObject.AddComponent<CameraBehaviour>();
		});
		cb.SetWorldSize(new Vector3(4, 4, 0));
		// A small world gives the floor size of 3.5; a 10 by 20 world gives 7.25 and moves the
		// camera to (3.2, 6.08).
		Assert.Equal(3.5f, cam.orthographicSize, 3); // the scale floor
		cb.SetWorldSize(new Vector3(10, 20, 0));
		Assert.Equal(7.25f, cam.orthographicSize, 3);
		Near(new Vector3(3.2f, 6.08f, 0), cb.transform.position);
		cb.AddPosition(new Vector3(1, 0, 0));
		// Pushing a target with scale 2 eases the camera there over frames; 200 frames bring it to
		// the point and the scale to 2.
		cb.PushTargetPosition(new Vector3(6, 19.5f, 0), 2);
		Frames(1);
		Assert.Equal(10f, cb.GetPosition().y, 3); // 5% of the gap a frame
		Frames(200);
		Near(new Vector3(6, 19.5f, 0), cb.GetPosition());
		Assert.Equal(2f, cb.CurrentScale);
		// Popping the target returns the camera toward its default point (6, 9.5) and scale 0.85.
		cb.PopTargetPosition();
		Frames(200);
		Near(new Vector3(6, 9.5f, 0), cb.GetPosition());
		Assert.Equal(0.85f, cb.CurrentScale);
		var s = new GameObject("s").AddComponent<SpriteBehaviour>();
		s.SetPosition(20, 5, 0);
		// With the side lock on and the range 0 to 8, following an object at x 20 holds the camera
		// at x 8.
		cb.LockSideMove(true);
		cb.SetRange(0, 8);
		cb.PushTargetObject(s);
		Frames(200);
		Near(new Vector3(8, 5, 0), cb.GetPosition());
		cb.Shake(0.1f);
		Frames(1);
		// Shake offsets the transform but not GetPosition; after 10 frames the offset has settled
		// to (5.12, 3.2).
		Near(new Vector3(5.22f, 3.1f, 0), cb.transform.position);
		Frames(9);
		Near(new Vector3(5.12f, 3.2f, 0), cb.transform.position);
		var g = new GameObject("g").AddComponent<GameBehaviour>();
		g.SetPosition(0, 9, 0);
		// At y 9 the object is not culled; at y 11 it is.
		Assert.False(cb.IsCulling(g));
		g.SetPosition(0, 11, 0);
		Assert.True(cb.IsCulling(g));
		// Popping ends the object follow, and the camera goes back to (6, 9.5).
		cb.PopTargetPosition(); // the follow ends
		Frames(200);
		Near(new Vector3(6, 9.5f, 0), cb.GetPosition());
	}

	[Fact]
	public void AnimationBehaviourTakesKeyFramesFromItsObserver_PausesAndColoursItsBody()
	{
		Prefab("P/anim", p =>
		{
			p.AddComponent<Animator>();
			p.AddComponent<AnimationObserver>();
			Child(p, "body").AddComponent<SpriteRenderer>();
		});
		var a = AnimationBehaviour.CreateAnimation(null, "P/anim");
		var ob = a.GetComponent<AnimationObserver>();
		var body = a.transform.GetChild(0).GetComponent<SpriteRenderer>();
		a.SetAnimation("run");
		// The observer reports key frames and the end; the behaviour keeps the attack flag, the
		// last key and the end flag until the animation is set again.
		ob.KeyFrame("attack");
		ob.KeyFrame("step");
		ob.AnimationEnd();
		Assert.True(a.IsAnimationAttack && a.IsAnimationEnd);
		Assert.Equal("step", a.AnimationKey);
		// Setting the running animation without force changes nothing, so the end flag stays;
		// setting it again with the default clears both flags and the key.
		a.SetAnimation("run", false); // the running one, not forced: nothing restarts
		Assert.True(a.IsAnimationEnd);
		a.SetAnimation("run");
		Assert.False(a.IsAnimationEnd || a.IsAnimationAttack);
		Assert.Equal("", a.AnimationKey);
		var animator = a.GetComponent<Animator>();
		a.SetSpeed(2);
		a.AnimationPause(true);
		// A second pause must not store the paused speed 0, so unpausing brings back 2.
		a.AnimationPause(true);
		Assert.Equal(0f, animator.speed);
		a.AnimationPause(false);
		Assert.Equal(2f, animator.speed);
		// Without an Animator, SetAnimation must run without printing an exception, or the base
		// class fails the test.
		var still = new GameObject("still").AddComponent<AnimationBehaviour>(); // no Animator
		still.SetAnimation("run");
		still.SetAnimation("walk");
		// Colour and visibility go to the child body's SpriteRenderer; SetActive(false) hides it
		// and leaves the object active.
		a.SetColor(Color.black);
		Assert.Equal(Color.black, body.color);
		a.SetActive(false);
		Assert.False(body.enabled);
		Assert.True(a.gameObject.activeSelf);
	}

	[Fact]
	public void DataStrageGivesTypedParamsOrTheirDefaults()
	{
		var d = new GameObject("d").AddComponent<DataStrage>();
		d.SetParam("b", true);
		d.SetParam("i", 3);
		d.SetParam("f", 1.5f);
		d.SetParam("s", "x");
		d.SetParam<Object>("o", d);
		Assert.True(d.GetParamBool("b"));
		Assert.Equal(3, d.GetParamInt("i"));
		Assert.Equal(1.5f, d.GetParamFloat("f"));
		Assert.Same(d, d.GetParamObject("o"));
		d.RemoveKey("i");
		// A removed or missing key reads as the type's default: 0 for ints, "" for strings and
		// null for objects.
		Assert.Equal(0, d.GetParamInt("i"));
		Assert.Equal("x", d.GetParamString("s"));
		d.Clear();
		Assert.Equal("", d.GetParamString("s"));
		Assert.Null(d.GetParamObject("o"));
	}

	[Fact]
	public void GridSystemMapsPositionsToCellsAndSnaps()
	{
		var grid = new GridSystem(2);
		// With cell size 2, (3.5, -0.5) lands in cell (1, -1): -0.5 goes down to -1, not toward 0,
		// and z is dropped.
		Near(new Vector3(1, -1, 0), grid.GetGrid(new Vector3(3.5f, -0.5f, 7)));
		// Cell (1, -1) starts at (2, -2); its centre is one half-cell further, at (3, -1).
		Near(new Vector3(2, -2, 0), grid.GetPosition(new Vector3(1, -1, 0)));
		Near(new Vector3(3, -1, 0), grid.GetCenterPosition(new Vector3(1, -1, 0)));
		var t = new GameObject("t").transform;
		t.position = new Vector3(3.5f, -0.5f, 7);
		grid.Snap(t);
		Near(new Vector3(2, -2, 0), t.position);
		t.position = new Vector3(3.5f, -0.5f, 7);
		grid.SnapToCenter(t);
		Near(new Vector3(3, -1, 0), t.position);
		// With a scale and an offset, (1.5, 0, 0) maps to cell (2, 0, 0), and that cell's position
		// is back at (1.5, 0, 0).
		var scaled = new GridSystem(2, new Vector3(0.5f, 1, 1), new Vector3(1, 0, 0));
		Near(new Vector3(2, 0, 0), scaled.GetGrid(new Vector3(1.5f, 0, 0)));
		Near(new Vector3(1.5f, 0, 0), scaled.GetPosition(new Vector3(2, 0, 0)));
	}

	public class JsonSample { public float f; public long l; }

	[Fact]
	public void JsonMapperWritesAndReadsFloatsAndLongs()
	{
		string json = JsonMapper.ToJson(new JsonSample { f = 1.5f, l = 1L << 40 });
		// 1L << 40 is 1099511627776, written as a whole number; the float 1.5 is written as 1.5.
		Assert.Equal("{\"f\":1.5,\"l\":1099511627776}", json);
		var back = JsonMapper.ToObject<JsonSample>(json);
		Assert.Equal(1.5f, back.f);
		Assert.Equal(1L << 40, back.l);
		Assert.Equal(7L, JsonMapper.ToObject<JsonSample>("{\"f\":0.25,\"l\":7}").l);
	}

	[Fact]
	public void MathClampsAndDrawsWithTheMaximumIncluded()
	{
		// Range takes the value last, then the two bounds, and clamps it into them, so 3 stays 3
		// and 1.5 stays 1.5.
		Assert.Equal(3, Math.Range(0, 5, 3));
		Assert.Equal(1.5f, Math.Range(1.5f, -2f, 3f));
		bool top = false, ftop = false;
		// 300 draws give the upper bounds many chances to appear, proving they are included.
		for (int i = 0; i < 300; i++)
		{
			int r = Math.Rand(1, 3);
			Assert.InRange(r, 1, 3);
			top |= r == 3;
			float f = Math.FRand(0, 0.2f, 10);
			// FRand from 0 to 0.2 with 10 gives only 0, 0.1 or 0.2.
			Assert.Contains(f, new[] { 0f, 0.1f, 0.2f });
			ftop |= f == 0.2f;
			// Lots picks an index by weight, so [0, 2, 0] gives 1 every time; all-zero weights
			// give -1.
			Assert.Equal(1, Math.Lots(new[] { 0, 2, 0 }));
		}
		Assert.True(top && ftop);
		Assert.Equal(-1, Math.Lots(new[] { 0, 0 }));
		var v = new Vector3(3, 4, 0);
		Math.Vector3Normalize(ref v);
		Assert.Equal(1f, Math.Vector3Length(v), 4);
		Assert.Equal(5f, Math.Vector3Distance(Vector3.zero, new Vector3(3, 4, 0)));
	}

	[Fact]
	public void SchemeGetsAndPostsWithACallback_AndGivesUpAfterFiveSeconds()
	{
		using var server = Serve(out string url);
		WWW got = null;
		// Answered waits for the reply, then runs the frames in which the callback sees it; the
		// local server echoes the method and body, so the GET gives "GET " and the POST gives
		// "POST a=1".
		Answered(Scheme.Instance.GET(url, w => got = w));
		Assert.Equal("GET ", got.text);
		Answered(Scheme.Instance.POST(url, new Dictionary<string, string> { { "a", "1" } }, w => got = w));
		Assert.Equal("POST a=1", got.text);
		got = null;
		Scheme.Instance.GET(url + "hang", w => got = w);
		// "/hang" is never answered: after 295 frames no callback has come, and after 305 it has,
		// with a request that is not done.
		Frames(295);
		Assert.Null(got);
		Frames(10);
		Assert.False(got.isDone);
		// The time-out path prints "TimeOut" and an empty WWW error.
		Assert.Contains("TimeOut\nWWW Error: \n", Printed); // no answer is no success
	}

	[Fact]
	public void NGUIAttachBehaviourKeepsItsWidgetOverA3DObject()
	{
		Prefab("P/w");
		GameObject target = null;
		EngineHost.Build(() =>
		{
			var main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			main.transform.position = new Vector3(0, 0, -10);
			var root = new GameObject("UIRoot");
			var ui = Child(root, "UICamera").AddComponent<Camera>();
			ui.orthographic = true;
			ui.orthographicSize = 1;
			root.transform.localScale = Vector3.one * (2f / 1136);
			target = new GameObject("target");
			target.transform.position = new Vector3(1, 2, 0);
		});
		var a = NGUIAttachBehaviour.CreateUISprite(target.transform, "P/w");
		// The widget is put under a new holder and parented to it.
		Assert.Same(a.transform, a.gameObject.transform.parent);
		Frames(1);
		// 568 is the UI camera's half-height (orthographicSize 1) divided by the UIRoot scale
		// 2/1136.
		float k = 568 / (10 * Mathf.Tan(30 * Mathf.Deg2Rad)); // UIRoot units a world unit at 10
		Near(new Vector3(k, 2 * k, 0), a.transform.localPosition);
		var holder = new GameObject("holder");
		holder.transform.position = new Vector3(3, 0, 0);
		target.transform.parent = holder.transform;
		// The widget follows the target's world position: x -1 gives -k, not its local x of -4
		// under the holder.
		target.transform.position = new Vector3(-1, 0, 0); // local x -4 under the holder
		Frames(1);
		Near(new Vector3(-k, 0, 0), a.transform.localPosition);
	}

	[Fact]
	public void RenderFrontThanNGUIPutsTheObjectAndItsDirectChildrenInQueue4000()
	{
		Renderer r = null, kid = null, grandkid = null;
		EngineHost.Build(() =>
		{
			var g = new GameObject("front");
			r = g.AddComponent<Renderer>();
			kid = Child(g, "kid").AddComponent<Renderer>();
			grandkid = Child(kid.gameObject, "grandkid").AddComponent<Renderer>();
			g.AddComponent<RenderFrontThanNGUI>();
		});
		Frames(1);
		// The object and its direct child go to queue 4000; the grandchild keeps 2000.
		Assert.Equal(4000, r.material.renderQueue);
		Assert.Equal(4000, kid.material.renderQueue);
		Assert.Equal(2000, grandkid.material.renderQueue);
	}

	[Fact]
	public void WaterScrollsTheSharedMaterial()
	{
		var m = new Material();
		var g = new GameObject("water");
		g.AddComponent<Renderer>().sharedMaterial = m;
		g.AddComponent<Water>();
		Frames(3);
		// The offset is written into the shared material, and the bump map gets the same offset.
		Assert.Equal(Mathf.Sin(Time.time * 2) * 0.01f, m.mainTextureOffset.x, 5);
		Assert.Equal(0.997f, m.mainTextureOffset.y, 4);
		Assert.Equal(m.mainTextureOffset, m.GetTextureOffset("_BumpMap"));
	}

	[Fact]
	public void UIBaseBehaviourOpensAndClosesThroughItsTweens_SetsSprites_AndPassesClicksOn()
	{
		UIBaseBehaviour ui = null, plain = null;
		EngineHost.Build(() =>
		{
			var g = new GameObject("panel");
			g.AddComponent<UISprite>();
			g.AddComponent<UITweener>().duration = 0.5f;
			ui = g.AddComponent<UIBaseBehaviour>();
			plain = new GameObject("plain").AddComponent<UIBaseBehaviour>();
		});
		ui.Open();
		// After 31 frames of a 0.5 s tween the panel counts as shown.
		Frames(31);
		Assert.True(ui.IsDisp());
		ui.Close(); // shown while the tween plays back
		Frames(15);
		// Closing plays the tween back: the panel is no longer displayed but stays active.
		Assert.False(ui.IsDisp());
		Assert.True(ui.gameObject.activeSelf);
		Assert.Equal(0, ui.AnimationGroup);
		ui.TweenFinish();
		// TweenFinish moves AnimationGroup from 0 to -1.
		Assert.Equal(-1, ui.AnimationGroup);
		// Without a tween, Close and Open set the object's active state at once.
		plain.Close();
		Assert.False(plain.gameObject.activeSelf);
		plain.Open();
		Assert.True(plain.gameObject.activeSelf);
		ui.SetSprite("star");
		Assert.Equal("star", ui.GetComponent<UISprite>().spriteName);
		string got = null;
		ui.onClick = name => got += name + ",";
		UIButton.current = new GameObject("Button").AddComponent<UIButton>();
		// Click passes on the name of whichever of UIButton.current or UIEventTrigger.current is
		// set.
		ui.Click();
		UIEventTrigger.current = new GameObject("Trigger").AddComponent<UIEventTrigger>();
		ui.Click();
		// current is static, so both are cleared to keep them from leaking into later code.
		UIButton.current = null;
		UIEventTrigger.current = null;
		Assert.Equal("Button,Trigger,", got);
		var d = new GameObject("dialog").AddComponent<UICommonDialog>();
		d.commentLabel = new GameObject("comment").AddComponent<UILabel>();
		Frames(1);
		// The dialog hides itself after its first frame.
		Assert.False(d.gameObject.activeSelf);
		// SetComment turns the literal backslash-n into a line break.
		d.SetComment("a\\nb");
		Assert.Equal("a\nb", d.commentLabel.text);
	}

	public class StateA : SceneBaseFSM
	{
		public override void OnStart() => Log += "A+";
		public override void OnDestroy() => Log += "A-";
	}

	public class StateB : SceneBaseFSM
	{
		public override void OnStart() => Log += "B+";
		public override void OnDestroy() => Log += "B-";
	}

	[Fact]
	public void SceneBaseFSMChangeStateEnablesOneStateAndEndsTheOneThatWasOn()
	{
		Log = "";
		var g = new GameObject("scene");
		// ChangeState adds or reuses a component of the named type on the object, enables it and
		// ends the one that was on.
		var a = SceneBaseFSM.ChangeState<StateA>(g);
		var b = SceneBaseFSM.ChangeState<StateB>(g);
		Assert.False(a.enabled);
		Assert.Same(a, SceneBaseFSM.ChangeState<StateA>(g));
		Assert.False(b.enabled);
		// A starts; then A ends and B starts; then B ends and the existing A starts again.
		Assert.Equal("A+A-B+B-A+", Log);
	}
}
