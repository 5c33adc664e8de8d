// Stand-in for Unity's immediate-mode GUI: rects go through groups, scroll views and GUI.matrix
// to the screen, clipped by their group or view. In a click's frame the first enabled Button,
// Toggle or Toolbar cell whose visible rect holds the pointer takes the click. Nothing is drawn;
// the controls of each frame are kept for the host to list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		private static readonly GUIStyle _none = new GUIStyle { name = "none" };

		public string name;

		public static GUIStyle none { get { return _none; } }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle[] customStyles;
	}

	public class Event
	{
		private static readonly Event _current = new Event();

		public static Event current { get { return _current; } }

		/// <summary>
		/// The pointer in the current group's coordinates.
		/// </summary>
		public Vector2 mousePosition
		{
			get
			{
				Vector2 p = GUI.matrix.InversePoint(Input.guiPoint), offset = GUI.top.offset;
				return new Vector2(p.x - offset.x, p.y - offset.y);
			}
		}
	}

	public static class GUI
	{
		internal class Control
		{
			public string kind, text;
			public Rect rect;
			public bool disabled;
		}

		internal struct Area
		{
			public Vector2 offset;
			public Rect clip;
		}

		internal static List<Control> controls = new List<Control>();
		private static readonly List<Area> _areas = new List<Area>();
		private static bool _click;

		public static GUISkin skin;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static Area top { get { return _areas[_areas.Count - 1]; } }

		internal static void beginFrame()
		{
			controls = new List<Control>();
			// A click counts on the frame the button goes down, and the first clickable control
			// under the pointer returns true in that same frame; Unity's Button returns true only
			// on the mouse-up that follows a press inside it.
			_click = Input.GetMouseButtonDown(0);
		}

		/// <summary>
		/// Each OnGUI call starts with the identity matrix, GUI enabled and no group open.
		/// </summary>
		internal static void beginCall()
		{
			matrix = Matrix4x4.identity;
			enabled = true;
			_areas.Clear();
			_areas.Add(new Area { clip = new Rect(0, 0, Screen.width, Screen.height) });
		}

		private static Rect toScreen(Rect r)
		{
			Vector2 o = top.offset;
			Vector2 a = matrix.MultiplyPoint(new Vector2(r.x + o.x, r.y + o.y)), b = matrix.MultiplyPoint(new Vector2(r.xMax + o.x, r.yMax + o.y));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		private static Rect intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
		}

		private static bool control(string kind, Rect position, string text, Texture2D image, bool clickable)
		{
			Rect visible = intersect(toScreen(position), top.clip);
			if (visible.width <= 0 || visible.height <= 0)
				return false;
			controls.Add(new Control { kind = kind, text = image != null ? "[" + image.name + "]" : "\"" + text + "\"", rect = visible, disabled = !enabled });
			if (!clickable || !enabled || !_click || !visible.Contains(Input.guiPoint))
				return false;
			_click = false;
			return true;
		}

		private static void push(Rect area, Vector2 shift)
		{
			Vector2 o = top.offset;
			_areas.Add(new Area { offset = new Vector2(o.x + area.x - shift.x, o.y + area.y - shift.y), clip = intersect(toScreen(area), top.clip) });
		}

		private static void pop()
		{
			if (_areas.Count > 1)
				_areas.RemoveAt(_areas.Count - 1);
		}

		public static void BeginGroup(Rect position)
		{
			push(position, Vector2.zero);
		}

		public static void EndGroup()
		{
			pop();
		}

		/// <summary>
		/// The scroll position is clamped to the content; content coordinates start at the view
		/// rect's corner.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// No scrollbars are drawn or take space, and neither the wheel nor a drag moves the
			// view, so the position changes only by what the caller passes; in Unity the user can
			// scroll it.
			scrollPosition = new Vector2(
				Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width)),
				Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height)));
			push(position, new Vector2(scrollPosition.x + viewRect.x, scrollPosition.y + viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			pop();
		}

		public static bool Button(Rect position, string text) { return control("Button", position, text, null, true); }
		/// <summary>
		/// The style is ignored in every overload that takes one; Unity lays out and draws the
		/// control with it.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return control("Button", position, text, null, true); }
		public static bool Button(Rect position, Texture2D image, GUIStyle style) { return control("Button", position, null, image, true); }
		public static void Label(Rect position, string text, GUIStyle style) { control("Label", position, text, null, false); }
		public static void Label(Rect position, Texture2D image, GUIStyle style) { control("Label", position, null, image, false); }
		public static void Box(Rect position, string text) { control("Box", position, text, null, false); }
		public static void Box(Rect position, string text, GUIStyle style) { control("Box", position, text, null, false); }
		public static void Box(Rect position, Texture2D image, GUIStyle style) { control("Box", position, null, image, false); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			return control("Toggle", position, text, null, true) ? !value : value;
		}

		public static int Toolbar(Rect position, int selected, Texture2D[] images)
		{
			float width = position.width / images.Length;
			int chosen = selected;
			for (int i = 0; i < images.Length; i++)
				if (control(i == selected ? "Toolbar(on)" : "Toolbar", new Rect(position.x + i * width, position.y, width, position.height), null, images[i], true))
					chosen = i;
			return chosen;
		}
	}
}
