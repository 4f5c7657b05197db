/*
 * Destroys the children placed under this object, at most five per frame, so clearing a large
 * batch of discarded objects is spread over several frames.
 */
using UnityEngine;

namespace Assets.Scripts {

    public class TrashClean : MonoBehaviour {

        readonly int _destroysPerFrame = 5;

        Transform _transform;
        
        void Awake() {
            _transform = transform;
        }

        void Update() {
            var count = _destroysPerFrame;
            foreach (Transform child in _transform) {
                // Unity's Destroy is deferred until after the current update, so iterating over
                // the children while destroying them does not skip any.
                Destroy(child.gameObject);
                count--;
                if (count <= 0) {
                    break;
                }
            }
        }

    }

}
