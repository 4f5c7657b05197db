/*
 * Draws an outline around a TextMesh using eight child copies of the text, each shifted a few
 * screen pixels in one of eight directions and pushed behind the original. Start creates the
 * copies once. LateUpdate copies the parent's text settings and sorting layer to them every frame
 * after other scripts have changed them, so the outline follows changes to the text, colour and
 * position.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class TextStroke : MonoBehaviour {

        public float PixelSize = 1f;
        public Color OutlineColor = Color.black;

        TextMesh _textMesh;
        MeshRenderer _meshRenderer;

        void Start() {
            _textMesh = GetComponent<TextMesh>();
            _meshRenderer = GetComponent<MeshRenderer>();
            // 8 copies to make outlines
            for (var i = 0; i < 8; i++) {
                var outline = new GameObject("outline", typeof(TextMesh));
                outline.transform.parent = transform;
                outline.transform.localScale = new Vector3(1, 1, 1);
                var meshRenderer = outline.GetComponent<MeshRenderer>();
                // Each copy gets its own instance of the parent's material, so changes to one
                // copy's material do not affect the original.
                meshRenderer.material = new Material(_meshRenderer.material);
                meshRenderer.castShadows = false;
                meshRenderer.receiveShadows = false;
                meshRenderer.sortingLayerID = _meshRenderer.sortingLayerID;
                meshRenderer.sortingLayerName = _meshRenderer.sortingLayerName;
            }
        }

        void LateUpdate() {
            // Just copying text properties to children
            var position = Camera.main.WorldToScreenPoint(transform.position);
            // The outline alpha is the square of the text's alpha, so it fades faster than the
            // text. Text at alpha 0.5 gets an outline at 0.25.
            OutlineColor.a = _textMesh.color.a * _textMesh.color.a;
            // Every child is handled, not only the eight outlines, so any other child of this
            // object would also be recoloured and repositioned.
            for (var i = 0; i < transform.childCount; i++) {
                var textMesh = transform.GetChild(i).GetComponent<TextMesh>();
                textMesh.color = OutlineColor;
                textMesh.text = _textMesh.text;
                textMesh.alignment = _textMesh.alignment;
                textMesh.anchor = _textMesh.anchor;
                textMesh.characterSize = _textMesh.characterSize;
                textMesh.font = _textMesh.font;
                textMesh.fontSize = _textMesh.fontSize;
                textMesh.fontStyle = _textMesh.fontStyle;
                textMesh.richText = _textMesh.richText;
                textMesh.tabSize = _textMesh.tabSize;
                textMesh.lineSpacing = _textMesh.lineSpacing;
                textMesh.offsetZ = _textMesh.offsetZ;
                // The offset in pixels is PixelSize scaled by GameScreen.Width(), so the outline
                // thickness follows that width.
                var destination = GetOffset(i) * PixelSize * GameScreen.Width();
                var position2 = Camera.main.ScreenToWorldPoint(position + destination);
                // Adds 1 to the world z after converting back from screen space, so each copy sits
                // behind the original text when seen from the camera.
                textMesh.transform.position = position2 + new Vector3(0, 0, 1);
                var meshRenderer = transform.GetChild(i).GetComponent<MeshRenderer>();
                meshRenderer.sortingLayerID = _meshRenderer.sortingLayerID;
                meshRenderer.sortingLayerName = _meshRenderer.sortingLayerName;
            }
        }

        /// <summary>
        /// The eight directions go clockwise from straight up, covering the four sides and four
        /// corners. The index wraps modulo 8.
        /// </summary>
        Vector3 GetOffset(int i) {
            switch (i % 8) {
                case 0:
                    return new Vector3(0, 1, 0);
                case 1:
                    return new Vector3(1, 1, 0);
                case 2:
                    return new Vector3(1, 0, 0);
                case 3:
                    return new Vector3(1, -1, 0);
                case 4:
                    return new Vector3(0, -1, 0);
                case 5:
                    return new Vector3(-1, -1, 0);
                case 6:
                    return new Vector3(-1, 0, 0);
                case 7:
                    return new Vector3(-1, 1, 0);
                default:
                    return Vector3.zero;
            }
        }
    }
}
