// Plays the Unity player's part: typed commands turned into frames, mouse, keys and button clicks.
using System.Globalization;
using UnityEngine;

namespace Host
{
	public static partial class Player
	{
		/// <summary>
		/// Position from the last touch command; release sends it again with the button up, so the
		/// press ends where the last touch put it.
		/// </summary>
		static Vector2 mouse;

		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		public static void Command(string line)
		{
			// Split into at most three parts, so the third keeps its spaces: in "type Input my
			// name", a[2] is "my name".
			var a = line.Trim().Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return;
			try
			{
				switch (a[0])
				{
					// A count of 0 or below runs no frame; a missing count makes a[1] throw, which
					// the catch below prints as an error.
					case "frames": for (int i = int.Parse(a[1]); i > 0; i--) EngineHost.Frame(); return;
					case "touch": EngineHost.SetMouse(true, mouse = new Vector2(F(a[1]), F(a[2]))); return;
					case "release": EngineHost.SetMouse(false, mouse); return;
					case "key":
						// Names match ignoring case, so "space" gives KeyCode.Space.
						var k = (KeyCode)System.Enum.Parse(typeof(KeyCode), a[1], true);
						// The key is held for exactly one frame, then released.
						EngineHost.SetKey(k, true); EngineHost.Frame(); EngineHost.SetKey(k, false); return;
					case "click":
						// GameObject.Find sees only active objects, so a button inside a hidden
						// dialog gives the error below.
						var g = GameObject.Find(a[1]);
						if (g == null) throw new System.Exception("no active object " + a[1]);
						g.SendMessage(a[2]); return;
					case "type": Find(a[1]).GetComponent<UIInput>().value = a.Length > 2 ? a[2] : ""; return;
					case "show":
						var o = Find(a[1]); var l = o.GetComponent<UILabel>();
						System.Console.WriteLine(a[1] + ": " + (o.activeInHierarchy ? "active" : "inactive") + (l != null ? " \"" + l.text + "\"" : ""));
						return;
				}
				System.Console.WriteLine("error: unknown command: " + line.Trim());
			}
			catch (System.Exception e) { System.Console.WriteLine("error: " + line.Trim() + ": " + (e.InnerException ?? e).Message); }
		}

		static GameObject Find(string name) => EngineHost.Find(name) ?? throw new System.Exception("no object " + name);
	}
}
