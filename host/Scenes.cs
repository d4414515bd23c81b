// The scene files and prefabs of the game, rebuilt as code: objects, components and field values.
using System.Linq;
using Game.Scene;
using Game.UI;
using SolsaVex;
using SolsaVex.SceneTransitions;
using UnityEngine;

namespace Host
{
	public static partial class Player
	{
		static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.parent = parent.transform;
			g.transform.localPosition = new Vector3(x, y, z);
			// Reset after parenting: the parent assignment keeps world scale, so under the
			// UIRoot's 2/1136 scale a new child would otherwise get a local scale of 568.
			g.transform.localScale = Vector3.one;
			return g;
		}

		static UILabel Label(string name, GameObject parent, string text = "")
		{
			var l = Go(name, parent).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		static GameObject Hide(GameObject g) { g.SetActive(false); return g; }

		/// <summary>
		/// Writes a non-public instance field declared on the object's own type by reflection; a
		/// public, inherited or misspelt field gives null from GetField, and SetValue then throws
		/// NullReferenceException.
		/// </summary>
		static void Set(object o, string field, object v) =>
			o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, v);

		static Camera MainCamera(GameObject parent, float y, float z)
		{
			var g = Go("Main Camera", parent, 0, y, z);
			// The MainCamera tag is what Camera.main looks for.
			g.tag = "MainCamera";
			var c = g.AddComponent<Camera>();
			return c;
		}

		// NGUI's root for a screen 1136 high, with its orthographic camera of size 1.
		static GameObject UIRoot(out Camera camera)
		{
			var r = Go("UIRoot");
			// A camera of size 1 shows 2 units top to bottom, and 1136 × 2/1136 = 2, so NGUI
			// positions span the screen from y -568 to 568.
			r.transform.localScale = Vector3.one * (2f / 1136);
			camera = Go("UICamera", r).AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1;
			return r;
		}

		/// <summary>
		/// Each clip is named from the lower-case folder and the name, so SE and launch give
		/// se_launch, and is registered under Sounds/SE/launch; the array keeps the order of names.
		/// </summary>
		static AudioClip[] Clips(string dir, params string[] names) => names.Select(n =>
		{
			var c = new AudioClip { name = dir.ToLower() + "_" + n };
			EngineHost.RegisterAsset("Sounds/" + dir + "/" + n, c);
			return c;
		}).ToArray();

		/// <summary>
		/// Registers the object as the asset at path and hands it back, so calls can chain on it.
		/// </summary>
		static GameObject Prefab(string path, GameObject g) { EngineHost.RegisterAsset(path, g); return g; }

