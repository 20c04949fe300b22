/*
 * Routes the game's sound through four AudioSources: one-shots share audioSE, one looping effect
 * at a time sits on audioLoopSE, and the BGM fades are coroutines that the caller has to start.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// BGM, wind, one-shot SEs and one looping SE. Fades run on real time.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	public AudioSource audioBGM;
	public AudioSource audioWind;
	public AudioSource audioSE;
	public AudioSource audioLoopSE;

	public AudioClip BGM_main;
	public AudioClip SE_Bell;
	public AudioClip[] SE_countDown;
	public AudioClip[] SE_get;
	public AudioClip[] SE_hit;
	public AudioClip SE_lock;
	public AudioClip SE_lockAd;
	public AudioClip SE_stageSelect;
	public AudioClip SE_title;
	public AudioClip SE_pause;
	public AudioClip SE_meter;
	public AudioClip SE_LevelUp;
	public AudioClip SE_LevelUpBefore;

	public void PlaySE(AudioClip clip)
	{
		audioSE.PlayOneShot(clip);
	}

	/// <summary>Loops the clip, or stops it if it is the one looping.</summary>
	public void PlayStopSE(AudioClip clip, bool play)
	{
		if (play)
		{
			audioLoopSE.clip = clip;
			audioLoopSE.loop = true;
			audioLoopSE.Play();
		}
		else if (audioLoopSE.clip == clip)
		{
			audioLoopSE.Stop();
		}
	}

	public void PauseBGM(bool pause)
	{
		if (pause)
			audioBGM.Pause();
		else
			audioBGM.UnPause();
	}

	public IEnumerator FadeInBGM(AudioClip clip, float time)
	{
		// FadeInBGM has no yield, so the clip starts playing as soon as it is called; only the
		// volume ramp waits for the caller to start the returned enumerator.
		audioBGM.clip = clip;
		audioBGM.loop = true;
		audioBGM.Play();
		return FadeBGM(audioBGM, 0, 1, time);
	}

	public IEnumerator FadeBGM(AudioSource source, float from, float to, float time)
	{
		// Uses unscaled time, so fades go on while the game is paused; a time of 0 skips the loop
		// and sets the end volume at once.
		for (float t = 0; t < time; t += Time.unscaledDeltaTime)
		{
			source.volume = Mathf.Lerp(from, to, t / time);
			yield return null;
		}
		source.volume = to;
	}
}
