/*
 * Reports the screen safe area in pixels: width, height, origin, and the bottom and top margins.
 * When DebugGame.UseCustomScreenSafeArea is set, every method reads DebugGame.CustomScreenSafeArea
 * instead of Screen.safeArea, so a custom rectangle can be tested.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class GameScreen
    {
        public static int Width()
        {
            if (DebugGame.UseCustomScreenSafeArea)
            {
                // The cast truncates, so a width of 1125.7 is returned as 1125.
                return (int) DebugGame.CustomScreenSafeArea.width;
            }

            return (int) Screen.safeArea.width; // real screen width
        }

        public static int Height()
        {
            if (DebugGame.UseCustomScreenSafeArea)
            {
                return (int) DebugGame.CustomScreenSafeArea.height;
            }

            return (int) Screen.safeArea.height;
        }


        // to place buttons under toolbar
        public static Vector2 ScreenShift()
        {
            if (DebugGame.UseCustomScreenSafeArea)
            {
                return DebugGame.CustomScreenSafeArea.position;
            }

            return Screen.safeArea.position;
        }

        /// <summary>
        /// Bottom margin: the distance from the screen's bottom edge to the safe area.
        /// </summary>
        public static float ShiftY()
        {
            if (DebugGame.UseCustomScreenSafeArea)
            {
                return DebugGame.CustomScreenSafeArea.position.y;
            }

            return Screen.safeArea.position.y;
        }

        public static float ShiftTopY()
        {
            if (DebugGame.UseCustomScreenSafeArea)
            {
                // Top margin is screen height minus the safe area's top edge. Example: height
                // 2436, y 102 and size 2202 give 2436 - 2304 = 132.
                return Screen.height - (DebugGame.CustomScreenSafeArea.position.y + DebugGame.CustomScreenSafeArea.size.y);
            }
            // ipad and iphone have toolbars
            return Screen.height - (Screen.safeArea.position.y + Screen.safeArea.size.y);
        }

        // height of safe area sizes
        public static float ShiftFullY()
        {
            // Sum of the bottom and top margins, which is the vertical space outside the safe
            // area.
            return ShiftY() + ShiftTopY();
        }
    }
}
