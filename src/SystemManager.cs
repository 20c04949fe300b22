/*
 * Static coroutine helpers fade a CanvasGroup, a Text or an Image through one shared Fade routine,
 * and each helper passes it a setter for the value to animate. Small instance helpers choose the
 * language, switch the blur and open a share page.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI helpers. The fades run on real time: a fade-in shows its object as it begins, after the delay;
/// a fade-out hides it at the end.
/// </summary>
public class SystemManager : SingletonMonoBehaviour<SystemManager>
{
	//画面のぼかし
	public Behaviour blur;

	public static bool IsHitUI()
	{
		return EventSystem.current.IsPointerOverGameObject();
	}

	public static IEnumerator FadeCanvasGrounp(CanvasGroup canvasGroup, float delay, float time, bool isFadeIn)
	{
		return Fade(canvasGroup.gameObject, delay, time, isFadeIn, a => canvasGroup.alpha = a);
	}

	public static IEnumerator FadeText(Text text, float delay, float time, bool isFadeIn)
	{
		return Fade(text.gameObject, delay, time, isFadeIn, a => text.color = new Color(text.color.r, text.color.g, text.color.b, a));
	}

	public static IEnumerator FadeImageColor(Image image, Color from, Color to, float delay, float time, bool isActive)
	{
		// Either way the colour runs from `from` to `to`, because 1 - a flips a fade-out's falling
		// value back; isActive only decides whether the image is shown at the start or hidden at
		// the end.
		return Fade(image.gameObject, delay, time, isActive, a => image.color = Color.Lerp(from, to, isActive ? a : 1 - a));
	}

	static IEnumerator Fade(GameObject target, float delay, float time, bool isFadeIn, Action<float> setAlpha)
	{
		if (delay > 0)
			yield return new WaitForSecondsRealtime(delay);
		if (isFadeIn)
		{
			setAlpha(0);
			target.SetActive(true);
		}
		// Real time drives the loop, so the fade also runs while paused; a time of 0 skips
		// straight to the final value.
		for (float t = 0; t < time; t += Time.unscaledDeltaTime)
		{
			setAlpha(isFadeIn ? t / time : 1 - t / time);
			yield return null;
		}
		setAlpha(isFadeIn ? 1 : 0);
		if (!isFadeIn)
			target.SetActive(false);
	}

	public string StringLocalizeText(string en, string jp)
	{
		// Only a saved LANGUAGE of exactly "JP" picks Japanese; any other value, or none, gives
		// English.
		return PlayerPrefs.GetString("LANGUAGE") == "JP" ? jp : en;
	}

	public void SetBlur(bool isBlur)
	{
		blur.enabled = isBlur;
	}

	public void Share(string message)
	{
		// The message is percent-encoded so that spaces and symbols don't break the query string.
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(message));
	}
}
