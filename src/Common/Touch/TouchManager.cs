using Common.Event;
using UnityEngine;

namespace Common.Touch
{
	/// <summary>
	/// Turns the fingers on the screen into touch events, read once a frame by Update.
	/// </summary>
	public class TouchManager : EventDispatcher
	{
		public static TouchManager Instance { get; } = new TouchManager();

		private bool mTouching;
		private bool mZooming;
		private Vector2 mPosition;
		private Vector2 mOffset;
		private float mDistance;

		public void Update()
		{
			if(Input.touchCount == 0)
			{
				if(mTouching)
				{
					Dispatch(TouchEvent.TouchEnd, new TouchEndData { position = mPosition, offset = mZooming ? Vector2.zero : mOffset });
				}
				mTouching = false;
				mZooming = false;
				return;
			}

			Vector2 position = Input.GetTouch(0).position;
			if(Input.touchCount > 1)
			{
				// Every frame of a pinch is a zoom, the first one too, so a pinch never ends as a tap.
				float distance = Vector2.Distance(position, Input.GetTouch(1).position);
				Dispatch(TouchEvent.TouchZoom, new TouchZoomData { distance = mZooming ? distance - mDistance : 0 });
				mZooming = true;
				mDistance = distance;
			}
			else if(!mTouching)
			{
				mOffset = Vector2.zero;
				Dispatch(TouchEvent.TouchStart, new TouchData { position = position });
			}
			else if(!mZooming)
			{
				mOffset = position - mPosition;
				if(mOffset != Vector2.zero)
				{
					Dispatch(TouchEvent.TouchMove, new TouchMoveData { position = position, offset = mOffset });
				}
			}
			mTouching = true;
			mPosition = position;
		}
	}
}
