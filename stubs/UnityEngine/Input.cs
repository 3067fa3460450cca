// Unity engine stand-in: Input (mouse, one touch, keys) whose state the host sets; Down/Up hold for the frame after a change.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum TouchType
	{
		Direct = 0,
		Indirect = 1,
		Stylus = 2
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
		public float radius { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		// what the host set (takes effect at the next frame)
		static Vector2 s_HostPointer;
		static bool s_HostPressed, s_PendingDown, s_PendingUp;
		static readonly HashSet<KeyCode> s_HostKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_PendingKeyDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_PendingKeyUp = new HashSet<KeyCode>();

		// this frame's state
		static Vector2 s_Pointer, s_PrevPointer;
		static bool s_Pressed, s_Down, s_Up;
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeyDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeyUp = new HashSet<KeyCode>();

		internal static void SetPointer(Vector2 position, bool pressed)
		{
			s_HostPointer = position;
			if (pressed && !s_HostPressed) s_PendingDown = true;
			if (!pressed && s_HostPressed) s_PendingUp = true;
			s_HostPressed = pressed;
		}

		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && s_HostKeys.Add(key)) s_PendingKeyDown.Add(key);
			if (!pressed && s_HostKeys.Remove(key)) s_PendingKeyUp.Add(key);
		}

		internal static void BeginFrame()
		{
			s_PrevPointer = s_Pointer;
			s_Pointer = s_HostPointer;
			s_Pressed = s_HostPressed;
			s_Down = s_PendingDown;
			s_Up = s_PendingUp;
			s_PendingDown = s_PendingUp = false;
			if (s_Down) s_PrevPointer = s_Pointer;
			s_Keys.Clear(); s_Keys.UnionWith(s_HostKeys);
			s_KeyDown.Clear(); s_KeyDown.UnionWith(s_PendingKeyDown);
			s_KeyUp.Clear(); s_KeyUp.UnionWith(s_PendingKeyUp);
			s_PendingKeyDown.Clear();
			s_PendingKeyUp.Clear();
		}

		internal static void Reset()
		{
			s_HostPointer = s_Pointer = s_PrevPointer = Vector2.zero;
			s_HostPressed = s_PendingDown = s_PendingUp = s_Pressed = s_Down = s_Up = false;
			s_HostKeys.Clear(); s_PendingKeyDown.Clear(); s_PendingKeyUp.Clear();
			s_Keys.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear();
		}

		public static Vector3 mousePosition { get { return new Vector3(s_Pointer.x, s_Pointer.y, 0f); } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static bool mousePresent { get { return false; } }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool anyKey { get { return s_Keys.Count > 0 || s_Pressed; } }
		public static bool anyKeyDown { get { return s_KeyDown.Count > 0 || s_Down; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

		public static int touchCount { get { return s_Pressed || s_Down || s_Up ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			TouchPhase phase = s_Down ? TouchPhase.Began : s_Up && !s_Pressed ? TouchPhase.Ended
				: s_Pointer != s_PrevPointer ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch
			{
				fingerId = 0,
				position = s_Pointer,
				rawPosition = s_Pointer,
				deltaPosition = s_Pointer - s_PrevPointer,
				deltaTime = Time.deltaTime,
				tapCount = 1,
				phase = phase,
				pressure = 1f,
			};
		}

		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_Pressed : s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_Down : s_KeyDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? s_Up : s_KeyUp.Contains(key); }

		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
	}
}
