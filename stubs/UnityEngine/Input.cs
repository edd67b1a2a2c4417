// Stands in for Unity (UnityEngine): input, the orthographic camera, Application and Debug. Only the
// members that the scripts, the start and the tests call; not Unity's own code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    /// <summary>The host presses and releases keys between frames; Down and Up hold for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        /// <summary>In screen pixels, origin bottom-left.</summary>
        public static Vector3 mousePosition;

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString().ToLowerInvariant());
        public static bool GetMouseButton(int button) => held.Contains("mouse" + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("mouse" + button);

        /// <summary>Key names as the scripts spell them (z, space, escape) and mouse0 to mouse2.</summary>
        public static void Press(string name)
        {
            if (held.Add(name))
                down.Add(name);
        }

        public static void Release(string name)
        {
            if (held.Remove(name))
                up.Add(name);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>An orthographic camera on a 1280×720 screen, centred on its position.</summary>
    public class Camera : Behaviour
    {
        public const float pixelWidth = 1280, pixelHeight = 720;
        public float orthographicSize = 8;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2 * orthographicSize);
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - pixelWidth / 2) / pixelsPerUnit, centre.y + (position.y - pixelHeight / 2) / pixelsPerUnit, centre.z + position.z);
        }
    }

    public static class Application
    {
        /// <summary>The host ends the program after the frame.</summary>
        public static void Quit() => Host.quit = true;
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }
}