		public static void Register()
		{
			// The order of names is the index order of SoundManager: BGM 0 title and 1 battle, SE
			// 0 to 4 as listed.
			var bgm = Clips("BGM", "title", "battle");
			var se = Clips("SE", "select", "launch", "enemy_explosion", "jet_explosion", "enemy_fire");
			EngineHost.Build(() =>
			{
				var enemy = Prefab("Prefabs/Objects/EnemyPlane", Go("EnemyPlane"));
				enemy.AddComponent<Detonator>();
				Go("mesh", enemy);
				var missile = Prefab("Prefabs/Objects/MissileEnemy", Go("MissileEnemy")).AddComponent<SphereCollider>();
				// As a trigger the missile reports overlaps instead of being pushed by collisions.
				missile.isTrigger = true;
				missile.radius = 0.1f;
				Prefab("Prefabs/Objects/MissileSelf", Go("MissileSelf"));
				Prefab("Prefabs/NGUI/LockOnCursor", Go("LockOnCursor")).AddComponent<UISprite>().spriteName = "lockon";
				Prefab("Prefabs/Scripts/SceneTransitions/ColorFadeTransition", Go("ColorFadeTransition"))
					.AddComponent<ColorFadeTransition>().FadeColor = Vector3.zero;
			});

			// Each scene that can be played by itself holds the SoundManager; the first one kept lives on.
			void Sound()
			{
				var sm = Go("SoundManager").AddComponent<SoundManager>();
				// Awake runs inside AddComponent and reads neither list, so filling them
				// afterwards is enough for PlayBGM and PlaySE.
				sm.bgmList = bgm;
				sm.seList = se;
			}

			EngineHost.RegisterScene("BootScene", () =>
			{
				Go("BootScene").AddComponent<BootScene>();
				Sound();
			});

			EngineHost.RegisterScene("TitleScene", () =>
			{
				Sound();
				var look = Go("LookAtTarget");
				// The camera is a child of LookAtTarget, 1 up and 5 back, so it moves and turns
				// with that object.
				MainCamera(look, 1, -5);
				var root = UIRoot(out _);
				var menu = Go("Menu", root);
				var md = menu.AddComponent<UIMenuDialog>();
				md.userNameLabel = Label("UserNameLabel", menu);
				md.otherGameLabel = Label("OtherGameLabel", menu);
				Hide(md.otherGameLabel.gameObject);
				md.backLabel = Label("BackLabel", menu);
				var name = Go("NameDialog", root);
				name.AddComponent<UINameDialog>().commentLabel = Label("NameComment", name);
				// The type command finds this field by its object name, Input.
				Go("Input", name).AddComponent<UIInput>().value = "";
				var msg = Go("MessageDialog", root).AddComponent<UICommonDialog>();
				msg.commentLabel = Label("MessageComment", msg.gameObject);
				var ts = Go("TitleScene").AddComponent<TitleScene>();
				ts.lookAtTarget = look;
				ts.button = Go("Buttons", root);
				ts.menu = menu;
				// Hidden after its children are made, so they are inactive in hierarchy too and
				// GameObject.Find, which the click command uses, does not see them.
				ts.nameDialog = Hide(name);
				ts.messageDialog = msg;
				ts.labelBGM = Label("LabelBGM", menu);
				ts.labelSE = Label("LabelSE", menu);
				// Built in the scene so DialogManager.Instance finds this one, with its labels,
				// instead of making a bare object whose labels are null.
				var dm = Go("DialogManager").AddComponent<DialogManager>();
				// Starts hidden; ShowSelectDialog turns it on and a Yes or No click hides it
				// again.
				var d = Hide(Go("Dialog", dm.gameObject));
				dm.dialog = d;
				dm.titleLabel = Label("DialogTitle", d);
				dm.commentLabel = Label("DialogComment", d);
				dm.yesLabel = Label("DialogYes", d);
				dm.noLabel = Label("DialogNo", d);
				dm.okLabel = Label("DialogOk", d);
			});

			EngineHost.RegisterScene("MainScene", () =>
			{
				Sound();
				var c3 = MainCamera(null, 1, -3);
				// The UI camera c2 goes to PlaneBehaviour as camera2d, the main camera c3 as
				// camera3d.
				var root = UIRoot(out var c2);
				// Made here, so NGUIObjectPool.Instance finds this pool on the UI root rather than
				// creating one outside it.
				root.AddComponent<NGUIObjectPool>();
				var score = Label("Score", root, "0");
				var menu = Go("Menu", root);
				var md = menu.AddComponent<UIGameMenuDialog>();
				md.exitLabel = Label("MenuExitLabel", menu);
				md.otherGameLabel = Label("MenuOtherGameLabel", menu);
				Hide(md.otherGameLabel.gameObject);
				md.backLabel = Label("MenuBackLabel", menu);
				var exit = Go("ExitMenu", root);
				exit.AddComponent<UIGameExitMenuDialog>().exitLabel = Label("ExitMenuLabel", exit);
				var over = Go("GameOver", root);
				var overOther = Label("GameOverOtherGame", over, "Other games").gameObject;

				var f16 = Go("F16", null, 0, 0.4f);
				var pb = f16.AddComponent<PlaneBehaviour>();
				f16.AddComponent<Detonator>();
				f16.AddComponent<SphereCollider>().radius = 0.2f;
				// The ellon objects are children of mesh, so they move and turn with it.
				pb.mesh = Go("mesh", f16);
				pb.ellon = new[] { Go("ellon_l", pb.mesh), Go("ellon_r", pb.mesh) };
				pb.camera3d = c3;
				pb.camera2d = c2;
				// Under the UI root, so its position is in NGUI units.
				pb.lockObject = Go("LockObject", root);
				pb.touchPositionObject = Go("TouchPosition");
				pb.obj_x = Go("obj_x");
				pb.obj_y = Go("obj_y", null, 0, 0.4f);
				pb.obj_rot_x = Go("obj_rot_x");
				pb.obj_rot_y = Go("obj_rot_y");
				pb.obj_rot_z = Go("obj_rot_z");
				pb.obj_camera_rot = Go("obj_camera_rot");

				var om = Go("ObjectManager").AddComponent<ObjectManager>();
				om.F16 = pb;
				// ObjectManager and MainScene share this one score label.
				om.ScoreLabel = score;
				var ms = Go("MainScene").AddComponent<MainScene>();
				ms.label = score;
				ms.obj = f16;
				ms.GameOver = Hide(over);
				ms.menu = Hide(menu);
				ms.exitMenu = Hide(exit);
				// The label is a child of GameOver and is also hidden itself, so showing GameOver
				// alone leaves it inactive.
				ms.gameOverOtherGameLabel = Hide(overOther);
			});

			EngineHost.RegisterScene("TestScene", () =>
			{
				var cam = MainCamera(null, 1, -3);
				var root = UIRoot(out _);
				var jet = Go("F16");
				Go("mesh", jet);
				var ts = Go("TestScene").AddComponent<TestScene>();
				// TestScene's fields here are not public, so they are written through Set by field
				// name.
				Set(ts, "label", Label("Label", root));
				Set(ts, "camera", cam);
				Set(ts, "obj", jet);
				// Each name is both the new object's name and the field it fills.
				foreach (var n in new[] { "obj_x", "obj_y", "obj_rot_x", "obj_rot_y", "obj_rot_z", "obj_camera_rot" }) Set(ts, n, Go(n));
				// missile is public and set directly, 0.4 up and 30 ahead on z.
				ts.missile = Go("Missile", null, 0, 0.4f, 30);
			});

			// Unlike the scenes above, nothing else is built here: no SoundManager, camera or UI.
			EngineHost.RegisterScene("NameScene", () => Go("NameScene").AddComponent<NameScene>());
		}
	}
}
