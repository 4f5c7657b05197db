/*
 * Makes an in-game cursor sprite follow the mouse every frame at a fixed depth. Its static helpers
 * switch the visible cursor sprite between pressed and standard states and set both sprites'
 * alpha. They act only on PC builds and go through Main.GuiCursor rather than this instance.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class CursorScript : MonoBehaviour {
        private static readonly UnityEngine.Color _colorCursorNormal = new UnityEngine.Color(1f, 1f, 1f, 1f);
        private static readonly UnityEngine.Color _colorCursorTransparent = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
        
        private UnityEngine.Transform _transform;
        
        private void Start() {
            this._transform = this.transform;
            this.ChangePosition();
        }
        
        private void Update() {
            this.ChangePosition();
        }
        
        private void ChangePosition() {
            // The screen point is passed as a Vector2 and so converts with z 0; the z is
            // overwritten next with a fixed depth of -298.
            UnityEngine.Vector3 pos = Camera.main.ScreenToWorldPoint(new UnityEngine.Vector2(Input.mousePosition.x, Input.mousePosition.y));
            this._transform.position = new UnityEngine.Vector3(pos.x, pos.y, -298f);
        }
        
        /// <summary>
        /// Exactly one of the two child sprites is active after each call.
        /// </summary>
        public static void ChangeCursorIcon(bool pressed) {
            if (CursorScript.CursorExists()) {
                if (pressed) {
                    Main.GuiCursor.transform.Find("Pressed").gameObject.SetActive(true);
                    Main.GuiCursor.transform.Find("Standard").gameObject.SetActive(false);
                }
                else {
                    Main.GuiCursor.transform.Find("Standard").gameObject.SetActive(true);
                    Main.GuiCursor.transform.Find("Pressed").gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Both sprites are recoloured, so the alpha holds whichever state ChangeCursorIcon later
        /// shows.
        /// </summary>
        public static void ChangeCursorTransparency(bool transparent) {
            if (CursorScript.CursorExists()) {
                if (transparent) {
                    Main.GuiCursor.transform.Find("Pressed").GetComponent<tk2dSprite>().color = CursorScript._colorCursorTransparent;
                    Main.GuiCursor.transform.Find("Standard").GetComponent<tk2dSprite>().color = CursorScript._colorCursorTransparent;
                }
                else {
                    Main.GuiCursor.transform.Find("Pressed").GetComponent<tk2dSprite>().color = CursorScript._colorCursorNormal;
                    Main.GuiCursor.transform.Find("Standard").GetComponent<tk2dSprite>().color = CursorScript._colorCursorNormal;
                }
            }
        }
        
        /// <summary>
        /// Decides only by platform via Main.PcBuild; it does not check that Main.GuiCursor is set.
        /// </summary>
        private static bool CursorExists() {
            if (Main.PcBuild()) {
                return true;
            }
            return false;
        }
    }
}
