// Stand-in of the engine's input: host/ sets the pointer, buttons, keys and touches; Engine.Step calls NextFrame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>
		/// Set by the host; Unity's is read-only and follows the real pointer.
		/// </summary>
		public static Vector3 mousePosition;
		/// <summary>
		/// Also set by the host; Unity's is a read-only property.
		/// </summary>
		public static Touch[] touches = new Touch[0];
		static bool[] held = new bool[3], before = new bool[3];
		static bool[] down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

		public static void SetMouseButton(int button, bool isDown) { held[button] = isDown; }
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		// Turns what host/ set since the last frame into this frame's edges.
		public static void NextFrame()
		{
			for (int i = 0; i < held.Length; i++)
			{
				down[i] = held[i] && !before[i];
				up[i] = !held[i] && before[i];
				before[i] = held[i];
			}
			keys = pressed;
			pressed = new HashSet<KeyCode>();
		}

		public static void Clear()
		{
			mousePosition = Vector3.zero;
			touches = new Touch[0];
			held = new bool[3];
			before = new bool[3];
			down = new bool[3];
			up = new bool[3];
			pressed = new HashSet<KeyCode>();
			keys = new HashSet<KeyCode>();
		}

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}
}
