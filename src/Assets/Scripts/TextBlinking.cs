/*
 * Makes a TextMesh blink by switching its renderer on and off every MaxAnimation seconds. The
 * timer subtracts the period rather than resetting, so the blink rhythm does not drift.
 */
using UnityEngine;

namespace Assets.Scripts {

    public class TextBlinking : MonoBehaviour {

        public float MaxAnimation = 0.55f;

        float _animation;
        TextMesh _text;

        void Awake() {
            _text = gameObject.GetComponent<TextMesh>();
        }

        void Start() {
            _animation = 0;
        }

        void Update() {
            _animation += Time.deltaTime;
            if (_animation >= MaxAnimation) {
                _animation -= MaxAnimation;
                _text.GetComponent<Renderer>().enabled = !_text.GetComponent<Renderer>().enabled;
            }
        }

    }

}
