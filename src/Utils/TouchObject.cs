using System;
using Quarelio.Unity;
using UnityEngine;

namespace Quarelio.Unity.Utils {

	/// <summary>
	/// Touch object.
	/// </summary>
	public class TouchObject : Singleton<TouchObject>
	{
		/// <summary>
		/// The name of the method.
		/// </summary>
		[SerializeField]
		private string methodName = "OnClick";

		/// <summary>
		/// The target camera.
		/// </summary>
		[SerializeField]
		private Camera targetCamera;

		/// <summary>
		/// The last touch.
		/// </summary>
		private GameObject lastTouch = null;
		public event Action<GameObject> OnTouchObject;

		public GameObject LastTouch { get => this.lastTouch; }
		public Camera TargetCamera { get => this.targetCamera; set => this.targetCamera = value; }
		public string TargetMethod { get => this.methodName; set => this.methodName = value; }


		/// <summary>
		/// Falls back to Camera.main and keeps it for later frames.
		/// </summary>
		private Camera GetCamera() {
			if (targetCamera == null && Camera.main != null)
				targetCamera = Camera.main;
			return targetCamera;
		}

		// Update is called once per frame
		void Update ()
		{
			bool isTouch = false;
			Vector3 position;
			if (Input.touchSupported)
			{
				//Any touch input on the screen during frame?
				if (Input.touchCount == 0)
					return;
	
				//Check if we've begun touching the screen
				isTouch = Input.touches[0].phase == TouchPhase.Began;
				//Position to check touch input
				position = Input.touches[0].position;
			}
			else
			{
				isTouch = Input.GetMouseButtonDown(0);
				position = Input.mousePosition;
			}

			Camera cam = GetCamera ();
	
			if (isTouch && cam != null)
			{
				RaycastHit hit;
				Ray ray = cam.ScreenPointToRay(position);

				// Only the first collider hit by 3D physics is used.
				if (Physics.Raycast(ray, out hit))
				{
					lastTouch = hit.collider.gameObject;
					// With default options, SendMessage logs an error when the hit object has no
					// method by this name.
					lastTouch.SendMessage(methodName);
					OnTouchObject?.Invoke(lastTouch);
				}
			}
		}
	}
}
