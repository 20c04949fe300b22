// Stand-in for the purchase store's saved state (Unity.Lang.Utils): every key answers 0, unpaid, unless a
// test's own call to SetInt has set it.
using System.Collections.Generic;

namespace Unity.Lang
{
	public static class Utils
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
		public static void SetInt(string key, int value) => values[key] = value;
	}
}
