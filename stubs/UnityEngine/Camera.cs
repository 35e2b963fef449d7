// Stand-in for the game engine's screen and camera (UnityEngine): an orthographic camera looking
// down +z without rotation, covering the whole screen.
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>The screen size in pixels; a host sets it before laying out.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        /// <summary>Layers drawn by this camera, one bit per layer.</summary>
        public int cullingMask = -1;
        /// <summary>Half the world height the screen shows.</summary>
        public float orthographicSize = 5f;

        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        /// <summary>A screen pixel to world space: the screen's centre is the camera's position, and z is the distance along +z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width * 0.5f) * unit, c.y + (p.y - Screen.height * 0.5f) * unit, c.z + p.z);
        }

        /// <summary>The enabled cameras on active objects, in the order they were made.</summary>
        public static Camera[] allCameras
        {
            get
            {
                return Engine.s_Objects.Where(go => go.activeInHierarchy)
                    .SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
            }
        }
    }
}
