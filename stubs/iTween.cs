// Stand-in for iTween and iTweenExtention (a tweening asset for Unity): each tween is a component on its
// target that moves, turns, scales or counts a value frame by frame over its time with its easing.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public delegate void iTweenAction(GameObject target, Hashtable args);

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutBack }
	public enum LoopType { none, pingPong }

	string type;
	Hashtable args;
	float elapsed;
	bool begun;
	Vector3 from, to;

	/// <summary>Keys in any case; ints and doubles are taken as floats.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			h[((string)args[i]).ToLower()] = args[i + 1] is int || args[i + 1] is double ? Convert.ToSingle(args[i + 1]) : args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, "moveby", args);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);

	/// <summary>Stops the tweens of a type ("move", "rotate", "scale", "value") on the target.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.components.OfType<iTween>().Where(t => t.type.StartsWith(type)).ToList())
			Destroy(t);
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
	}

	float Get(string key, float otherwise) => args[key] is float f ? f : otherwise;

	void Update()
	{
		elapsed += Time.deltaTime;
		float time = Get("time", 1), p = (elapsed - Get("delay", 0)) / time;
		if (p < 0)
			return;
		if (!begun)
			Begin();
		bool pingPong = args["looptype"]?.ToString() == "pingPong";
		if (pingPong)
			p = (int)p % 2 == 0 ? p % 1 : 1 - p % 1;
		Apply(Ease(Mathf.Clamp(p, 0, 1)));
		if (p >= 1 && !pingPong)
			Destroy(this);
	}

	void Begin()
	{
		begun = true;
		// A new tween takes over from one of the same kind already running on the target.
		foreach (iTween t in gameObject.components.OfType<iTween>().Where(t => t != this && t.begun && t.type == type).ToList())
			Destroy(t);
		bool local = args["islocal"] is bool b && b;
		from = type == "value" ? new Vector3(Get("from", 0), 0) : type == "rotate" ? transform.eulerAngles
			: type == "scale" ? transform.localScale : local ? transform.localPosition : transform.position;
		to = type == "value" ? new Vector3(Get("to", 0), 0) : new Vector3(Target("x", from.x), Target("y", from.y), Target("z", from.z));
	}

	float Target(string key, float start)
	{
		if (!(args[key] is float v))
			return start;
		if (type == "moveby")
			return start + v;
		// Angles take the short way round.
		return type == "rotate" ? start + ((v - start) % 360 + 540) % 360 - 180 : v;
	}

	float Ease(float p)
	{
		switch (args["easetype"] is EaseType e ? e : EaseType.linear)
		{
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return p * (2 - p);
			case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
			case EaseType.easeOutBack: p -= 1; return p * p * (2.70158f * p + 1.70158f) + 1;
			default: return p;
		}
	}

	void Apply(float e)
	{
		Vector3 v = from + (to - from) * e;
		if (type == "value")
			gameObject.SendMessage((string)args["onupdate"], v.x);
		else if (type == "rotate")
			transform.eulerAngles = v;
		else if (type == "scale")
			transform.localScale = v;
		else if (args["islocal"] is bool b && b)
			transform.localPosition = v;
		else
			transform.position = v;
	}
}

public static class iTweenExtention
{
	/// <summary>Plays the (action, Hashtable) pairs one after another.</summary>
	public static void SerialPlay(GameObject target, params object[] steps)
	{
		float delay = 0;
		for (int i = 0; i + 1 < steps.Length; i += 2)
		{
			Hashtable args = (Hashtable)steps[i + 1];
			args["delay"] = delay + (args["delay"] is float d ? d : 0);
			delay = (float)args["delay"] + (args["time"] is float t ? t : 1);
			((iTweenAction)steps[i])(target, args);
		}
	}
}
