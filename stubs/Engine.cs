// Stands in for Unity's engine, which can't run here: objects, transforms, coroutines, scenes and
// frames, with only what the scripts call and what a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quat = System.Numerics.Quaternion;
using Vec = System.Numerics.Vector3;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return o != null && !o.destroyed;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Destruction is immediate here and only OnDisable is called, while Unity destroys at the
		/// end of the frame and also calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go)
			{
				go.transform.SetParent(null);
				foreach (Transform child in go.transform.children.ToArray())
					Destroy(child.gameObject);
				foreach (Component part in go.components.ToArray())
					Destroy(part);
				go.destroyed = true;
			}
			else if (c)
			{
				if (c.awoken && c.gameObject.activeInHierarchy)
					Engine.Call(c, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				Engine.components.Remove(c);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.Live<Component>().FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Live<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		// typeof(RectTransform) among the components makes a UI object.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components.Where(t => t != typeof(RectTransform)))
				AddComponent(type);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the
			// object's scripts at once.
			activeSelf = value;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.name = name;
			c.gameObject = this;
			components.Add(c);
			Engine.components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Inactive children are searched too, while Unity skips inactive objects by default.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (found == null)
					found = child.GetComponentInChildren<T>();
			return found;
		}

		public void SendMessage(string methodName, object value)
		{
			// A missing receiver is skipped silently here, while Unity logs an error by default.
			foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null)
					m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, new[] { value }, null);
			}
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { owner = this, steps = routine };
			Engine.routines.Add(r);
			r.Resume();
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : WaitForSeconds
	{
		public WaitForSecondsRealtime(float time) : base(time) { }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		Quat localRotation = Quat.Identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		Quat rotation { get { return parent ? parent.rotation * localRotation : localRotation; } }

		public Vector3 position
		{
			// The parent's scale is ignored here, unlike Unity, where it scales the child's
			// offset.
			get { return parent ? parent.position + parent.TransformDirection(localPosition) : localPosition; }
			set { localPosition = parent ? Turn(Quat.Inverse(parent.rotation), value - parent.position) : value; }
		}

		// Unity's order: z, then x, then y; each angle in [0, 360).
		public Vector3 localEulerAngles
		{
			get
			{
				Vector3 f = Turn(localRotation, new Vector3(0, 0, 1));
				Vector3 r = Turn(localRotation, new Vector3(1, 0, 0)), u = Turn(localRotation, new Vector3(0, 1, 0));
				return new Vector3(Degrees(Math.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
			}
			set { localRotation = Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return TransformDirection(new Vector3(0, 0, 1)); } }
		public Vector3 up { get { return TransformDirection(new Vector3(0, 1, 0)); } }

		public Vector3 TransformDirection(Vector3 direction)
		{
			return Turn(rotation, direction);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Euler(xAngle, yAngle, zAngle);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// For the host: the local position and rotation stay as they were.
		public void SetParent(Transform p)
		{
			// Unity's SetParent keeps the world position by default instead.
			if (parent)
				parent.children.Remove(this);
			parent = p;
			if (p)
				p.children.Add(this);
		}

		static Quat Euler(float x, float y, float z)
		{
			return Quat.CreateFromYawPitchRoll(y * (float)Math.PI / 180, x * (float)Math.PI / 180, z * (float)Math.PI / 180);
		}

		static Vector3 Turn(Quat q, Vector3 v)
		{
			Vec t = Vec.Transform(new Vec(v.x, v.y, v.z), q);
			return new Vector3(t.X, t.Y, t.Z);
		}

		static float Degrees(double radians)
		{
			return ((float)(radians * 180 / Math.PI) % 360 + 360) % 360;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}

	// The host's side: scenes in build order, the frame loop, and a reset for tests.
	public static class Engine
	{
		public static readonly List<Component> components = new List<Component>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilds = new List<Action>();
		static bool inFrame;
		static int pending = -1;
		internal static double time, realtime;
		public static bool quit;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			int frame;
			double until;
			bool real;

			public bool ready { get { return Time.frameCount > frame && (real ? realtime : time) >= until; } }

			// Runs to the next yield and notes what it waits for: null a frame, WaitForSeconds
			// scaled time, WaitForSecondsRealtime real time.
			public void Resume()
			{
				if (!steps.MoveNext())
				{
					routines.Remove(this);
					return;
				}
				WaitForSeconds wait = steps.Current as WaitForSeconds;
				frame = Time.frameCount;
				real = wait is WaitForSecondsRealtime;
				until = (real ? realtime : time) + (wait != null ? wait.seconds : 0) - 1e-6;
			}
		}

		public static void AddScene(string name, Action build)
		{
			sceneNames.Add(name);
			sceneBuilds.Add(build);
		}

		internal static IEnumerable<T> Live<T>()
		{
			return components.ToArray().OfType<T>().Where(c => (c as Component) && (c as Component).gameObject.activeInHierarchy);
		}

		internal static void Call(Component c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null)
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		// Asked for during a frame, the load waits for the frame's end; outside one it is done now.
		internal static void LoadScene(int index)
		{
			if (index < 0 || index >= sceneBuilds.Count)
				throw new ArgumentException("No scene " + index + " in the build");
			if (inFrame)
			{
				pending = index;
				return;
			}
			Unload(false);
			sceneBuilds[index]();
			Debug.Log("Loaded scene " + index + " \"" + sceneNames[index] + "\"");
		}

		// One frame of 1/60 s: Awake and OnEnable for new components, Start, physics, Update,
		// coroutines, then a scene load asked for during the frame.
		public static void Frame()
		{
			inFrame = true;
			Time.frameCount++;
			time += Time.deltaTime;
			realtime += 1 / 60.0;
			// Awake and OnEnable wait for the next frame here, while Unity calls them as the
			// component is created or its scene loads.
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
				Call(b, "OnEnable");
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.awoken && !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			Physics.Step(Time.deltaTime);
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
				Call(b, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (r.ready)
					r.Resume();
			}
			inFrame = false;
			int load = pending;
			pending = -1;
			if (load >= 0)
				LoadScene(load);
		}

		static void Unload(bool all)
		{
			foreach (Transform t in components.OfType<Transform>().Where(t => !t.parent && (all || !t.gameObject.kept)).ToArray())
				Object.Destroy(t.gameObject);
		}

		// For tests: no objects, scenes, coroutines or held axes, timeScale 1 and a 1920x1080 screen.
		public static void Reset()
		{
			Unload(true);
			routines.Clear();
			sceneNames.Clear();
			sceneBuilds.Clear();
			Input.axes.Clear();
			Time.timeScale = 1;
			Screen.SetResolution(1920, 1080, true);
			pending = -1;
			quit = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.LoadScene(sceneBuildIndex);
		}

		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(Engine.sceneNames.IndexOf(sceneName));
		}
	}
}
