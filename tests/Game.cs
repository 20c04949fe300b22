using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's scene, with saved prefs of a test's own, played through the example's commands.</summary>
public static class Game
{
	public static MoveCamera New(params (string key, int value)[] prefs)
	{
		PlayerPrefs.DeleteAll();
		foreach ((string key, int value) in prefs)
			PlayerPrefs.SetInt(key, value);
		Time.timeScale = 1;
		Program.Start();
		return SingletonMonoBehaviour<MoveCamera>.Instance;
	}

	/// <summary>A new scene, then stage select and the start button.</summary>
	public static MoveCamera Flight(params (string key, int value)[] prefs)
	{
		MoveCamera m = New(prefs);
		Run("click DisplayStageSelect", "click StartGame");
		return m;
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Do(command);
	}

	/// <summary>What the commands print.</summary>
	public static string Output(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Run(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>Frames until the condition holds (at most ten minutes of them).</summary>
	public static void Until(Func<bool> done, float frameTime = Program.FrameTime)
	{
		for (int i = 0; i < 36000 && !done(); i++)
			Engine.Frame(frameTime);
		Assert.True(done());
	}

	/// <summary>An animal taken from its pool and put just ahead of the player, where the spawner would put one.</summary>
	public static GameObject Ahead(GameObject prefab, float metres)
	{
		GameObject g = Pool.GetObjectPool(prefab).GetInstance();
		g.transform.SetParent(Main.animalBox.transform);
		g.transform.position = Main.player.transform.position + new Vector3(0, 0, metres);
		return g;
	}

	public static MainScript Main => SingletonMonoBehaviour<MainScript>.Instance;
	public static SoundManager Sound => SingletonMonoBehaviour<SoundManager>.Instance;
}
