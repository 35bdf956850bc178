/*
 * Reads commands from the console one line at a time and turns each into what a player would do. A
 * command can run frames, call a script method, set a slider or an axis, send pointer events to
 * the single Stick, pass a click up the parent chain, change the screen size or print an object's
 * state. Any exception a command throws is caught in Main and printed, and the loop then reads the
 * next line. Nothing in a loaded scene runs until a wait command calls Engine.Frame, because
 * scripts only wake inside a frame.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays Unity's part: loads scene 0, then runs frames and turns each typed line into what a player
// would do, until the input ends, "quit", or Application.Quit.
public static class Program
{
	public static void Main()
	{
		// float.Parse reads the current culture, so under a culture that uses a comma as the
		// decimal sign a typed "0.5" could be misread.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		// Scenes must be registered first, because with no scenes registered LoadScene(0) throws.
		Scenes.Register();
		SceneManager.LoadScene(0);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("Can't do \"" + line + "\": " + e.Message);
			}
		}
	}

	static void Run(string[] w)
	{
		PointerEventData pointer = new PointerEventData();
		switch (w.Length == 0 ? "" : w[0])
		{
			case "wait":
				// Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames, "wait
				// 0.01" runs one and "wait 0" runs none, and a quit during the frames stops the
				// loop early.
				for (int i = (int)Math.Round(float.Parse(w[1]) * 60); i > 0 && !Engine.quit; i--)
					Engine.Frame();
				break;
			case "press":
				// Takes the first active script whose own class declares a public parameterless
				// method of that name, and skips methods it only inherits.
				MonoBehaviour b = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => Method(c, w[1]) != null);
				if (b == null)
					throw new ArgumentException("no active script has " + w[1]);
				// DoNotWrapExceptions lets the method's own exception message reach the catch in
				// Main instead of a TargetInvocationException.
				Method(b, w[1]).Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
				break;
			case "slide":
				Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2]);
				break;
			case "axis":
				// The value is held until it is set again, so "axis Horizontal 0" lets go.
				Input.SetAxis(w[1] == "Horizontal" || w[1] == "Vertical" ? w[1] : throw new ArgumentException("no axis " + w[1]), float.Parse(w[2]));
				break;
			case "touch":
				// Single throws unless exactly one active Stick exists, as in the demo city scene.
				Pad().OnPointerDown(At(w));
				break;
			case "drag":
				Pad().OnDrag(At(w));
				break;
			case "release":
				// The release carries a fresh event at position (0, 0).
				Pad().OnPointerUp(pointer);
				break;
			case "click":
				pointer.pointerCurrentRaycast.gameObject = Find(w[1]);
				Transform t = pointer.pointerCurrentRaycast.gameObject.transform;
				// Climbs the parents until one has a click handler, so a click on a child reaches
				// the handler above it; past the root t is null.
				while (t && t.GetComponent<IPointerClickHandler>() == null)
					t = t.parent;
				if (!t)
					throw new ArgumentException("nothing takes a click on " + w[1]);
				t.GetComponent<IPointerClickHandler>().OnPointerClick(pointer);
				break;
			case "screen":
				Screen.SetResolution(int.Parse(w[1]), int.Parse(w[2]), true);
				break;
			case "show":
				Show(Find(w[1]));
				break;
			default:
				throw new ArgumentException("commands: wait, press, slide, axis, touch, drag, release, click, screen, show, quit");
		}
	}

	static Stick Pad()
	{
		return Object.FindObjectsOfType<Stick>().Single();
	}

	static PointerEventData At(string[] w)
	{
		return new PointerEventData { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])) };
	}

	static MethodInfo Method(MonoBehaviour b, string name)
	{
		return b.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
	}

	// The live object of that name, active or not.
	public static GameObject Find(string name)
	{
		// Searches every added component, inactive ones included, and takes the first in the order
		// they were added; destroyed components are no longer listed.
		GameObject go = Engine.components.Select(c => c.gameObject).FirstOrDefault(g => g.name == name);
		if (go == null)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	static void Show(GameObject go)
	{
		Transform t = go.transform;
		RectTransform rect = t as RectTransform;
		Console.WriteLine(go.name + ": active " + go.activeSelf + ", position " + t.position + ", rotation " + t.localEulerAngles + ", scale " + t.localScale
			+ (rect ? ", size " + rect.sizeDelta + ", anchored " + rect.anchoredPosition : ""));
		foreach (Component c in Engine.components.Where(c => c.gameObject == go && !(c is Transform)))
		{
			// Members declared by MonoBehaviour or its bases, such as name and transform, are left
			// out, while those of the component's own class and of Graphic or Slider are kept.
			var members = c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => !m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)) && (m is FieldInfo || m is PropertyInfo))
				.Select(m => m.Name + " " + Text(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c)));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", members));
		}
	}

	static string Text(object value)
	{
		// A string is enumerable too, so it is excluded here to print whole rather than as a list
		// of characters.
		if (value is IEnumerable list && !(value is string))
			return "[" + string.Join(", ", list.Cast<object>()) + "]";
		return value == null ? "none" : value.ToString();
	}
}
