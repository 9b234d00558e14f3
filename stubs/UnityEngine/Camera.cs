// Stands in for the Unity engine's Camera, Canvas and Screen.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled, active camera tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        // A plain top-down view: the screen centre (Screen.width / 2, Screen.height / 2) lies under
        // the camera, screen x goes along world +x and screen y along world +z, 100 screen pixels to
        // one world unit. The ray starts at the camera's height above that ground point and points
        // straight down. So with the camera at (cx, cy, cz), screen (px, py) gives the ray from
        // (cx + (px - 640) / 100, cy, cz + (py - 360) / 100) along (0, -1, 0).
        const float PixelsPerUnit = 100f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (position.x - Screen.width / 2f) / PixelsPerUnit, c.y,
                                       c.z + (position.y - Screen.height / 2f) / PixelsPerUnit), new Vector3(0, -1, 0));
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
