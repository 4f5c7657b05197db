/*
 * Floating text popups drawn from a fixed pool of prefab copies. CreateTextEffectsPool has to run
 * first: it places MaxTextEffectsCount inactive copies under Main.TextEffectsPool. AddTextEffect
 * takes the first pooled copy, applies a preset for the requested type, activates it and registers
 * it in Main.TextEffects. If the pool is empty, the request is silently dropped. Each active copy
 * drifts in FixedUpdate, fades in Update, and returns itself to the pool when its life runs out.
 */
using UnityEngine;

namespace Assets.Scripts {

    public class TextEffect : MonoBehaviour {

        public static int MaxTextEffectsCount = 50;

        public enum TypeOfEffect { ManaAdded, GoldAdded, Warning, ObjectiveComplete, ObjectiveFailed, WallDamagedHealth, WallDamagedArmor, DebugDamageMonsters, DebugHelp, ObjectiveMonsters, GoodWarning }
        public float GravityScale;

        public Color ColorMain = new Color(1, 1, 1, 1);
        public Color ColorShadow = new Color(1, 1, 1, 1);

        /// <summary>
        /// Velocity in world units per second. AddTextEffect sets it from the preset, and gravity
        /// can change it over time.
        /// </summary>
        Vector2 _velocity = new Vector2(0, 0);

        Transform _transform;
        float _maxLife;
        float _life;
        TextMesh _frontText;

        void Awake() {
            _transform = transform;
            _frontText = _transform.Find("Text").GetComponent<TextMesh>();
        }

        void FixedUpdate() {
            if (GravityScale != 0) {
                // GravityScale works like a Rigidbody2D gravity scale: it multiplies the project's
                // 2D gravity. Every preset sets it to 0, so the text moves at a constant speed.
                _velocity += GravityScale * Physics2D.gravity * Time.fixedDeltaTime;
            }
            _transform.position += new Vector3(_velocity.x, _velocity.y, 0) * Time.fixedDeltaTime;
        }

        void Update() {
            _life -= Time.deltaTime;
            if (_life <= 0) {
                RemoveTextEffect();
            } else if (_frontText != null) {
                // The alpha falls linearly from 1.5 times ColorMain.a to 0. For example, with
                // ColorMain.a = 0.5 and half the life left, the alpha is 0.5 × 1.5 × 0.5 = 0.375.
                // For the first third of its life the value is above ColorMain.a.
                _frontText.color = new Color(ColorMain.r, ColorMain.g, ColorMain.b, ColorMain.a * 1.5f * _life / _maxLife);
            }
        }

        public static void CreateTextEffectsPool() {
            for (var i = 0; i < MaxTextEffectsCount; i++) {
                var textEffectPrefab = Resources.Load("Effects/Text_Effect");
                var textEffect = Instantiate(textEffectPrefab) as GameObject;
                textEffect.transform.parent = Main.TextEffectsPool.transform;
            }
        }

