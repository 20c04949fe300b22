using UnityEngine;

/// <summary>
/// Level tables. levelUpDistance[level] is the total distance that finishes that level; the lists are
/// indexed by the saved upgrade level.
/// </summary>
public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
	public int[] levelUpDistance = { 0, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 8000, 10000 };
	//体力(秒)
	float[] timeList = { 10, 12, 14, 16, 18, 20 };
	//最高速度
	float[] speedList = { 8, 9, 10, 11, 12, 13 };
	//次のレベルへの価格(ポイント)
	int[] priceList = { 5, 10, 20, 40, 80, 160 };

	public float TimeList(int level)
	{
		return timeList[Mathf.Clamp(level, 0, timeList.Length - 1)];
	}

	public float SpeedList(int level)
	{
		return speedList[Mathf.Clamp(level, 0, speedList.Length - 1)];
	}

	public int PriceList(int level)
	{
		return priceList[Mathf.Clamp(level, 0, priceList.Length - 1)];
	}
}
