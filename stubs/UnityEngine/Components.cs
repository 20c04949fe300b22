// Stand-in for the Unity engine's rendering, animation and sound components (UnityEngine): they keep
// what they are given, cameras project as a plain pinhole, and sounds print what they play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// A 60 degree field of view.
		float focal => Screen.height / 2f / (float)Math.Tan(Math.PI / 6);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2f + p.x * focal / p.z, Screen.height / 2f + p.y * focal / p.z, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = new Vector3((position.x - Screen.width / 2f) * position.z / focal, (position.y - Screen.height / 2f) * position.z / focal, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
		/// <summary>
		/// In this stub a trigger is only printed; Unity's Animator sets the trigger parameter for
		/// its state machine.
		/// </summary>
		public void SetTrigger(string name) => Console.WriteLine("animator: " + name);
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color();
	}

	public class SkinnedMeshRenderer : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public class Font : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, isPlaying;

		public void Play()
		{
			isPlaying = true;
			// Play here only prints the clip name and sets isPlaying; Unity plays the clip through
			// its audio system.
			Console.WriteLine("sound: " + clip?.name + (loop ? " (loop)" : ""));
		}

		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = clip != null;
		public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("sound: " + oneShot?.name);
	}
}
