// Stand-in for the Unity engine (UnityEngine): Screen, Resolution, ScreenOrientation, Camera (orthographic), Cursor, ScreenCapture.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 until SetResolution is called, not read from a real display as in
        /// Unity.
        /// </summary>
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
        public static float dpi { get; internal set; }
        public static Rect safeArea { get; internal set; } = new Rect(0, 0, 720, 1280);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        /// <summary>The one resolution there is: the host's screen.</summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = width, height = height } };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            safeArea = new Rect(0, 0, width, height);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// Only two members here, while Unity's enum also has PortraitUpsideDown, LandscapeLeft and
    /// LandscapeRight.
    /// </summary>
    public enum ScreenOrientation { Portrait, AutoRotation }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> All = new List<Camera>();
        public Camera() { All.Add(this); }

        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled Camera on an active scene object.</summary>
        public static Camera main
        {
            get
            {
                All.RemoveAll(c => c._destroyed);
                // There is no tag check: Unity's Camera.main takes the first enabled camera tagged
                // MainCamera.
                return All.Find(c => c.enabled && !(c.gameObject is null) && c.gameObject.activeInHierarchy && c.gameObject.InScene);
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        // Orthographic projection around the camera's position; z is the distance along the view (+z).
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>No renderer here: a screenshot is nothing.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
    }
}
