// Stand-in for the ad service: it prints what an ad network would show and grants nothing. The scene's
// buttons call MoveCamera.Revive and AddRewardPoint, as a watched video would.
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
	public enum RewardType { Revive }

	public int videoAdnetworkNo = -1;
	public int addVideoPoint;

	/// <summary>Picks the one stand-in network, 0.</summary>
	public void SetAdnetworkNo()
	{
		videoAdnetworkNo = 0;
		Debug.Log("ad: video network 0 ready");
	}

	public void ShowInters() => Debug.Log("ad: interstitial");
	public void ShowBanner() => Debug.Log("ad: banner shown");
	public void HideBanner() => Debug.Log("ad: banner hidden");
	public void ShowVideo(RewardType type) => Debug.Log("ad: video for " + type);
}
