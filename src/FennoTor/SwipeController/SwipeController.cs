using UnityEngine;

namespace FennoTor.SwipeController
{
	/// <summary>
	/// Recognises a swipe from the press and release of the mouse, as which touches also arrive. The
	/// direction holds only for the frame in which the swipe ends; a release close to the press is a
	/// tap.
	/// </summary>
	public class SwipeController
	{
		static SwipeController instance;
		public static SwipeController getInstance
		{
			get
			{
				if (instance == null) instance = new SwipeController();
				return instance;
			}
		}

		/// <summary>Shortest travel, in pixels, that counts as a swipe rather than a tap.</summary>
		public float minSwipeDistance = 50f;

		Vector2 pressPosition;
		bool pressed;
		int lastFrame = -1;
		ESwipeDirection direction;

		ESwipeDirection Current
		{
			get
			{
				if (lastFrame != Time.frameCount)
				{
					lastFrame = Time.frameCount;
					direction = Detect();
				}
				return direction;
			}
		}

		ESwipeDirection Detect()
		{
			if (Input.GetMouseButtonDown(0))
			{
				pressPosition = Input.mousePosition;
				pressed = true;
			}
			if (!pressed || !Input.GetMouseButtonUp(0)) return ESwipeDirection.None;
			pressed = false;
			Vector2 delta = (Vector2)Input.mousePosition - pressPosition;
			if (delta.magnitude < minSwipeDistance) return ESwipeDirection.Tap;
			// Within 22.5 degrees of an axis is straight; otherwise diagonal.
			float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			int sector = Mathf.RoundToInt(Mathf.Repeat(angle, 360f) / 45f) % 8;
			switch (sector)
			{
				case 0: return ESwipeDirection.Right;
				case 1: return ESwipeDirection.UpRight;
				case 2: return ESwipeDirection.Up;
				case 3: return ESwipeDirection.UpLeft;
				case 4: return ESwipeDirection.Left;
				case 5: return ESwipeDirection.DownLeft;
				case 6: return ESwipeDirection.Down;
				default: return ESwipeDirection.DownRight;
			}
		}

		public bool isUp() { return Current == ESwipeDirection.Up; }
		public bool isDown() { return Current == ESwipeDirection.Down; }
		public bool isLeft() { return Current == ESwipeDirection.Left; }
		public bool isRight() { return Current == ESwipeDirection.Right; }
	}
}
