/*
 * Animates a rate window in over 0.35 s of unscaled time, so it still plays when the game's time
 * scale is zero. Each frame until the timer is full, the window and its collider slide from the
 * top (1) to 0 in height units, and the background darkens in step.
 */
using Scripts;
using UnityEngine;

namespace Assets.Scripts {
	public class RateWindowVisibility : MonoBehaviour {

		public float VisibilityProgress;
		private float _visibilityTime;

		private const float MaxVisibilityTime = 0.35f;
		
		public const float StartY = 1f;
		public const float EndY = 0f;
		
		private GuiSpriteParent _windowScript;
		private tk2dSprite _backgroundSprite;

		/// <summary>
		/// The final background alpha is 0.8 × 0.9765625 = 0.78125.
		/// </summary>
		private readonly Color _backgroundEndColor = new Color(0,0,0, 0.8f*0.9765625f);

		private void Start() {
			_windowScript = transform.Find("Window").GetComponent<GuiSpriteParent>();
			_backgroundSprite = transform.Find("GUI_Background").GetComponent<tk2dSprite>();
			// Applied once in Start so the first frame shows progress 0, with the window at the
			// top and the background transparent.
			ChangeVisibility();
		}
		
		void Update() {
			
			if (_visibilityTime < MaxVisibilityTime) {
				_visibilityTime += Time.unscaledDeltaTime;
				if (_visibilityTime >= MaxVisibilityTime) {
					_visibilityTime = MaxVisibilityTime;
				}
				ChangeVisibility();
			}
				

		}

		private void ChangeVisibility() {
			// The position moves linearly. For example, at 0.175 s progress is 0.5, Y is 0.5 and
			// background alpha is about 0.39.
			VisibilityProgress = _visibilityTime / MaxVisibilityTime;
			_windowScript.YByHeight = StartY + (EndY - StartY) * VisibilityProgress;
			_windowScript.ColliderYByHeight = StartY + (EndY - StartY) * VisibilityProgress;
			_backgroundSprite.color = new Color(_backgroundEndColor.r, _backgroundEndColor.g, 
			                                    _backgroundEndColor.b, _backgroundEndColor.a * VisibilityProgress);
		}
	}
}
