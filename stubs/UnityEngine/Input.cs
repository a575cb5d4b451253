// Stand-in for the Unity engine's Input (UnityEngine): touches, mouse, keys, joystick names, axes and buttons, all fed by the
// host. Fed events take effect at the start of the next frame, one per finger/key/button/mouse a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
	}

	public static class Input
	{
		struct Fed { public string channel; public Action apply; }

		static readonly List<Fed> fed = new List<Fed>();
		static readonly HashSet<string> usedChannels = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static readonly HashSet<string> buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joysticks = new string[0];
		static bool hasTouch, mouse, mouseDown, mouseUp;
		static Touch touch;

		// ---- the host's feed ----

		/// <summary>A finger touches the screen: Began for one frame, then Stationary.</summary>
		public static void TouchDown(Vector2 screenPos)
		{
			Feed("touch", () =>
			{
				touch = new Touch { fingerId = 0, position = screenPos, phase = TouchPhase.Began };
				hasTouch = true;
			});
		}

		/// <summary>The finger moves: Moved (with deltaPosition) for one frame.</summary>
		public static void TouchMove(Vector2 screenPos)
		{
			Feed("touch", () =>
			{
				if (!hasTouch) return;
				touch.deltaPosition = screenPos - touch.position;
				touch.position = screenPos;
				touch.phase = TouchPhase.Moved;
			});
		}

		/// <summary>The finger lifts: Ended for one frame, then no touch.</summary>
		public static void TouchUp()
		{
			Feed("touch", () => { if (hasTouch) touch.phase = TouchPhase.Ended; });
		}

		public static void KeyDown(KeyCode key) { Feed("key" + key, () => { keys.Add(key); }); }
		public static void KeyUp(KeyCode key) { Feed("key" + key, () => { if (keys.Remove(key)) keysUp.Add(key); }); }

		public static void SetMouse(Vector3 pos, bool pressed)
		{
			Feed("mouse", () =>
			{
				mousePosition = pos;
				mouseDown = pressed && !mouse;
				mouseUp = !pressed && mouse;
				mouse = pressed;
			});
		}

		/// <summary>The connected devices' names (takes effect at once).</summary>
		public static void SetJoystickNames(params string[] names) { joysticks = (string[])names.Clone(); }

		/// <summary>A connected device's axis (takes effect at once).</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetButton(string buttonName, bool pressed)
		{
			Feed("button" + buttonName, () =>
			{
				bool was;
				buttons.TryGetValue(buttonName, out was);
				if (!pressed && was) buttonsUp.Add(buttonName);
				buttons[buttonName] = pressed;
			});
		}

		static void Feed(string channel, Action apply) { fed.Add(new Fed { channel = channel, apply = apply }); }

		internal static void BeginFrame()
		{
			keysUp.Clear();
			buttonsUp.Clear();
			mouseDown = mouseUp = false;
			if (hasTouch)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) hasTouch = false;
				else
				{
					touch.phase = TouchPhase.Stationary;
					touch.deltaPosition = Vector2.zero;
				}
			}
			usedChannels.Clear();
			int n = 0;
			while (n < fed.Count && usedChannels.Add(fed[n].channel)) fed[n++].apply();
			fed.RemoveRange(0, n);
		}

		internal static void Clear()
		{
			fed.Clear();
			keys.Clear();
			keysUp.Clear();
			buttons.Clear();
			buttonsUp.Clear();
			axes.Clear();
			joysticks = new string[0];
			hasTouch = mouse = mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
		}

		// ---- Unity's Input ----

		public static int touchCount { get { return hasTouch ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			// Only one touch, with fingerId 0, is ever tracked in this stub, so any index other
			// than 0 throws; Unity can report several fingers at once.
			if (index != 0 || !hasTouch) throw new ArgumentException("Index out of bounds.");
			return touch;
		}

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only the left button (0) is tracked here, so buttons 1 and 2 always give false, while in
		/// Unity they report the right and middle buttons; the same holds for the Down and Up
		/// checks below.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
			// ArgumentException for an axis that is not set up in the Input Manager.
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }
	}
}
