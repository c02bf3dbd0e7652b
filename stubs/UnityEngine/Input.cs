// Stand-in for the Unity engine (not the real engine): Input, fed by the player's commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static Vector3 mouse;
		static readonly List<Touch> touches = new List<Touch>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouseUp[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
		internal static void ReleaseKey(KeyCode key) { held.Remove(key); up.Add(key); }

		// One finger, also seen as mouse button 0; phase Ended releases it.
		internal static void SetTouch(Vector2 position, Vector2 delta, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase });
			mouse = new Vector3(position.x, position.y, 0f);
			if (phase == TouchPhase.Began) { mouseHeld[0] = true; mouseDown[0] = true; }
			if (phase == TouchPhase.Ended) { mouseHeld[0] = false; mouseUp[0] = true; }
		}

		internal static void ClearTouches() { touches.Clear(); }

		// Down and up last one frame.
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			for (int i = 0; i < 3; i++) mouseHeld[i] = false;
			touches.Clear();
			mouse = Vector3.zero;
		}
	}

	/// <summary>
	/// This stub holds these as plain fields. Unity's Touch exposes them as properties and has
	/// more, such as tapCount and deltaTime.
	/// </summary>
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