        /// <summary>
        /// The object is moved back under the pool and deactivated, so a later AddTextEffect can
        /// take it again as a pool child.
        /// </summary>
        public void RemoveTextEffect() {
            Main.TextEffects.Remove(gameObject);
            gameObject.transform.parent = Main.TextEffectsPool.transform;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only position.x and position.y are used, and z is set to 0. The life argument is a
        /// fraction of the preset's lifetime. For example, a Warning with life 0.5 gets _life = 1 s
        /// against _maxLife = 2 s, so it starts already partly faded.
        /// </summary>
        public static void AddTextEffect(Vector3 position, TypeOfEffect type, string text, Vector2 customMoveSpeed, float zFront, float zBack, float life = 1) {
            // Takes child 0. Returned effects are re-parented to the end, so the pool is reused in
            // rotation.
            if (Main.TextEffectsPool.transform.childCount > 0) {
                var newTextEffect = Main.TextEffectsPool.transform.GetChild(0).gameObject;
                newTextEffect.transform.parent = Main.TextEffectsParent.transform;
                newTextEffect.transform.position = new Vector3(position.x, position.y, 0);

                var moveSpeed = new Vector2(0, 0);
                var gravityScale = 0f;
                var minLifeTime = 0f;
                var maxLifeTime = 0f;
                var characterSize = 0f;
                const float scaleNormal = 0.06f;
                const float scaleBig = 0.06f;
                const float scaleSmall = 0.04f;
                var colorMain = new Color();
                var moveSpeedNormal = new Vector2(0, 0.45f);
                var moveSpeedMedium = new Vector2(0, 0.45f);
                var moveSpeedSlow = new Vector2(0, 0.25f);
                var moveSpeedVerySlow = new Vector2(0, 0.05f);
                switch (type) {
                    case TypeOfEffect.ManaAdded: {
                            // Cyan text about +1 mana added
                            colorMain = new Color(0.25f, 0.75f, 1, 1);
                            characterSize = scaleNormal;
                            moveSpeed = moveSpeedNormal;
                            gravityScale = 0;
                            minLifeTime = 1f;
                            maxLifeTime = 1f;
                            break;
                        }
                    case TypeOfEffect.GoldAdded: {
                            // Yellow text about +1 gold added
                            colorMain = new Color(1, 0.8f, 0, 0.35f);
                            characterSize = scaleSmall;
                            moveSpeed = moveSpeedNormal;
                            gravityScale = 0;
                            minLifeTime = 1f;
                            maxLifeTime = 1f;
                            break;
                        }
                    case TypeOfEffect.ObjectiveMonsters: {
                        // Green objective monsters text
                        colorMain = new Color(0.05f, 0.9f, 0.05f, 0.35f);
                        characterSize = scaleSmall;
                        moveSpeed = moveSpeedNormal;
                        gravityScale = 0;
                        minLifeTime = 1f;
                        maxLifeTime = 1f;
                        break;
                    }
                    case TypeOfEffect.Warning: {
                            // Red warning text
                            colorMain = new Color(1, 0, 0, 1);
                            characterSize = scaleNormal;
                            moveSpeed = moveSpeedSlow;
                            gravityScale = 0;
                            minLifeTime = 2f;
                            maxLifeTime = 2f;
                            break;
                        }
                    case TypeOfEffect.GoodWarning: {
                            // Green warning text
                            colorMain = new Color(0, 1, 0, 1);
                            characterSize = scaleNormal;
                            moveSpeed = moveSpeedSlow;
                            gravityScale = 0;
                            minLifeTime = 2f;
                            maxLifeTime = 2f;
                            break;
                        }
                    case TypeOfEffect.DebugHelp: {
                            // White debug help text
                            colorMain = new Color(1, 1, 1, 1);
                            characterSize = scaleSmall;
                            moveSpeed = new Vector2(0, 0);
                            gravityScale = 0;
                            minLifeTime = 6f;
                            maxLifeTime = 6f;
                            break;
                        }
                    case TypeOfEffect.ObjectiveComplete: {
                            // Green ObjectiveComplete text
                            colorMain = new Color(0.25f, 1f, 0.25f, 0.5f);
                            characterSize = scaleSmall;
                            moveSpeed = moveSpeedVerySlow;
                            gravityScale = 0;
                            minLifeTime = 3f;
                            maxLifeTime = 3f;
                            break;
                        }
                    case TypeOfEffect.ObjectiveFailed: {
                            // Red ObjectiveFailed text
                            colorMain = new Color(1f, 0.25f, 0f, 0.5f);
                            characterSize = scaleSmall;
                            moveSpeed = moveSpeedVerySlow;
                            gravityScale = 0;
                            minLifeTime = 3f;
                            maxLifeTime = 3f;
                            break;
                        }
                    case TypeOfEffect.WallDamagedHealth: {
                            // Medium size health text
                            colorMain = new Color(1, 0.25f, 0f, 0.5f);
                            characterSize = scaleBig;
                            moveSpeed = moveSpeedMedium;
                            gravityScale = 0;
                            minLifeTime = 1f;
                            maxLifeTime = 1f;
                            break;
                        }
                    case TypeOfEffect.WallDamagedArmor: {
                            // Medium gray armor text
                            colorMain = new Color(0.8f, 0.8f, 0.8f, 0.5f);
                            characterSize = scaleBig;
                            moveSpeed = moveSpeedMedium;
                            gravityScale = 0;
                            minLifeTime = 1f;
                            maxLifeTime = 1f;
                            break;
                        }
                    case TypeOfEffect.DebugDamageMonsters: {
                            // Medium red damage text
                            colorMain = new Color(1f, 0f, 0f, 0.75f);
                            characterSize = scaleBig;
                            moveSpeed = moveSpeedMedium;
                            gravityScale = 0;
                            minLifeTime = 1f;
                            maxLifeTime = 1f;
                            break;
                        }
                    // An unknown type keeps the zeroed defaults: a transparent colour, size 0 and
                    // a lifetime of 0. Update then returns the effect to the pool on its first
                    // frame.
                    default:
                        DebugLogger.LogError("No presets found for text effect \"" + type + "\"");
                        break;
                }
                var frontText = newTextEffect.transform.Find("Text");
                // zFront sets the depth of the text child relative to the popup's root, which sits
                // at z 0.
                frontText.localPosition = new Vector3(0, 0, zFront);

                var textEffect = newTextEffect.GetComponent<TextEffect>();
                var frontTextMesh = frontText.GetComponent<TextMesh>();

                textEffect.ColorMain = colorMain;
                frontTextMesh.color = colorMain;

                frontTextMesh.text = text;

                frontTextMesh.characterSize = characterSize;

                textEffect._velocity = moveSpeed;
                textEffect.GravityScale = gravityScale;
                // Random.Range returns its bound when the minimum equals the maximum, as it does
                // in every preset here, so each lifetime is fixed.
                textEffect._maxLife = UnityEngine.Random.Range(minLifeTime, maxLifeTime);
                textEffect._life = textEffect._maxLife * life;

                newTextEffect.SetActive(true);
                Main.TextEffects.Add(newTextEffect);
            }
        }

    }

}
