/*
 * Turns a mouse press-and-release, or a gesture by the first touch, into one of four swipe
 * directions, choosing the input path by platform each frame. Each path normalizes the vector from
 * start to end and accepts a direction only when the off-axis component stays within ±0.5, so
 * diagonal gestures give None. A match is stored in LastSwipeDirection and raised through
 * onSwipeEvent; only the touch path enforces MinSwipeLength.
 */
using UnityEngine;
using System;
using Quarelio.Unity;
using Quarelio.Unity.Dialog;

namespace Quarelio.Unity.Utils {
	/// <summary>
	/// Swipe manager.
	/// </summary>
	public class SwipeManager : Singleton<SwipeManager>
	{
		public enum Swipe { None, Up, Down, Left, Right };

		/// <summary>
		/// The arguments are the direction, the press position and the release position, all in
		/// screen pixels.
		/// </summary>
		public event Action<Swipe, Vector2, Vector2> onSwipeEvent;

		private Swipe _lastSwipeDirection = Swipe.None;

		public Swipe LastSwipeDirection { get { return _lastSwipeDirection; } }

		/// <summary>
		/// The minimum swipe length.
		/// </summary>
		public float MinSwipeLength { get; set; } = 200f;

		/// <summary>
		/// The position of first press.
		/// </summary>
		private Vector2 firstPressPos;

		/// <summary>
		/// The vector from start to end of the latest release, normalized unless the touch was too
		/// short.
		/// </summary>
		private Vector2 currentSwipe;

		/// <summary>
		/// iOS, Android and WindowPhone use the touch path, and every other platform uses the mouse
		/// path.
		/// </summary>
		void Update() {
			switch (QuarelioApplication.Setting.Platform) {
				case EPlatform.iOS:
				case EPlatform.Android:
				case EPlatform.WindowPhone:
					DetectSwipeMobile();
					break;
				default: {
					DetectSwipeEditor();
					break;
				}
			}
		}

		void DetectSwipeEditor() {
			if (Input.GetMouseButtonDown(0))
				firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			if (Input.GetMouseButtonUp(0)) {
				Vector2 secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				// Example: a press at (100,100) and a release at (400,150) give (300,50), about
				// (0.986,0.164) after normalizing, which is Right; a click that doesn't move
				// normalizes to zero and matches nothing.
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				currentSwipe.Normalize();

				// The ±0.5 bands cannot overlap on a unit vector, so at most one branch below sets
				// result.
				Swipe result = Swipe.None;

				//swipe upwards
				if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					result = _lastSwipeDirection = Swipe.Up;
				}

				//swipe down
				if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					result = _lastSwipeDirection = Swipe.Down;
				}

				//swipe left
				if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					result = _lastSwipeDirection = Swipe.Left;
				}

				//swipe right
				if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					result = _lastSwipeDirection = Swipe.Right;
				}

				// A gesture with no direction raises nothing, and this path leaves
				// LastSwipeDirection as it was.
				if (onSwipeEvent != null && result != Swipe.None)
					onSwipeEvent.Invoke(result, firstPressPos, Input.mousePosition);
			}
		}

		void DetectSwipeMobile() {
			// Only the first touch is followed; when there are no touches, the last direction
			// resets to None.
			if (Input.touches.Length > 0) {
				Touch t = Input.GetTouch(0);

				// The Moved and Stationary phases are ignored; only Began and Ended matter.
				if (t.phase == TouchPhase.Began) {
					firstPressPos = new Vector2(t.position.x, t.position.y);
				} else

				if (t.phase == TouchPhase.Ended) {
					Vector2 secondPressPos = new Vector2(t.position.x, t.position.y);
					currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

					// Length is checked before normalizing: the (300,50) example is about 304
					// pixels, so it passes the default of 200.
					if (currentSwipe.magnitude < MinSwipeLength) {
						_lastSwipeDirection = Swipe.None;
						return;
					}

					currentSwipe.Normalize();

					Swipe result = Swipe.None;

					//swipe upwards
					if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
						result = _lastSwipeDirection = Swipe.Up;
					} else

					//swipe down
					if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
						result = _lastSwipeDirection = Swipe.Down;
					} else

					//swipe left
					if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
						result = _lastSwipeDirection = Swipe.Left;
					} else

					//swipe right
					if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
						result = _lastSwipeDirection = Swipe.Right;
					}

					if (onSwipeEvent != null && result != Swipe.None)
						onSwipeEvent.Invoke(result, firstPressPos, t.position);
				}
			} else {
				_lastSwipeDirection = Swipe.None;
			}
		}
	}
}
