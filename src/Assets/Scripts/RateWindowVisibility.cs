using Scripts;
using UnityEngine;

namespace Assets.Scripts {
	public class RateWindowVisibility : MonoBehaviour {

		public float VisibilityProgress;
		private float _visililityTime;

		private const float MaxVisibilityTime = 0.35f;
		
		public const float StartY = 1f;
		public const float EndY = 0f;
		
		private GuiSpriteParent _windowScript;
		private tk2dSprite _backgroundSprite;

		private readonly Color _backgroundEndColor = new Color(0,0,0, 0.8f*0.9765625f);

		private void Start() {
			_windowScript = transform.Find("Window").GetComponent<GuiSpriteParent>();
			_backgroundSprite = transform.Find("GUI_Background").GetComponent<tk2dSprite>();
			ChangeVisibility();
		}
		
		void Update() {
			
			if (_visililityTime < MaxVisibilityTime) {
				_visililityTime += Time.unscaledDeltaTime;
				if (_visililityTime >= MaxVisibilityTime) {
					_visililityTime = MaxVisibilityTime;
				}
				ChangeVisibility();
			}
				

		}

		private void ChangeVisibility() {
			VisibilityProgress = _visililityTime / MaxVisibilityTime;
			_windowScript.YByHeight = StartY + (EndY - StartY) * VisibilityProgress;
			_windowScript.ColliderYByHeight = StartY + (EndY - StartY) * VisibilityProgress;
			_backgroundSprite.color = new Color(_backgroundEndColor.r, _backgroundEndColor.g, 
			                                    _backgroundEndColor.b, _backgroundEndColor.a * VisibilityProgress);
		}
	}
}
