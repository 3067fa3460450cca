// Unity engine stand-in: Input (mouse, one touch, keys) whose state the host sets; Down/Up hold for the frame after a change.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Mouse0 = 323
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
		public static bool mousePresent { get { return false; } }
		public static bool touchSupported { get { return true; } }

		/// <summary>
		/// Only button 0 ever reads as pressed in this stub, while Unity also reports buttons 1 and
		/// 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

		public static int touchCount { get { return s_Pressed || s_Down || s_Up ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			TouchPhase phase = s_Down ? TouchPhase.Began : s_Up && !s_Pressed ? TouchPhase.Ended
				: s_Pointer != s_PrevPointer ? TouchPhase.Moved : TouchPhase.Stationary;
			// tapCount is always 1 here, whereas Unity counts repeated quick taps at the same
			// spot.
			return new Touch
			{
				position = s_Pointer,
				deltaPosition = s_Pointer - s_PrevPointer,
				tapCount = 1,
				phase = phase,
			};
		}

		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_Down : s_KeyDown.Contains(key); }

		/// <summary>
		/// Every axis reads 0 in this stub and the name is never checked, unlike Unity, which
		/// returns the configured axis value and throws an ArgumentException for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}
}
