using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds the scene, runs the frames, feeds touches and button clicks from standard input,
/// one command a line, and prints the screen after each.
/// </summary>
public static class Program
{
	public const float FrameTime = 1 / 60f;
	static readonly Dictionary<Text, string> texts = new Dictionary<Text, string>();
	static readonly Dictionary<string, bool> shown = new Dictionary<string, bool>();

	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Start();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "" || line.TrimStart().StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Do(line);
			Print();
		}
	}

	/// <summary>The scene, and its first frame (Awake and Start).</summary>
	public static void Start()
	{
		Engine.Unload();
		Scene.Build();
		Engine.Frame(FrameTime);
	}

	/// <summary>
	/// wait S | press X Y | move X Y | release | ui X Y (a press on a UI element), each of these four with
	/// its frame | click NAME [true|false] (a button wired to MoveCamera's public method) |
	/// background true|false | reload (PlayerPrefs kept).
	/// </summary>
	public static void Do(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "wait":
				for (int i = (int)Math.Round(Number(w[1]) * 60); i > 0; i--)
					Engine.Frame(FrameTime);
				break;
			case "press":
			case "ui":
				Engine.Press(Number(w[1]), Number(w[2]), w[0] == "ui");
				Engine.Frame(FrameTime);
				break;
			case "move":
				Engine.Move(Number(w[1]), Number(w[2]));
				Engine.Frame(FrameTime);
				break;
			case "release":
				Engine.Release();
				Engine.Frame(FrameTime);
				break;
			case "click":
				MethodInfo button = typeof(MoveCamera).GetMethod(w[1]);
				button.Invoke(SingletonMonoBehaviour<MoveCamera>.Instance, w.Length > 2 ? new object[] { bool.Parse(w[2]) } : null);
				break;
			case "background":
				Engine.ApplicationPause(bool.Parse(w[1]));
				break;
			case "reload":
				Start();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The state, the birds ahead, then each text that changed and each of MoveCamera's objects shown or hidden.</summary>
	static void Print()
	{
		MoveCamera m = SingletonMonoBehaviour<MoveCamera>.Instance;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "state={0} x={1:F1} y={2:F1} z={3:F1} energy={4:F1} speed={5:F1} level={6} point={7}",
			m.state, m.transform.position.x, m.transform.position.y, m.transform.position.z, m.energy, m.speed, m.playerLevel, m.point));
		// The birds in sight ahead.
		string ahead = string.Join("; ", SingletonMonoBehaviour<MainScript>.Instance.animalBox.transform.Cast<Transform>()
			.Where(t => t.gameObject.activeSelf && t.position.z > m.transform.position.z).Select(t => t.gameObject.name + " " + t.position));
		if (ahead != "")
			Console.WriteLine("  ahead: " + ahead);
		foreach (Text t in Engine.Objects.Select(g => g.GetComponent<Text>()).Where(t => t != null))
		{
			texts.TryGetValue(t, out string old);
			if (t.text != (old ?? ""))
				Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
			texts[t] = t.text;
		}
		foreach (FieldInfo f in typeof(MoveCamera).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			object value = f.GetValue(m);
			GameObject[] objects = value is GameObject[] array ? array : value is GameObject g ? new[] { g } : value is Component c ? new[] { c.gameObject } : new GameObject[0];
			for (int i = 0; i < objects.Length; i++)
			{
				string name = value is GameObject[] ? f.Name + "[" + i + "]" : f.Name;
				bool now = objects[i] != null && objects[i].activeSelf;
				if (shown.TryGetValue(name, out bool was) ? was != now : now)
					Console.WriteLine("  " + (now ? "+" : "-") + name);
				shown[name] = now;
			}
		}
	}
}
