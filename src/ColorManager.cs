/*
 * Holds the stage table as an array indexed by stage number; each entry pairs a name with the
 * colour that MainScript.ChangeTime puts on the main camera's background.
 */
using System;
using UnityEngine;

/// <summary>
/// The stages: a name and the sky's colour each. Index 0 is unused; stages run 1..10.
/// </summary>
public class ColorManager : SingletonMonoBehaviour<ColorManager>
{
	[Serializable]
	public class WorldColor
	{
		public string colorName;
		public Color color;

		public WorldColor(string colorName, float r, float g, float b)
		{
			this.colorName = colorName;
			color = new Color(r, g, b);
		}
	}

	/// <summary>
	/// Eleven entries, so valid stage numbers are 0 to 10; stage 7, for example, gives NIGHT with
	/// (0.10, 0.12, 0.30).
	/// </summary>
	public WorldColor[] worldColorList =
	{
		new WorldColor("", 0, 0, 0),
		new WorldColor("DAWN", 0.55f, 0.62f, 0.80f),
		new WorldColor("MORNING", 0.75f, 0.85f, 0.95f),
		new WorldColor("NOON", 0.60f, 0.80f, 1.00f),
		new WorldColor("AFTERNOON", 0.85f, 0.85f, 0.75f),
		new WorldColor("SUNSET", 0.95f, 0.60f, 0.40f),
		new WorldColor("DUSK", 0.55f, 0.40f, 0.60f),
		new WorldColor("NIGHT", 0.10f, 0.12f, 0.30f),
		new WorldColor("MIDNIGHT", 0.03f, 0.03f, 0.12f),
		new WorldColor("AURORA", 0.10f, 0.45f, 0.40f),
		new WorldColor("SPACE", 0, 0, 0.02f)
	};
}
