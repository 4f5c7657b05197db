/*
 * Plays a timed logo intro made of seven keyframe times. Update advances a clock only while no
 * splash screen is shown, then calls Animate every frame. Animate first fires each key's one-time
 * action (show or hide child sprites, snap positions, play a sound) once the clock passes that
 * key. It then interpolates positions, scales and a clip band for the key range the clock is
 * inside. The last key calls StopCinematic, which hands over to the start screen and destroys the
 * object.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class CinematicIntro : MonoBehaviour {
        /// <summary>
        /// Must equal the length of _animationsStartTime, because both arrays are indexed by the
        /// same key number.
        /// </summary>
        private const int FrameCount = 7;
        
        private UnityEngine.Transform _transform;
        /// <summary>
        /// Key times in seconds of _animationTime, in rising order. Key i and key i+1 bound the
        /// interpolation range of step i.
        /// </summary>
        private readonly float[] _animationsStartTime = new float[] {
                0.5f,
                0.65f,
                0.8f,
                1.6f,
                2.4f,
                2.6f,
                3f};
        /// <summary>
        /// One flag per key, so each one-time action runs only once even though Animate runs every
        /// frame.
        /// </summary>
        private readonly bool[] _animationsStarted = new bool[CinematicIntro.FrameCount];
        private float _animationTime;
        /// <summary>
        /// Set by StopCinematic to freeze the clock.
        /// </summary>
        private bool _stopped;
        
        /// <summary>
        /// Calls Animate at time 0, so nothing fires yet, because the first key is at 0.5 s.
        /// </summary>
        private void Start() {
            this._transform = this.transform;
            for (int i = 0; (i < CinematicIntro.FrameCount); i++) {
                this._animationsStarted[i] = false;
            }
            this.Animate();
        }
        
        /// <summary>
        /// The clock is held while Main reports a splash screen, so the timeline starts only after
        /// it. Animate still runs each frame either way.
        /// </summary>
        private void Update() {
            if (((Main.ShowingSplashScreen() == false) 
                        && (this._stopped == false))) {
                this._animationTime = (this._animationTime + Time.deltaTime);
            }
            this.Animate();
        }
        
        /// <summary>
        /// Several keys can fire in one call if a long frame jumps over them; they run in index
        /// order. The trigger blocks run before the interpolation blocks, so a sprite snapped by a
        /// trigger is moved again by the interpolation in the same frame.
        /// </summary>
        private void Animate() {
            int i = 0;
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                // Starting pose for step 0: 10 units up, to slide down to 0 during 0.5 to 0.65 s.
                this._transform.Find("Logo_Text").localPosition = new UnityEngine.Vector3(0f, 10f, -250f);
                this._transform.Find("Logo_Text").gameObject.SetActive(true);
                this._animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_2);
            }
            i = 1;
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                // Snaps the text to its final pose because the last interpolated frame can stop
                // short of fraction 1 when time jumps past 0.65 s.
                this._transform.Find("Logo_Text").localPosition = new UnityEngine.Vector3(0f, 0f, -250f);
                this._transform.Find("Logo_Text").localScale = new UnityEngine.Vector3(1f, 1f, 1f);
                this._transform.Find("Logo_Gamepad").localPosition = new UnityEngine.Vector3(0f, -10f, -250f);
                this._transform.Find("Logo_Gamepad").gameObject.SetActive(true);
                this._animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_1);
            }
            i = 2;
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                this._transform.Find("Logo_Gamepad").localPosition = new UnityEngine.Vector3(0f, 0f, -250f);
                this._transform.Find("Logo_Gamepad").localScale = new UnityEngine.Vector3(1f, 1f, 1f);
                this._transform.Find("Logo_Full").localPosition = new UnityEngine.Vector3(0f, 0f, -250f);
                this._transform.Find("Logo_Text").gameObject.SetActive(false);
                this._transform.Find("Logo_Gamepad").gameObject.SetActive(false);
                this._transform.Find("Logo_Full").gameObject.SetActive(true);
                // Swaps the two halves for the combined logo and activates the lighted copy 5
                // units further along z than Logo_Full.
                this._transform.Find("Logo_Lighted").localPosition = new UnityEngine.Vector3(0f, 0f, -255f);
                this._transform.Find("Logo_Full").localPosition = new UnityEngine.Vector3(0f, 0f, -250f);
                this._transform.Find("Logo_Lighted").gameObject.SetActive(true);
                this._transform.Find("Logo_Gamepad").localPosition = new UnityEngine.Vector3(0f, 0f, -255f);
                this._animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Niceplay_clash);
            }
            i = 3;
            // Key 3 has no one-time action: its visual is the reverse clip sweep in the
            // interpolation block.
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                this._animationsStarted[i] = true;
            }
            i = 4;
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                this._transform.Find("Logo_Lighted").gameObject.SetActive(false);
                this._animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_1);
            }
            i = 5;
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                this._transform.Find("Logo_Full").gameObject.SetActive(false);
                this._animationsStarted[i] = true;
            }
            i = 6;
            // Key 6 at 3 s ends the intro.
            if (((this._animationsStarted[i] == false) 
                        && (this._animationTime >= this._animationsStartTime[i]))) {
                this.StopCinematic();
                this._animationsStarted[i] = true;
            }
            i = 0;
            if (((this._animationTime >= this._animationsStartTime[i]) 
                        && (this._animationTime <= this._animationsStartTime[(i + 1)]))) {
                // Fraction f runs 0 to 1 across 0.5 to 0.65 s; the text moves from y 10 to 0 while
                // its y scale shrinks from 2 to 1. At 0.575 s, f = 0.5, so y = 5 and the scale is
                // 1.5.
                this._transform.Find("Logo_Text").localPosition = new UnityEngine.Vector3(0f, (10f 
                                * (1f - ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])))), -250f);
                this._transform.Find("Logo_Text").localScale = new UnityEngine.Vector3(1f, (2f 
                                - (1f 
                                * ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])))), 1f);
            }
            i = 1;
            if (((this._animationTime >= this._animationsStartTime[i]) 
                        && (this._animationTime <= this._animationsStartTime[(i + 1)]))) {
                // Mirrors step 0 from below: the gamepad moves from y -10 to 0 and its y scale
                // goes from 2 to 1 between 0.65 and 0.8 s.
                this._transform.Find("Logo_Gamepad").localPosition = new UnityEngine.Vector3(0f, (-10f 
                                * (1f - ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])))), -250f);
                this._transform.Find("Logo_Gamepad").localScale = new UnityEngine.Vector3(1f, (2f 
                                - (1f 
                                * ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])))), 1f);
            }
            i = 2;
            if (((this._animationTime >= this._animationsStartTime[i]) 
                        && (this._animationTime <= this._animationsStartTime[(i + 1)]))) {
                // Sweeps a band 0.15 wide across the lighted logo from left to right between 0.8
                // and 1.6 s; for example, at 1.2 s the band starts at 0.5.
                float a = ((this._animationTime - this._animationsStartTime[i]) 
                            / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i]));
                this._transform.Find("Logo_Lighted").GetComponent<tk2dClippedSprite>().ClipRect = new UnityEngine.Rect(a, 0f, 0.15f, 1f);
            }
            i = 3;
            if (((this._animationTime >= this._animationsStartTime[i]) 
                        && (this._animationTime <= this._animationsStartTime[(i + 1)]))) {
                // Runs the sweep back: a falls from 1 to 0 between 1.6 and 2.4 s and the band
                // starts 0.15 before it, so it ends just past the left edge at -0.15.
                float a = (1f 
                            - ((this._animationTime - this._animationsStartTime[i]) 
                            / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])));
                this._transform.Find("Logo_Lighted").GetComponent<tk2dClippedSprite>().ClipRect = new UnityEngine.Rect((a - 0.15f), 0f, 0.15f, 1f);
            }
            i = 4;
            if (((this._animationTime >= this._animationsStartTime[i]) 
                        && (this._animationTime <= this._animationsStartTime[(i + 1)]))) {
                // Simplifies to y = 10·f: the full logo rises from 0 to 10 and stretches from
                // scale 1 to 2 between 2.4 and 2.6 s, just before key 5 hides it.
                this._transform.Find("Logo_Full").localPosition = new UnityEngine.Vector3(0f, (10f - (10f 
                                * (1f - ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i]))))), -250f);
                this._transform.Find("Logo_Full").localScale = new UnityEngine.Vector3(1f, (1f 
                                + (1f 
                                * ((this._animationTime - this._animationsStartTime[i]) 
                                / (this._animationsStartTime[(i + 1)] - this._animationsStartTime[i])))), 1f);
            }
        }
        
        /// <summary>
        /// Stops the clock first so no later Update advances it. Unity destroys the object at the
        /// end of the frame, so the rest of the current Animate call still runs.
        /// </summary>
        public void StopCinematic() {
            this._stopped = true;
            Main.ShowStartScreen();
            Object.Destroy(this.gameObject);
        }
    }
}
