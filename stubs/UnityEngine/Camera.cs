// Stand-in for the Unity engine: Camera projection (nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5;
        public bool orthographic;
        /// <summary>
        /// Always taken from the fixed screen size here, while Unity's Camera.aspect can also be
        /// set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // half extents of the view at distance z along the camera's +z
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            var h = Half(p.z);
            return new Vector3(0.5f + 0.5f * p.x / h.x, 0.5f + 0.5f * p.y / h.y, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var v = WorldToViewportPoint(point);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var h = Half(point.z);
            var p = new Vector3((point.x / Screen.width - 0.5f) * 2 * h.x, (point.y / Screen.height - 0.5f) * 2 * h.y, point.z);
            return transform.position + transform.rotation * p;
        }
    }
}
