// Stand-in for the Unity engine (UnityEngine), which can't run here: objects, GameObjects, components,
// behaviours with their messages, transforms, coroutines, and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal virtual bool IsDestroyed => destroyed;

		static bool Alive(Object o) => (object)o != null && !o.IsDestroyed;
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj, float t = 0)
		{
			if (t > 0)
				Engine.timers.Add((Engine.time + t, () => Destroy(obj)));
			else if (obj is GameObject g)
				g.Kill();
			else if (obj is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		public static GameObject Instantiate(GameObject original)
		{
			GameObject g = original.Clone();
			g.name = original.name + "(Clone)";
			return g;
		}

		public static T FindObjectOfType<T>() where T : Component
		{
			foreach (GameObject g in Engine.objects)
				if (g.activeInHierarchy && g.GetComponent<T>() is T t)
					return t;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public int layer;
		public string tag = "Untagged";
		bool active = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable message is sent when the object is shown or
		/// hidden.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake inside AddComponent on an active object; here Awake waits for the
			// next Engine.Frame.
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>Calls the method by name on every behaviour of the object that has it.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
				m.Send(methodName, value);
		}

		internal void Kill()
		{
			foreach (Transform child in transform)
				child.gameObject.Kill();
			transform.SetParent(null);
			destroyed = true;
			Engine.objects.Remove(this);
		}

		internal GameObject Clone()
		{
			GameObject g = new GameObject(name) { layer = layer, tag = tag, active = active };
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				Component copy = c.Copy();
				copy.gameObject = g;
				g.components.Add(copy);
			}
			g.transform.localPosition = transform.localPosition;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			foreach (Transform child in transform)
				child.gameObject.Clone().transform.SetParent(g.transform, false);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		internal override bool IsDestroyed => destroyed || gameObject.destroyed;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		/// <summary>
		/// A shallow copy: fields that point at the original's objects still point there, while
		/// Unity's Instantiate repoints references inside the copied hierarchy.
		/// </summary>
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoke, started;

		internal override Component Copy()
		{
			MonoBehaviour m = (MonoBehaviour)base.Copy();
			m.awoke = m.started = false;
			return m;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines.Where(c => c.routine == routine))
				c.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.timers.Add((Engine.time + time, () => Send(methodName)));

		// Unity's messages: the method is found by name, private ones too.
		internal void Send(string methodName, params object[] args)
		{
			if (IsDestroyed || !gameObject.activeInHierarchy)
				return;
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// rotation is kept per object and is not combined with the parent's, unlike Unity's world
		/// rotation.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		// A child's position is its parent's position plus its local one.
		public Vector3 position
		{
			// Unlike Unity, the parent's rotation and scale don't enter; Unity transforms
			// localPosition by them.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
				position = pos;
		}

		public void SetAsFirstSibling()
		{
			parent?.children.Remove(this);
			parent?.children.Insert(0, this);
		}

		public Transform FindChild(string childName) => children.Find(c => c.gameObject.name == childName);
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		object wait;
		float until, untilReal;

		// Runs the routine to its next yield, unless what it waits for has not come yet.
		internal void Step()
		{
			if (owner == null || !owner.gameObject.activeInHierarchy)
				done = true;
			if (done || wait is Coroutine c && !c.done || Engine.time < until || Engine.realTime < untilReal)
				return;
			frame = Engine.frameCount;
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			wait = routine.Current;
			until = wait is WaitForSeconds s ? Engine.time + s.seconds : 0;
			untilReal = wait is WaitForSecondsRealtime r ? Engine.realTime + r.seconds : 0;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class WaitForSecondsRealtime
	{
		internal float seconds;
		public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
	}

	public class PropertyAttribute : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	/// <summary>
	/// What the host does in Unity's place: run frames, move the pointer, and unload the scene.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(float at, Action act)> timers = new List<(float, Action)>();
		internal static float time, realTime;
		internal static int frameCount;
		internal static bool pointerOverUI;

		public static IEnumerable<GameObject> Objects => objects.ToArray();

		public static void Press(float x, float y, bool overUI)
		{
			pointerOverUI = overUI;
			Input.down = true;
			Move(x, y);
		}

		public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

		public static void Release() => Input.up = true;

		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour b in Live())
				b.Send("OnApplicationPause", pause);
		}

		public static void Unload()
		{
			foreach (GameObject g in objects.ToArray())
				g.Kill();
			coroutines.Clear();
			timers.Clear();
			Physics.touching.Clear();
		}

		/// <summary>One frame of the given real length.</summary>
		public static void Frame(float seconds)
		{
			frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			realTime += seconds;
			// Live lists only enabled behaviours, so a disabled script gets no Awake here, while
			// Unity awakes it whenever its GameObject is active.
			foreach (MonoBehaviour b in Live())
				Wake(b);
			foreach (MonoBehaviour b in Live().Where(b => !b.started))
			{
				Wake(b);
				b.started = true;
				b.Send("Start");
			}
			foreach (MonoBehaviour b in Live())
				b.Send("FixedUpdate");
			Physics.Triggers();
			foreach (MonoBehaviour b in Live())
				b.Send("Update");
			foreach (Coroutine c in coroutines.ToArray().Where(c => c.frame != frameCount))
				c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var t in timers.Where(t => t.at <= time).ToArray())
			{
				timers.Remove(t);
				t.act();
			}
			foreach (MonoBehaviour b in Live())
				b.Send("LateUpdate");
			Input.down = Input.up = false;
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.awoke)
				return;
			b.awoke = true;
			b.Send("Awake");
		}

		internal static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
	}
}
