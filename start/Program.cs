using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The start: runs the game on the engine stand-in and takes typed commands, one a line.
static class Program
{
	static void Main()
	{
		Console.Write(Game.Boot());
		string line;
		while (!Game.Quitted && (line = Console.ReadLine()) != null)
		{
			try { Console.Write(Game.Do(line)); }
			catch (Exception e)
			{
				Console.Write(Game.Output());
				Console.WriteLine("error: " + e.Message);
				Console.Error.WriteLine(e);
			}
		}
		// The end of input quits the game as `quit` does, so what it saves on quit is kept.
		if (!Game.Quitted) Console.Write(Game.Do("quit"));
	}
}

// The game as the start drives it: Boot once, then Do for each command; both return what was reported meanwhile
// (sounds, pages opened, quit) and what `show` printed.
public static class Game
{
	static readonly StringBuilder output = new StringBuilder();
	static bool hooked;

	// True once the game quit (the `quit` command or the game's own quit).
	public static bool Quitted { get; private set; }

	// Registers the scenes, loads "loader" and runs until the game scene has started.
	public static string Boot()
	{
		if (!hooked)
		{
			hooked = true;
			Engine.Report += line => { output.AppendLine(line); if (line == "quit") Quitted = true; };
		}
		Quitted = false;
		Engine.RegisterScene("loader", () => B.Obj("Loader", null, typeof(LoaderScript)));
		Engine.RegisterScene("splash", Splash);
		Engine.RegisterScene("game", GameScene.Build);
		Application.LoadLevel("loader");
		int frames = 0;
		do Engine.Step(); while (Application.loadedLevelName != "game" && ++frames < 600);
		Engine.Run(0.5f);
		return Output();
	}

	// The splash: a background sprite and the Santa hat (shown 18-27 December).
	static void Splash()
	{
		var s = B.Obj("SplashScreen", null, typeof(SplashScreenLoader)).GetComponent<SplashScreenLoader>();
		s.splashBackGroundSprite = B.Obj("SplashBackground", s.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		s.SantaHat = B.Obj("SantaHat", s.transform, typeof(SpriteRenderer)).Off();
	}

	// Runs one command: tap, swipe left|right, back, send OBJECT METHOD [ARG], type OBJECT TEXT, wait SECONDS, show, quit.
	public static string Do(string command)
	{
		var words = Words(command);
		if (words.Count == 0) return "";
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		switch (words[0])
		{
			case "tap":
				Engine.MouseDown(centre);
				Engine.Step();
				Engine.MouseUp(centre);
				break;
			case "swipe":
				float dx = words[1] == "left" ? -300f : 300f;
				Engine.MouseDown(centre - new Vector2(dx, 0f));
				Engine.Step();
				Engine.MouseUp(centre + new Vector2(dx, 0f));
				break;
			case "back": Engine.KeyDown(KeyCode.Escape); break;
			case "send": Send(Find(words[1]), words[2], words.Count > 3 ? string.Join(" ", words.Skip(3)) : null); break;
			case "type":
				Find(words[1]).GetComponentInChildren<InputField>(true).text = string.Join(" ", words.Skip(2));
				break;
			case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return Output();
			case "show": output.Append(Show()); return Output();
			case "quit":
				if (!Quitted) Application.Quit();
				return Output();
			default: throw new ArgumentException("unknown command: " + words[0]);
		}
		Engine.Run(0.1f);
		return Output();
	}

	// What was reported or printed since the last call.
	public static string Output()
	{
		var s = output.ToString();
		output.Clear();
		return s;
	}

	// The screen as text: the scene, the ball and wheel and background, the active panels of the canvas and the texts shown.
	public static string Show()
	{
		var sb = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		var g = UnityEngine.Object.FindObjectOfType<GameControllerScript>();
		if (g == null) return sb.ToString();
		// The world: the waiting ball, the wheel segment nearest it (the top of the ring), the wheel, the background.
		var ball = B.Get(g, "ball") as GameObject;
		var wheel = B.Get(g, "currentWheelCollider") as GameObject;
		if (ball != null) sb.Append("ball: " + ball.tag + "\n");
		if (ball != null && wheel != null)
			sb.Append("under the ball: " + wheel.GetComponentsInChildren<CircleCollider2D>()
				.OrderBy(c => (c.transform.TransformPoint(c.offset) - ball.transform.position).magnitude).First().tag + "\n");
		if (wheel != null) sb.Append("wheel: " + wheel.name + "\n");
		var bg = g.gameBackground.GetComponent<SpriteRenderer>();
		sb.Append("background: " + (bg.sprite != null ? bg.sprite.name : bg.color.ToString()) + "\n");
		var fps = UnityEngine.Object.FindObjectOfType<GUIText>();
		if (fps != null) sb.Append("fps: " + fps.text + "\n");
		var canvas = g.GUIContainer.transform;
		sb.Append("panels: " + string.Join(", ", canvas.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)) + "\n");
		foreach (var t in canvas.GetComponentsInChildren<Text>())
			if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.Append("  " + PathOf(t.transform, canvas) + ": " + t.text.Replace("\n", " ") + "\n");
		return sb.ToString();
	}

	static string PathOf(Transform t, Transform root) => t.parent == root || t.parent == null ? t.name : PathOf(t.parent, root) + "/" + t.name;

	// Calls METHOD on the object's components, as a button's click does (SendMessage), the argument converted
	// to the parameter's type: numbers, true/false, text, an enum value, or an object (or its component) by name.
	static void Send(GameObject go, string method, string arg)
	{
		bool called = false;
		foreach (var c in go.GetComponents<MonoBehaviour>())
		{
			var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && (arg == null ? x.GetParameters().All(p => p.IsOptional) : x.GetParameters().Length > 0));
			if (m == null) continue;
			var args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
			try
			{
				if (m.Invoke(c, args) is IEnumerator routine) c.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			called = true;
		}
		if (!called) throw new MissingMethodException(go.name, method);
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg, true);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(GameObject))) return Find(arg);
		if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type);
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	// An object by name or "A/B" path: an active one anywhere, else any under the canvas (inactive too).
	static GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		if (go != null) return go;
		var g = UnityEngine.Object.FindObjectOfType<GameControllerScript>();
		var parts = name.Split('/');
		var t = g == null ? null : g.GUIContainer.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => Matches(x, parts));
		return t != null ? t.gameObject : throw new ArgumentException("no object " + name);
	}

	static bool Matches(Transform t, string[] parts)
	{
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != parts[i]) return false;
		return true;
	}

	// The words of a command; "double quotes" keep a name with spaces together.
	static List<string> Words(string line)
	{
		var words = new List<string>();
		var parts = line.Trim().Split('"');
		for (int i = 0; i < parts.Length; i++)
			if (i % 2 == 1) words.Add(parts[i]);
			else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
		return words;
	}
}
