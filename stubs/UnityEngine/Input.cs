// Stand-in for Unity's engine: Input, Touch and Screen. They replace the device: the touches,
// mouse and keys of a frame, and the screen size, are what the host set for that frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		int finger;
		TouchPhase touchPhase;
		Vector2 touchPosition;
		Vector2 touchDelta;

		/// <summary>For the host: a touch as the device would report it.</summary>
		public Touch(int fingerId, TouchPhase phase, Vector2 position, Vector2 deltaPosition)
		{
			finger = fingerId;
			touchPhase = phase;
			touchPosition = position;
			touchDelta = deltaPosition;
		}

		public int fingerId { get { return finger; } }
		public TouchPhase phase { get { return touchPhase; } }
		public Vector2 position { get { return touchPosition; } }
		public Vector2 deltaPosition { get { return touchDelta; } }
	}

	public static class Input
	{
		internal static Touch[] frameTouches = new Touch[0];
		internal static Vector3 mouse;
		internal static bool mouseDown;
		internal static bool mouseUp;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Touch[] touches
		{
			get { return (Touch[])frameTouches.Clone(); }
		}

		public static int touchCount
		{
			get { return frameTouches.Length; }
		}

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}
	}

	public static class Screen
	{
		internal static int screenWidth = 640;
		internal static int screenHeight = 960;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }
	}
}
