/*
 * Holds a 2D scroll position that other GUI code reads, for example GuiLevel, and moves it with
 * inertia. SetScrollSpeed sets a velocity scaled by ScrollingPower. Update advances the position
 * by that velocity using unscaled time, so the motion does not depend on Time.timeScale. It also
 * reduces the velocity by ScrollingSlowing until its magnitude drops to StopScrollingSpeed or
 * below. SetScrollPosition clamps each axis to the configured min and max, and StopScrolling
 * cancels any motion.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
    public class GuiScroll : MonoBehaviour
    {
        // CONSTANTS
        public const float MinScrollForButtonLock = 0.04f; // must be small all the time - 0.02f is minimal medium speed
        /// <summary>
        /// Speeds at or below this magnitude are treated as stopped and zeroed in Update.
        /// </summary>
        private const float StopScrollingSpeed = 0.01f; // must be small all the time - 0.02f is minimal medium speed
        public const int TapLastScrollingPositionCount = 4; // holded positions to calculate speed when tap taked
        public const float MinSpeedToStopTapWhenScrolling = 15f; // scroller stop work is press to button when scroll is very fast
        public const float MouseWheelScrollingKoef = 0.33f;

        // VARIABLES
        //guis
        [FormerlySerializedAs("Clickable_area_x_by_height")]
        public float ClickableAreaXByHeight;
        [FormerlySerializedAs("Clickable_area_y_by_width")]
        public float ClickableAreaYByWidth;
        [FormerlySerializedAs("Clickable_area_x_size_by_height")]
        public float ClickableAreaXSizeByHeight;
        [FormerlySerializedAs("Clickable_area_y_size_by_width")]
        public float ClickableAreaYSizeByWidth;

        // gui and numbers
        [FormerlySerializedAs("Scrolling_min_position")]
        public Vector2 ScrollingMinPosition = new Vector2(0f, 0f);
        [FormerlySerializedAs("Scrolling_max_position")]
        public Vector2 ScrollingMaxPosition = new Vector2(0f, 1f);
        // transform for center of gui scrolling and koefs
        [FormerlySerializedAs("Scrolling_position")]
        public Vector2 ScrollingPosition = default(Vector2);
        [FormerlySerializedAs("Scrolling_GUI_koef_width")]
        public Vector2 ScrollingGuiKoefWidth = new Vector2(1f, -1f); //x - koef to move horizontaly, -y if x * y < 0
        [FormerlySerializedAs("Scrolling_GUI_koef_height")]
        public Vector2 ScrollingGuiKoefHeight = new Vector2(0f, 0f);
        [FormerlySerializedAs("Scrolling_power")]
        public Vector2 ScrollingPower = new Vector2(1f, 1f);
        [FormerlySerializedAs("Scrolling_tap_release_acceleration")]
        public Vector2 ScrollingTapReleaseAcceleration = new Vector2(1f, 1f);
        [FormerlySerializedAs("Scrolling_slowing")]
        public Vector2 ScrollingSlowing = new Vector2(1f, 1f);

        // gui
        [FormerlySerializedAs("Clickable_area_x_by_width")]
        public float ClickableAreaXByWidth = 0.5f;
        [FormerlySerializedAs("Clickable_area_y_by_height")]
        public float ClickableAreaYByHeight = 0.5f;
        [FormerlySerializedAs("Clickable_area_x_size_by_width")]
        public float ClickableAreaXSizeByWidth = 1f;
        [FormerlySerializedAs("Clickable_area_y_size_by_height")]
        public float ClickableAreaYSizeByHeight = 1f;

        // local
        private Vector2 _scrollingSpeed = new Vector2(0, 0);
        // FINISH

        // BASE METHODS

        private void Start()
        {
        }

        private void Update()
        {
            if (_scrollingSpeed.magnitude > StopScrollingSpeed)
            {
                // The new position goes through the clamp. Reaching an edge holds the position
                // there without zeroing the speed, which keeps decaying as usual.
                SetScrollPosition(ScrollingPosition.x + _scrollingSpeed.x * Time.unscaledDeltaTime, ScrollingPosition.y + _scrollingSpeed.y * Time.unscaledDeltaTime);
                // Each frame removes speed × slowing × deltaTime from each axis. Example: with
                // slowing 2 and a 0.02 s frame, the speed drops by 4% per frame.
                _scrollingSpeed -= new Vector2(_scrollingSpeed.x * ScrollingSlowing.x * Time.unscaledDeltaTime, _scrollingSpeed.y * ScrollingSlowing.y * Time.unscaledDeltaTime);
            }
            else
            {
                // Below the threshold the speed is set to exactly zero, so Update no longer moves
                // the position.
                _scrollingSpeed = new Vector2(0, 0);
            }
        }

        // CUSTOM METHODS

        public void SetScrollSpeed(float speedX, float speedY)
        {
            // Input speed is multiplied per axis by ScrollingPower, so a power of 0 on an axis
            // blocks inertial motion on it.
            _scrollingSpeed = new Vector2(speedX * ScrollingPower.x, speedY * ScrollingPower.y);
        }

        public void SetScrollPosition(float positionX, float positionY)
        {
            // set position with max/min
            float tempX = positionX;
            float tempY = positionY;

            // Each axis is clamped on its own. The minimum is checked first, so a value below the
            // minimum is never compared with the maximum.
            if (tempX < ScrollingMinPosition.x)
            {
                tempX = ScrollingMinPosition.x;
            }
            else if (tempX > ScrollingMaxPosition.x)
            {
                tempX = ScrollingMaxPosition.x;
            }

            if (tempY < ScrollingMinPosition.y)
            {
                tempY = ScrollingMinPosition.y;
            }
            else if (tempY > ScrollingMaxPosition.y)
            {
                tempY = ScrollingMaxPosition.y;
            }

            ScrollingPosition = new Vector2(tempX, tempY);
        }

        public void StopScrolling()
        {
            // Only the velocity is cleared. The position stays where it is.
            _scrollingSpeed = new Vector2(0, 0);
        }
    }
}
