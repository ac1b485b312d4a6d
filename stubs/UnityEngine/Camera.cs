// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Orthographic and linear: the view is 2 * m_OrthographicSize high around transform.position,
    // as wide as Screen's aspect makes it.
    public class Camera : Behaviour
    {
        [SerializeField]
        float m_OrthographicSize = 5f;

        // The first enabled camera in the world (there are no tags).
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        float HalfHeight { get { return m_OrthographicSize; } }
        float HalfWidth { get { return m_OrthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / (2f * HalfWidth) + 0.5f, (position.y - eye.y) / (2f * HalfHeight) + 0.5f, position.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2f * HalfWidth, eye.y + (position.y - 0.5f) * 2f * HalfHeight, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
