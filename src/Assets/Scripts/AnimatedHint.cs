/*
 * Plays a looping, time-driven demonstration of one gesture chosen by TypeOfHint by moving and
 * fading child objects: a cursor, a spell sprite, an explosion, hint text, and rated and unrated
 * sprites. Every frame, On_Update advances an accumulated clock, wraps it at the cycle length that
 * MaxAnimation reads from the selected step table, and then calls ChangeAnimation to pose the
 * scene for that instant. ChangeAnimation recomputes its anchor points from the current screen
 * metrics and walks the step table as back-to-back time windows. It applies the window that holds
 * the clock, interpolating inside it by a progress value from 0 to 1. The clock is the only field
 * that changes; any property a step leaves unset keeps whatever an earlier step or the scene gave
 * it.
 */
using UnityEngine;

namespace Assets.Scripts {

    /// <summary>
    /// Is used to draw basic kind of hints for rules on proper workflow.
    /// </summary>
    public class AnimatedHint : MonoBehaviour {
        /// <summary>
        /// Selects which of the four scripts ChangeAnimation plays and which table MaxAnimation
        /// uses for the cycle length. As a public field of a MonoBehaviour it is serialized by
        /// Unity, so each instance can be set in the scene, and it is read again every frame.
        /// </summary>
        public HintType TypeOfHint = HintType.ThrowFireball;
        /// <summary>
        /// Each value has one case in ChangeAnimation and one in MaxAnimation; a value without both
        /// cases draws nothing and gets MaxAnimation's fallback of zero.
        /// </summary>
        public enum HintType { ThrowFireball, CastPyroblast , CastFrostblast, RateGame};

        #region Animation settings.

        /// <summary>
        /// Seconds elapsed within the current cycle, the single input from which every pose in
        /// ChangeAnimation is derived. One subtraction per frame brings it back into the range from
        /// 0 up to the cycle length, as long as a frame's delta is shorter than a whole cycle.
        /// </summary>
        private float _animation;
        /// <summary>
        /// Each count constant must equal the length of its table, because MaxAnimation reads the
        /// element at count minus one as the cycle length; here 5 selects the final 3.00 entry.
        /// </summary>
        private const int AnimationStepsCountThrowFireballs = 5;
        /// <summary>
        /// The entries are cumulative end times in seconds, not durations. Step i runs from the
        /// previous entry (0 for the first) up to entry i, so the values must rise strictly for
        /// every step to get a non-empty window. For example, the tap lasts 0.525 − 0.5 = 0.025
        /// seconds and the throw lasts 0.9 − 0.525 = 0.375 seconds.
        /// </summary>
        private readonly float[] _animationStepsThrowFireballs = {
            0.5f, // Step 1. Show cursor at cast point.
            0.525f, // Step 2. Tap, show fireball.
            0.90f, // Step 3. Move cursor with fireball to throw point.
            1.80f, // Step 4. Fireball flies away and fades out.
            3.00f // Step 5. Show nothing and wait..
        };
        /// <summary>
        /// The six end times give a 4.00-second cycle; the hint text fades in before 0.5 and fades
        /// out between 1.75 and 2.00.
        /// </summary>
        private const int AnimationStepsCountCastPyroblast = 6;
        private readonly float[] _animationStepsCastPyroblast = {
            0.5f, // Step 1. Show cursor at cast point and hint text.
            1.50f, // Step 2. Tap, show growing pyroblast.
            1.75f, // Step 3. Move cursor with pyroblast to throw point.
            2.00f, // Step 4. Pyroblast flies to its destination, hint text fades out.
            3.00f, // Step 5. Show fading explosion at destination.
            4.00f // Step 6. Show nothing and wait..
        };
        /// <summary>
        /// The window from 0.675 to 1.20 gives the cursor 0.525 seconds to sweep along its arc from
        /// the player point to the throw point, and the cycle restarts at 3.50.
        /// </summary>
        private const int AnimationStepsCountCastFrostblast = 6;
        private readonly float[] _animationStepsCastFrostblast = {
            0.50f, // Step 1. Show cursor pointing at player.
            0.675f, // Step 2. Tap, show growing frostblast at player.
            1.20f, // Step 3. Move cursor with frostblast along an arc to throw point.
            1.45f, // Step 4. Frostblast flies to its destination.
            2.50f, // Step 5. Show fading explosion at destination.
            3.50f // Step 6. Show nothing and wait..
        };
        /// <summary>
        /// There is no idle entry at the end: the last window is the glow fade. Step 1 starts the
        /// cursor at the same centre point where step 4 leaves it, so the loop restarts without a
        /// jump in cursor position.
        /// </summary>
        private const int AnimationStepsCountRateGame = 4;
        private readonly float[] _animationStepsRateGame = {
            0.50f, // Step 1. Move cursor from left element to right (rate).
            1.25f, // Step 2. Cursor is over right element (rate) - tap, show blue glow...
            1.75f, // Step 3. Move cursor from right element to left (unrate).
            2.50f // Step 4. Glow disappear quickly.
        };
        #endregion

