using UnityEngine;

namespace Common.Touch
{
	public static class TouchEvent
	{
		public const string TouchStart = "touch_start";
		public const string TouchMove = "touch_move";
		public const string TouchEnd = "touch_end";
		public const string TouchZoom = "touch_zoom";
	}

	public class TouchData
	{
		public Vector2 position;
	}

	// offset is the movement since the last frame.
	public class TouchMoveData : TouchData
	{
		public Vector2 offset;
	}

	// offset is the last frame's movement, zero when the finger stood still or after a pinch.
	public class TouchEndData : TouchMoveData
	{
	}

	// distance is the change of the distance between two fingers since the last frame, positive
	// when they spread.
	public class TouchZoomData
	{
		public float distance;
	}
}
