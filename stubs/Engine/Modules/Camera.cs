// Stand-in for Unity's UnityEngine.Camera: Camera.main and a plain orthographic ScreenPointToRay; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Half the height of the view in world units, as Unity's orthographic camera (default 5).</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an object tagged "MainCamera", else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (!cam.isActiveAndEnabled)
                        continue;
                    if (cam.CompareTag("MainCamera"))
                        return cam;
                    if (first == null)
                        first = cam;
                }
                return first;
            }
        }

        /// <summary>
        /// Plain orthographic ray: it starts at the camera's position moved along its right and up axes by the point's
        /// offset from the screen centre (Screen.height pixels span 2 * orthographicSize world units) and runs along
        /// the camera's forward axis.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Quaternion rotation = transform.rotation;
            Vector3 origin = transform.position
                + rotation * Vector3.right * ((pos.x - Screen.width / 2f) * unitsPerPixel)
                + rotation * Vector3.up * ((pos.y - Screen.height / 2f) * unitsPerPixel);
            return new Ray(origin, rotation * Vector3.forward);
        }
    }
}