        /// <summary>
        /// Resets the clock and applies the first pose at once, so the children take their scripted
        /// state in the same frame the component starts. The clock also gains whatever
        /// Time.deltaTime reports for that frame.
        /// </summary>
        private void Start() {
            _animation = 0.0f;
            On_Update();
        }
        /// <summary>
        /// Unity calls this once per frame while the component is enabled; Start and Update share
        /// the same path through On_Update.
        /// </summary>
        private void Update() {
            On_Update();
        }
        /// <summary>
        /// The order here matters: advance, wrap, then draw. ChangeAnimation only matches windows
        /// below the cycle length, so drawing before the wrap would leave a frame where the clock
        /// is past the last boundary and no step is applied.
        /// </summary>
        private void On_Update() {
            _animation += Time.deltaTime;
            // Wraps by subtracting the cycle length instead of resetting to zero, so any overshoot
            // carries into the next cycle. With the 3.00-second fireball cycle, a clock of 3.04
            // becomes 0.04, and the fade-in step resumes 0.04 seconds in.
            if (_animation >= MaxAnimation()) {
                _animation -= MaxAnimation();
            }
            ChangeAnimation();
        }

        /// <summary>
        /// Poses all children for the current clock. It first derives anchor points, then walks the
        /// selected table. Each window is half-open, from begin up to but not including end, and
        /// begin equals the previous end, starting at 0, so a clock inside the cycle falls in
        /// exactly one window. There, progress = (clock − begin) / (end − begin) runs from 0 to
        /// just under 1 and drives linear moves and fades. Example: the fireball at 0.7 seconds
        /// lands in [0.525, 0.9), giving progress (0.7 − 0.525) / 0.375 ≈ 0.47.
        /// </summary>
        private void ChangeAnimation() {
            // Base coordinates.
            var castPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f, 
                GameScreen.ShiftY() + GameScreen.Width() * 0.25f));
            // Anchors are built in screen pixels and turned into world positions with the main
            // camera every frame, so they follow screen changes. Most y values are ShiftY plus a
            // fraction of the width, while this point and the rate points use a fraction of the
            // height; here x is 8% of the width and y is ShiftY plus 22% of the height.
            var playerPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.08f, 
                GameScreen.ShiftY() + GameScreen.Height() * 0.22f));

            // For throw fireballs.
            var thrownPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f, 
                GameScreen.ShiftY() + GameScreen.Width() * 0.55f));

            // For ult animations.
            var ultPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f,
                GameScreen.ShiftY() + GameScreen.Width() * 0.85f));

            // For pyroblasting.
            var destinationPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f,
                GameScreen.ShiftY() + GameScreen.Width() * 1.50f));

            // Unlike the other anchors, this point is not passed through ScreenToWorldPoint. It
            // holds 0.5 and ShiftY + 0.4, and it is used only to set the hint text's GuiSprite
            // XByWidth and YByWidth fields in the pyroblast case.
            var topBarPoint = new Vector2(0.5f, GameScreen.ShiftY() + 0.4f);

            // For Rate.
            var ratePointOff = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f,
                GameScreen.ShiftY() + GameScreen.Height() * 0.5f + GameScreen.Width() * 0.1f));

            // Shares ratePointOff's y (ShiftY plus half the height plus 10% of the width) but sits
            // at 71% of the width instead of 50%, which marks the spot where the cursor taps.
            var ratePointOn = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.71f,
                GameScreen.ShiftY() + GameScreen.Height() * 0.5f + GameScreen.Width() * 0.1f));

            // The cursor's rest point for the rate script, centred horizontally and 7.5% of the
            // width lower than the other two rate points. In Unity screen space y grows upward, so
            // the cursor's move to ratePointOn goes right and slightly up.
            var ratePointCenter = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(
                GameScreen.Width() * 0.50f,
                GameScreen.ShiftY() + GameScreen.Height() * 0.5f + GameScreen.Width() * 0.025f));

            // Shared by every case and overwritten window by window; animationStepEndTime starts
            // at 0, so the first window of any script begins at 0.
            float animationProgress = 0.0f;
            float animationStepBeginTime = 0.0f;
            float animationStepEndTime = 0.0f;
            // Every case repeats one pattern: set begin to the previous end, read the next end
            // from its table, and act only if the clock is inside that window. Children are looked
            // up by name with transform.Find on every use, so each named child and each component
            // read from it must exist; otherwise the lookup gives null and the member access
            // throws.
            switch (TypeOfHint) {
                #region Throw Fireball.
                    case HintType.ThrowFireball:

                        // Step 0. Nothing.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsThrowFireballs[0];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // Zooms the cursor in while fading it in. The scale 1 + 2 × (1 −
                            // progress) falls from 3 at progress 0 to 1 at progress 1 (2 at
                            // progress 0.5), while alpha 0.95 × progress rises from 0 to 0.95.
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 2.00f * (1.0f - animationProgress));
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(castPoint.x, castPoint.y, -132.0f);
                            // The spell is parked invisible at the cast point so it is already in
                            // place when the tap step fades it in. This case never sets the
                            // spell's scale, so the fireball keeps the scale the Spell child
                            // already has.
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").position = new Vector3(castPoint.x, castPoint.y, -131.0f);
                        }

                        // Step 1. Tap.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsThrowFireballs[1];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            transform.Find("Cursor").position = new Vector3(castPoint.x, castPoint.y, -132.0f);
                            // Over this 0.025-second window the fireball fades in (alpha =
                            // progress × 0.75) while the cursor holds full size with the pressed
                            // sprite.
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, animationProgress * 0.75f);
                            transform.Find("Spell").position = new Vector3(castPoint.x, castPoint.y, -131.0f);
                        }

                        // Step 2. Throw.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsThrowFireballs[2];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            // Cursor and spell use the same linear interpolation from castPoint to
                            // thrownPoint, so the spell moves with the cursor; at progress 0.5
                            // both sit halfway between the two points.
                            transform.Find("Cursor").position = new Vector3(
                                castPoint.x + (thrownPoint.x - castPoint.x) * animationProgress,
                                castPoint.y + (thrownPoint.y - castPoint.y) * animationProgress,
                                -132.0f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                            transform.Find("Spell").position = new Vector3(
                                castPoint.x + (thrownPoint.x - castPoint.x) * animationProgress,
                                castPoint.y + (thrownPoint.y - castPoint.y) * animationProgress,
                                -131.0f);
                        }

                        // Step 3. Wait.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsThrowFireballs[3];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // After the release, the cursor grows to 1.25 times its size, fades
                            // from 0.95 to 0 and returns to the standard sprite at thrownPoint.
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 0.25f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - animationProgress) * 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(thrownPoint.x, thrownPoint.y, -132.0f);
                            // The spell's alpha (1 − progress⁴) × 0.75 stays high for most of the
                            // flight and drops late: about 0.70 at progress 0.5 and about 0.26 at
                            // 0.9. Meanwhile the spell travels from thrownPoint to
                            // destinationPoint (y at 1.5 screen widths) and uses the cursor's z of
                            // −132 for this step.
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - Mathf.Pow(animationProgress, 4)) * 0.75f);
                            transform.Find("Spell").position = new Vector3(
                                thrownPoint.x + (destinationPoint.x - thrownPoint.x) * animationProgress,
                                thrownPoint.y + (destinationPoint.y - thrownPoint.y) * animationProgress,
                                -132.0f);
                        }

                        // Step 4. Hide.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsThrowFireballs[4];
                        // The idle tail from 1.80 to 3.00 only sets both alphas to zero; positions
                        // and scales stay as the previous step left them.
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }


                        break;
                    #endregion

                #region Cast Pyroblast.
                case HintType.CastPyroblast:

                        // Hint text.
                        animationStepBeginTime = animationStepEndTime;
                        // The end of the first window (0.5) is read before the hint-text lines,
                        // and the window check further down still uses these bounds.
                        animationStepEndTime = _animationStepsCastPyroblast[0];
                        // These lines run every frame whatever the step. They write the raw
                        // topBarPoint values to the text's GuiSprite and pin the text's z at −133
                        // while keeping its current x and y. GetComponent<GuiSprite>() is called
                        // on the TextMesh, so it reaches a GuiSprite on the same object, and both
                        // components must be present there.
                        transform.Find("Text").GetComponent<TextMesh>().GetComponent<GuiSprite>().XByWidth = topBarPoint.x;
                        transform.Find("Text").GetComponent<TextMesh>().GetComponent<GuiSprite>().YByWidth = topBarPoint.y;
                        transform.Find("Text").position = new Vector3(
                            transform.Find("Text").position.x, 
                            transform.Find("Text").position.y, 
                            -133.0f);

                        // Step 0. Nothing.
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 2.00f * (1.0f - animationProgress));
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(castPoint.x, castPoint.y, -132.0f);
                            // Half scale is the pyroblast's starting size for the growth in the
                            // tap step; the explosion stays hidden until the step after the
                            // flight.
                            transform.Find("Spell").localScale = Vector3.one * 0.5f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").position = new Vector3(castPoint.x, castPoint.y, -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            // Fades the hint text in by multiplying Main.ColorHintText's alpha by
                            // progress while keeping its RGB; the text then stays at full alpha
                            // from 0.5 until 1.75.
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a * animationProgress);
                        }

                        // Step 1. Tap.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastPyroblast[1];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            transform.Find("Cursor").position = new Vector3(castPoint.x, castPoint.y, -132.0f);
                            // Grows the spell while fading it in. The scale 1 − 0.5 × (1 −
                            // progress) rises from 0.5 to 1 over this one-second window; at 1.0
                            // seconds (progress 0.5) it is 0.75, and alpha rises as 0.75 ×
                            // progress.
                            transform.Find("Spell").localScale = Vector3.one * (1.00f + -0.5f * (1.0f - animationProgress));
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, animationProgress * 0.75f);
                            transform.Find("Spell").position = new Vector3(castPoint.x, castPoint.y, -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a);
                        }

                        // Step 2. Throw.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastPyroblast[2];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            transform.Find("Cursor").position = new Vector3(
                                castPoint.x + (thrownPoint.x - castPoint.x) * animationProgress,
                                castPoint.y + (thrownPoint.y - castPoint.y) * animationProgress,
                                -132.0f);
                            transform.Find("Spell").localScale = Vector3.one * 1.00f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                            transform.Find("Spell").position = new Vector3(
                                castPoint.x + (thrownPoint.x - castPoint.x) * animationProgress,
                                castPoint.y + (thrownPoint.y - castPoint.y) * animationProgress,
                                -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a);
                        }

                        // Step 3. Wait.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastPyroblast[3];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(thrownPoint.x, thrownPoint.y, -132.0f);
                            transform.Find("Spell").localScale = Vector3.one * 1.00f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                            // Once released, the spell flies from thrownPoint to ultPoint (y at
                            // 0.85 of the width) in 0.25 seconds, while the cursor stays at
                            // thrownPoint with its standard sprite.
                            transform.Find("Spell").position = new Vector3(
                                thrownPoint.x + (ultPoint.x - thrownPoint.x) * animationProgress,
                                thrownPoint.y + (ultPoint.y - thrownPoint.y) * animationProgress,
                                -132.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            // The text alpha (1 − progress) × the hint colour's alpha fades the
                            // text out over the same 0.25 seconds.
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, (1.00f - animationProgress) * Main.ColorHintText.a);
                        }

                        // Step 4. Tap.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastPyroblast[4];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 0.25f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - animationProgress) * 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(thrownPoint.x, thrownPoint.y, -132.0f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            // The explosion is placed at ultPoint, where the spell's flight ended,
                            // and fades from 0.85 to 0 over one second while the spell is hidden
                            // and the cursor grows and fades as it does in the fireball script.
                            transform.Find("Explosion").position = new Vector3(ultPoint.x, ultPoint.y, -130.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - animationProgress) * 0.85f);
                            // The text is set to fully transparent black instead of the hint
                            // colour; because its alpha is zero nothing shows, and the first
                            // window sets the colour from Main.ColorHintText again on the next
                            // cycle.
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                        }

                        // Step 5. Hide.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastPyroblast[5];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Text").GetComponent<TextMesh>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                        }
                        break;
                #endregion

                #region Cast Frostblast.
                // Uses the same window pattern as the pyroblast but has no text. The gesture
                // starts at playerPoint, and the cursor follows a curve instead of a straight line
                // before the spell leaves thrownPoint.
                case HintType.CastFrostblast:

                        // Step 0. Nothing.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[0];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 2.00f * (1.0f - animationProgress));
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            // The cursor zooms in at playerPoint, where the spell is parked at
                            // half scale and invisible.
                            transform.Find("Cursor").position = new Vector3(playerPoint.x, playerPoint.y, -132.0f);
                            transform.Find("Spell").localScale = Vector3.one * 0.5f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").position = new Vector3(playerPoint.x, playerPoint.y, -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }

                        // Step 1. Tap.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[1];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            transform.Find("Cursor").position = new Vector3(playerPoint.x, playerPoint.y, -132.0f);
                            // Uses the same growth from 0.5 to 1 and fade from 0 to 0.75 as the
                            // pyroblast, here over 0.175 seconds at playerPoint.
                            transform.Find("Spell").localScale = Vector3.one * (1.00f + -0.5f * (1.0f - animationProgress));
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, animationProgress * 0.75f);
                            transform.Find("Spell").position = new Vector3(playerPoint.x, playerPoint.y, -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }

                        // Step 2. Frostblast at player.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[2];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // The angle runs from 3π/2 at progress 0 to π at progress 1, a quarter
                            // turn traced in the negative direction.
                            var radians = Mathf.PI + (Mathf.PI / 2) * (1.0f - animationProgress);
                            // The centre of the arc takes its x from the player point and its y
                            // from the throw point.
                            var thrownTarget = new Vector2(playerPoint.x, thrownPoint.y);
                            // The offsets cos × (player.x − thrown.x) and sin × (thrown.y −
                            // player.y) trace a quarter ellipse. At progress 0, cos = 0 and sin =
                            // −1, which gives the player point. At progress 1, cos = −1 and sin =
                            // 0, which gives the throw point. At 0.5 both are −0.707, so the point
                            // bows away from the straight line between them.
                            thrownTarget = thrownTarget + new Vector2(Mathf.Cos(radians) * (playerPoint.x - thrownPoint.x), Mathf.Sin(radians) * (thrownPoint.y - playerPoint.y));
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            // Cursor and spell both follow the arc point, so the spell is carried
                            // along by the pressed cursor.
                            transform.Find("Cursor").position = new Vector3(thrownTarget.x, thrownTarget.y, -132.0f);
                            transform.Find("Spell").localScale = Vector3.one * 1.00f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                            transform.Find("Spell").position = new Vector3(thrownTarget.x, thrownTarget.y, -131.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }

                        // Step 3. Wait.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[3];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * 1.00f;
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(thrownPoint.x, thrownPoint.y, -132.0f);
                            transform.Find("Spell").localScale = Vector3.one * 1.00f;
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                            // From thrownPoint the spell flies straight to ultPoint in 0.25
                            // seconds, as it does in the pyroblast script.
                            transform.Find("Spell").position = new Vector3(
                                thrownPoint.x + (ultPoint.x - thrownPoint.x) * animationProgress,
                                thrownPoint.y + (ultPoint.y - thrownPoint.y) * animationProgress,
                                -132.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }

                        // Step 4. Cast.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[4];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").localScale = Vector3.one * (1.00f + 0.25f * animationProgress);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - animationProgress) * 0.95f);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            transform.Find("Cursor").position = new Vector3(thrownPoint.x, thrownPoint.y, -132.0f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            // The explosion appears at ultPoint and fades from 0.85 over 1.05
                            // seconds (1.45 to 2.50); after that the last window keeps everything
                            // transparent until 3.50.
                            transform.Find("Explosion").position = new Vector3(ultPoint.x, ultPoint.y, -130.0f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, (1.00f - animationProgress) * 0.85f);
                        }

                        // Step 5. Hide.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsCastFrostblast[5];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Spell").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                            transform.Find("Explosion").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }
                        break;
                #endregion

                #region Rate Game.
                // Positions here are offsets from a pivot that follows the RateWindowVisibility
                // component on the root object, so the demonstration moves with that window as its
                // visibility changes. This case sets only the cursor's sprite and position, never
                // its scale or alpha, and changes the alpha of the rated sprite only.
                case HintType.RateGame:

                        // Step 1. Move cursor from left to right.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsRateGame[0];
                        // The pivot's screen y is ShiftY + height × (1.5 − VisibilityProgress). At
                        // progress 1 it sits at half the height above ShiftY; at progress 0 it is
                        // a full height higher. It is computed outside the windows because every
                        // step uses it.
                        var pivotPoint = new Vector3(
                            GameScreen.Width() * 0.50f,
                            GameScreen.ShiftY() + GameScreen.Height() * (0.50f + 1.00f - 1.00f * transform.root.GetComponent<RateWindowVisibility>().VisibilityProgress),
                            0.0f);
                        // The pivot is turned into a world position with the main camera and then
                        // added as an offset to the rate points, which were already converted the
                        // same way.
                        pivotPoint = Camera.main.ScreenToWorldPoint(pivotPoint);
                        // Zeroing z means the sums below change only x and y; each child's z comes
                        // from its own current position.
                        pivotPoint = new Vector3(pivotPoint.x, pivotPoint.y, 0.0f);
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // Over the first half second the cursor moves from ratePointCenter to
                            // ratePointOn. Both the rated and unrated sprites are pinned to
                            // ratePointOff, and the rated sprite is kept transparent.
                            transform.Find("Cursor").position = pivotPoint + new Vector3(
                                ratePointCenter.x + (ratePointOn.x - ratePointCenter.x) * animationProgress,
                                ratePointCenter.y + (ratePointOn.y - ratePointCenter.y) * animationProgress,
                                transform.Find("Cursor").position.z);
                            transform.Find("Rated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Rated").position.z);
                            transform.Find("Unrated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Unrated").position.z);
                            transform.Find("Rated").GetComponent<tk2dSprite>().color =
                                new Color(1.0f, 1.0f, 1.0f, 0.00f);
                        }

                        // Step 2. Tap.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsRateGame[1];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // For 0.75 seconds the cursor holds at ratePointOn with the pressed
                            // sprite, and the rated sprite is made fully opaque to show the result
                            // of the tap.
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                            transform.Find("Cursor").position = pivotPoint + new Vector3(
                                ratePointOn.x,
                                ratePointOn.y,
                                transform.Find("Cursor").position.z);
                            transform.Find("Rated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Rated").position.z);
                            transform.Find("Unrated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Unrated").position.z);
                            transform.Find("Rated").GetComponent<tk2dSprite>().color =
                                new Color(1.0f, 1.0f, 1.0f, 1.00f);
                        }

                        // Step 3. Move cursor from right to left.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsRateGame[2];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            transform.Find("Cursor").Find("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                            // The cursor slides back from ratePointOn to ratePointCenter with the
                            // standard sprite; the rated sprite keeps the alpha of 1 set in the
                            // tap step.
                            transform.Find("Cursor").position = pivotPoint + new Vector3(
                                ratePointOn.x + (ratePointCenter.x - ratePointOn.x) * animationProgress,
                                ratePointOn.y + (ratePointCenter.y - ratePointOn.y) * animationProgress,
                                transform.Find("Cursor").position.z);
                            transform.Find("Rated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Rated").position.z);
                            transform.Find("Unrated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Unrated").position.z);
                        }

                        // Step 4. Glowing disappears.
                        animationStepBeginTime = animationStepEndTime;
                        animationStepEndTime = _animationStepsRateGame[3];
                        if ((_animation >= animationStepBeginTime) && (_animation < animationStepEndTime)) {
                            animationProgress = (_animation - animationStepBeginTime) / (animationStepEndTime - animationStepBeginTime);
                            // The rated sprite fades linearly from 1 to 0 over 0.75 seconds; at
                            // 2.125 seconds (progress 0.5) its alpha is 0.5.
                            transform.Find("Rated").GetComponent<tk2dSprite>().color =
                                new Color(1.0f, 1.0f, 1.0f, 1.00f - animationProgress);
                            transform.Find("Cursor").position = pivotPoint + new Vector3(
                                ratePointCenter.x,
                                ratePointCenter.y,
                                transform.Find("Cursor").position.z);
                            transform.Find("Rated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Rated").position.z);
                            transform.Find("Unrated").position = pivotPoint + new Vector3(
                                ratePointOff.x,
                                ratePointOff.y,
                                transform.Find("Unrated").position.z);

                         
                        }
                        
                        break;
                    #endregion

            }

            
        }


        /// <summary>
        /// Returns the cycle length as the last cumulative end time of the current table, read
        /// through its count constant: 3.00 for ThrowFireball, 4.00 for CastPyroblast, 3.50 for
        /// CastFrostblast and 2.50 for RateGame. On_Update can call it twice per frame, and each
        /// call reads TypeOfHint again.
        /// </summary>
        private float MaxAnimation() {
            switch (TypeOfHint) {
                    case HintType.ThrowFireball: { return _animationStepsThrowFireballs[AnimationStepsCountThrowFireballs - 1]; }
                    case HintType.CastPyroblast: { return _animationStepsCastPyroblast[AnimationStepsCountCastPyroblast - 1]; }
                    case HintType.CastFrostblast: { return _animationStepsCastFrostblast[AnimationStepsCountCastFrostblast - 1]; }
                    case HintType.RateGame: { return _animationStepsRateGame[AnimationStepsCountRateGame - 1]; }
            }

                // Reached only for a value outside the four cases; with a length of 0, the wrap in
                // On_Update subtracts nothing and ChangeAnimation has no case to draw.
                return 0.0f;
        }

    }
        
}
