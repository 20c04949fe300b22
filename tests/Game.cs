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

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Do(command);
	}

	public static MainScript Main => SingletonMonoBehaviour<MainScript>.Instance;
}
