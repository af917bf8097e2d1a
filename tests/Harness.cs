using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the game from the start on a fresh PlayerPrefs file, with the server stand-in on 127.0.0.1.
public abstract class GameTest : IDisposable
{
	static readonly string dir = Directory.CreateTempSubdirectory("game-tests").FullName;
	protected static readonly string CouponsFile = Path.Combine(dir, "coupons.json");
	protected static readonly string ServerData = Path.Combine(dir, "server");
	static readonly HttpListener server = StartServer();

	// Everything the start printed since the test began: reports (sounds, pages, quit) and `show` output.
	protected string Out = "";

	static HttpListener StartServer()
	{
		Directory.CreateDirectory(ServerData);
		foreach (var f in new[] { "server.json", "players.json" })
			File.Copy(Path.Combine(AppContext.BaseDirectory, f), Path.Combine(ServerData, f), true);
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		WWW.ServerBase = "http://127.0.0.1:" + port;
		return GameServer.Start(port, CouponsFile, ServerData);
	}

	protected GameTest() : this(null) { }

	// before: what a test sets up (prefs, server data) before the game starts.
	protected GameTest(Action before)
	{
		PlayerPrefs.FilePath = Path.Combine(dir, Guid.NewGuid() + ".json");
		File.WriteAllText(CouponsFile, "{}");
		File.Copy(Path.Combine(AppContext.BaseDirectory, "server.json"), Path.Combine(ServerData, "server.json"), true);
		Out = Restart(before);
	}

	// The game's static fields as the program starts (arrays copied), put back by Restart.
	static readonly (FieldInfo field, object value)[] statics = typeof(Settings).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

	// A new run of the app on the same PlayerPrefs file: the engine and the game's static state as when the
	// program starts, then the start's boot; returns what it printed.
	protected static string Restart(Action before = null)
	{
		Engine.Reset();
		foreach (var (field, value) in statics) field.SetValue(null, value is Array a ? a.Clone() : value);
		before?.Invoke();
		return Game.Boot();
	}

	// Runs the commands as typed into the start; returns what they printed.
	protected string Do(params string[] commands)
	{
		string said = "";
		foreach (var c in commands) said += Game.Do(c);
		Out += said;
		return said;
	}

	// A tap drops the ball; while it falls the wheel is held with a segment of its colour (or another) on top.
	protected string Drop(bool match)
	{
		string said = Do("wait 0.4");   // a new ball comes 0.3 s after a score or a continue
		var ball = UnityEngine.Object.FindObjectOfType<Rigidbody2D>();
		var seg = G.circle.GetComponentsInChildren<CollideWithWheelScript>().First(s => (s.tag == ball.tag) == match);
		var mid = seg.GetComponents<CircleCollider2D>().Aggregate(Vector2.zero, (m, c) => m + c.offset);
		said += Do("tap");
		for (int f = 0; f < 120 && ball.tag != "DoNotTriggerAgain"; f++)
		{
			G.circle.transform.rotation = Quaternion.Euler(0, 0, (float)Math.Atan2(mid.x, mid.y) * Mathf.Rad2Deg);
			Engine.Step();
		}
		return said + Do("wait 0.1");
	}

	protected static GameControllerScript G => UnityEngine.Object.FindObjectOfType<GameControllerScript>();

	public void Dispose() => Engine.Reset();
}
