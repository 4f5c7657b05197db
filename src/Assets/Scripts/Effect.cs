/*
 * Spawns, animates and retires short-lived sprite effects such as particles, explosions and boss
 * break-apart pieces. Most types reuse generic objects that CreateEffectsPool builds once under
 * Main.EffectsPool. AddEffect takes the first pooled child, fills it from a per-type preset and
 * registers it in Main.Effects. The Thunderstorm type instead loads and instantiates its own
 * prefab. On each tick FixedUpdate moves the object, Update counts life down and calls ChangeColor
 * to fade and tint it, and RemoveEffect returns it to the pool or destroys it. CreateEffectsPool
 * must run before AddEffect can produce pooled effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts
{
    /// <summary>
    /// One component per effect object. The static members hold the preset table, the pool builder
    /// and the random picker. AddEffect writes straight into the private fields of the chosen
    /// instance before activating it, which it can do because it is a member of the same class.
    /// </summary>
    public class Effect : MonoBehaviour
    {
        /// <summary>
        /// Member names double as asset keys. AddEffect lowercases ToString() to choose the tk2d
        /// sprite, and builds the special prefab path from the name, so renaming a member changes
        /// what gets loaded. Members have implicit sequential values, so inserting one shifts the
        /// number of every later member. IsSpecialEffect treats only Thunderstorm as special.
        /// </summary>
        public enum TypeOfEffect
        {
            //0 Levels
            Part_flame,
            Part_fire,
            Part_inferno,

            Part_skull,
            Part_bone,
            Part_rib,

            Part_gold,
            Part_coin,

            Part_magic,
            Part_mana,

            Part_bottle,

            Explode_pyroblast,
            Explode_fireball,
            Explode_frostblast,

            Part_ice,
            Part_freeze,

            Part_giant_coin,

            Part_snow,
            Explode_frostbolt,

            Explode_shock,
            Part_shock,
            Part_lightning,
            Part_storm,

            Part_blink,
            Part_teleport,
            Wrong_zone,

            //1 Levels
            Part_wall_stone,
            Part_wall_shard,

            /// <summary>
            /// The five wall-break members share one preset in AddEffect and differ only in the
            /// sprite their name selects.
            /// </summary>
            Break_wall_1,
            Break_wall_2,
            Break_wall_3,
            Break_wall_4,
            Break_wall_5,

            //2 Levels
            Effect_teleport,

            Part_cinematic_logo,
            Explode_cinematic_logo,

            Part_casting_medium,
            Part_casting_small,

            Part_unfreeze,
            Part_frozen_skull,
            /// <summary>
            /// The three frozen bone pieces share one preset and differ only in sprite.
            /// </summary>
            Part_frozen_bone_1,
            Part_frozen_bone_2,
            Part_frozen_bone_3,

            Part_stone,
            Part_rock,

            Part_slime,
            Part_ooze,
            Part_slime_frozen,
            Part_ooze_frozen,

            Part_acidcloud_small,
            Part_acidcloud_big,
            Part_acid_death_small,
            Part_acid_death_big,

            //3 Levels
            Thunderstorm,
            Summon_red_small,
            Summon_red_medium,
            Raise_dead_red_medium,

            //4 Level
            Part_boss_skull_left,
            Part_boss_skull_right,
            Part_boss_skull_down,
            Part_boss_skull_back,
            Explode_boss_skull,

            Part_throwing_axe_death,
            Part_throwing_axe_frozen,

            Part_boss_skeleton_twin_warrior_left,
            Part_boss_skeleton_twin_warrior_right,
            Part_boss_skeleton_twin_warrior_back,
            Part_boss_skeleton_twin_warrior_head,

            Part_boss_skeleton_twin_mage_death,
            Effect_Boss_skeleton_twin_mage_teleport,

            Spellbook_effect_small,
            Spellbook_effect_medium,
            Part_bone_particle,
            Part_bone_particle_frozen,
            Destroy_boss_bone_wall,

            //5 Level
            Part_vampire_head,
            Part_vampire_flesh_small,
            Part_vampire_flesh_small_frozen,
            Part_vampire_flesh_big,
            Part_vampire_flesh_big_frozen,

            Part_bat_head,
            Part_bat_head_frozen,
            Part_bat_flesh,
            Part_bat_flesh_frozen,

            Part_bat_bloody_head,
            Part_bat_bloody_head_frozen,
            Part_bat_bloody_flesh,
            Part_bat_bloody_flesh_frozen,

            Effect_ghost_dodge,
            Effect_banshee_dodge,

            /// <summary>
            /// As with the other boss pieces, left and right drift outward for 4.5 s on the back
            /// sprite, while back stays still on the front sprite for 3 s.
            /// </summary>
            Part_boss_bone_lord_left,
            Part_boss_bone_lord_right,
            Part_boss_bone_lord_back,
            Explode_boss_bone_lord,

            Effect_banshee_death,

            Part_boss_skeleton_twin_mage_left,
            Part_boss_skeleton_twin_mage_right,
            Part_boss_skeleton_twin_mage_back
        }

        /// <summary>
        /// Size of the pool that CreateEffectsPool builds. It is read only in that loop, so
        /// changing it later doesn't resize an existing pool. Once every pooled object is in use,
        /// AddEffect creates nothing for non-special types.
        /// </summary>
        public static int MaxEffectsCount = 500;

        /// <summary>
        /// Multiplier on Physics2D.gravity applied in FixedUpdate. A value of 0 skips the gravity
        /// step, so the effect keeps a constant velocity. Presets use 0, 0.25 or 0.5.
        /// </summary>
        public float GravityScale;
        /// <summary>
        /// Spin in degrees per second about z, applied in Update. AddEffect multiplies the preset
        /// magnitude by a random ±1, so a preset of 500 becomes either 500 or -500.
        /// </summary>
        public float RotationSpeed;
        /// <summary>
        /// Set from the caller on every spawn. For non-special effects ChangeColor then multiplies
        /// the tint by _frozenEffectColor.
        /// </summary>
        public bool Frozen;
        /// <summary>
        /// When set, ChangeColor also multiplies the tint by Castle.CurrentWallCracksColor(). Only
        /// the wall-break and wall-debris presets turn it on.
        /// </summary>
        public bool UseWallColor;

        /// <summary>
        /// Local x or y offset given to a sprite child along an axis where the sprite's region size
        /// is odd and larger than 2. Otherwise that axis stays at 0.
        /// </summary>
        private const float ShiftForOddSprites = -0.033333333f;

        /// <summary>
        /// Fixed Thunderstorm lifetime in seconds; lifeMin and lifeMax are both set to it, so it
        /// never varies. The lightning switch time is half of it, so each lightning sprite gets
        /// half the storm.
        /// </summary>
        private const float ThunderstormLife = 0.25f;
        /// <summary>
        /// RGB of the Flash child; ChangeColor computes its alpha each frame.
        /// </summary>
        private static Color _thunderstormColor = new Color(0.65f, 0.65f, 1f);
        /// <summary>
        /// Angular rate fed to Mathf.Sin against elapsed seconds. The flash alpha therefore repeats
        /// every 2π/100 ≈ 0.063 s, about four cycles across the 0.25 s storm.
        /// </summary>
        private const float ThunderstormFlashBlinkingSpeed = 100f;
        private const float ThunderstormFlashMinTransparency = 0f;
        /// <summary>
        /// Peak flash alpha; the formula 0.25 × (0.5 + 0.5·sin) keeps the flash between 0 and 0.25.
        /// </summary>
        private const float ThunderstormFlashMaxTransparency = 0.25f;

        /// <summary>
        /// Remaining-life threshold. Lightning_1 is lit while _life is above 0.125 s, and
        /// Lightning_2 once _life is at or below it, so only one lightning sprite shows at a time.
        /// </summary>
        private const float ThunderstormLightningChangeAfterTime = 0.125f;
        /// <summary>
        /// While its sprite is the active one, lightning alpha swings between this value and the
        /// max, 0.15 to 0.25, and never drops to zero.
        /// </summary>
        private const float ThunderstormLightningMinTransparency = 0.15f;
        private const float ThunderstormLightningMaxTransparency = 0.25f;
        /// <summary>
        /// Period 2π/50 ≈ 0.126 s, so each lightning sprite goes through about one flicker in its
        /// 0.125 s window.
        /// </summary>
        private const float ThunderstormLightningBlinkingSpeed = 50f;

        /// <summary>
        /// Per-channel multiplier for frozen effects: a white lit color (1, 1, 1) becomes (0.5,
        /// 0.75, 1), keeping blue and dimming red most.
        /// </summary>
        private static Color _frozenEffectColor = new Color(0.5f, 0.75f, 1f);

        /// <summary>
        /// When false, ChangeColor starts from white instead of Castle.CurrentLightColor(), so the
        /// effect ignores scene light. AddEffect overwrites it on every spawn.
        /// </summary>
        public bool LightOn = true;

        /// <summary>
        /// Cached in Awake for the per-frame movement and rotation.
        /// </summary>
        private Transform _transform;
        /// <summary>
        /// In units per second. FixedUpdate adds gravity to it and then moves the transform by it.
        /// AddEffect sets it from the preset, which is usually the caller's customMoveSpeed.
        /// </summary>
        private Vector2 _velocity = new Vector2(0, 0);
        /// <summary>
        /// Selects the branch in ChangeColor and RemoveEffect. It must be set before the effect
        /// runs, so that special effects are destroyed rather than returned to the pool.
        /// </summary>
        private TypeOfEffect _effectType;
        /// <summary>
        /// Full lifetime, drawn between the preset's lifeMin and lifeMax. It stays fixed during the
        /// run and serves as the divisor of the fade alpha and as the origin of elapsed time,
        /// _maxLife - _life.
        /// </summary>
        private float _maxLife;
        /// <summary>
        /// Remaining lifetime counted down by Update; the effect is removed once it reaches 0 or
        /// below. AddEffect can start it below _maxLife, which makes the fade begin partway.
        /// </summary>
        private float _life;
        /// <summary>
        /// Optional child sprites found in Awake. Each is null when its child is absent, and
        /// ChangeColor checks for that before tinting.
        /// </summary>
        private tk2dSprite _frontSprite;
        private tk2dSprite _backSprite;

        /// <summary>
        /// Caches the transform and looks up the two optional sprite children once, so ChangeColor
        /// doesn't search each frame. A pooled object keeps this cache through every reuse because
        /// Awake runs once per object.
        /// </summary>
        private void Awake()
        {
            _transform = transform;
            // Find returns null when the child is missing, so the field stays null rather than
            // throwing on GetComponent.
            if (_transform.Find("Sprite_Front"))
            {
                _frontSprite = _transform.Find("Sprite_Front").GetComponent<tk2dSprite>();
            }
            if (_transform.Find("Sprite_Back"))
            {
                _backSprite = _transform.Find("Sprite_Back").GetComponent<tk2dSprite>();
            }
        }

        /// <summary>
        /// Applies the starting tint before the first rendered frame. Start runs only once per
        /// object, so on later reuse from the pool the tint is refreshed by Update instead.
        /// </summary>
        private void Start()
        {
            ChangeColor();
        }

        /// <summary>
        /// Semi-implicit Euler step on the physics tick: gravity is added to the velocity first,
        /// then the new velocity moves the position. For example, with gravity (0, -9.81), scale
        /// 0.5 and a 0.02 s step, velocity.y drops by about 0.098 per tick.
        /// </summary>
        private void FixedUpdate()
        {
            if (GravityScale != 0)
            {
                _velocity += GravityScale * Physics2D.gravity * Time.fixedDeltaTime;
            }
            // Moves the transform directly with a zero z component, so the root keeps the z of 0
            // set in AddEffect and depth stays on the sprite children.
            _transform.position += new Vector3(_velocity.x, _velocity.y, 0) * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Counts life down by frame time, then either retires the effect or refreshes its fade and
        /// tint; the spin is applied in both cases.
        /// </summary>
        private void Update()
        {
            _life -= Time.deltaTime;
            // Removal happens on the first frame that life reaches zero or below. An effect
            // spawned with zero life, as happens for a type with no preset, is retired on its
            // first Update.
            if (_life <= 0)
            {
                RemoveEffect();
            }
            else
            {
                // Recoloring every frame keeps the fade and the scene-light tint current.
                ChangeColor();
            }
            // RotationSpeed is in degrees per second: at 500 and 60 frames per second the sprite
            // turns about 8.3 degrees per frame.
            _transform.Rotate(0, 0, (RotationSpeed * Time.deltaTime));
        }

        /// <summary>
        /// Builds a tint from scene light and wall color, then writes it to the sprites with alpha
        /// equal to the remaining-life fraction, so effects fade linearly to transparent.
        /// Thunderstorm ignores that tint and animates its own named child sprites instead.
        /// </summary>
        public void ChangeColor()
        {
            // White is the neutral start: with LightOn and UseWallColor both false, the sprite
            // shows its own colors.
            Color wallColor = new Color(1, 1, 1);
            if (LightOn)
            {
                // Lit effects follow the current scene light, read fresh on every call.
                wallColor = Castle.CurrentLightColor();
            }

            if (UseWallColor)
            {
                // Unity multiplies colors channel by channel, so a light of (1, 0.8, 0.6) times a
                // cracks color of (0.5, 0.5, 0.5) gives (0.5, 0.4, 0.3).
                wallColor *= Castle.CurrentWallCracksColor();
            }

            // Special effects take their own branch and never tint Sprite_Front or Sprite_Back.
            if (IsSpecialEffect(_effectType))
            {
                if (_effectType == TypeOfEffect.Thunderstorm)
                {
                    float alpha;

                    // Elapsed time is _maxLife - _life, counting up from 0. At t = 0 the sine is
                    // 0, so flash alpha starts at 0.125, midway in its 0 to 0.25 range.
                    alpha = ThunderstormFlashMaxTransparency * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormFlashBlinkingSpeed));
                    // Children are looked up by name on every call, so the Thunderstorm prefab
                    // needs children named Flash, Lightning_1 and Lightning_2.
                    transform.Find("Flash").GetComponent<tk2dSprite>().color = new Color(_thunderstormColor.r, _thunderstormColor.g, _thunderstormColor.b, alpha);

                    // Lightning_1 covers the first part of the storm: with a 0.25 s life, it is
                    // lit while more than 0.125 s remain.
                    if (_life > ThunderstormLightningChangeAfterTime)
                    {
                        // Maps sin from -1..1 onto 0.15..0.25; at t = 0 alpha is 0.15 + 0.1 × 0.5
                        // = 0.2.
                        alpha = ThunderstormLightningMinTransparency + (ThunderstormLightningMaxTransparency - ThunderstormLightningMinTransparency) * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormLightningBlinkingSpeed));
                    }
                    else
                    {
                        alpha = 0f;
                    }
                    transform.Find("Lightning_1").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);

                    // The complement of the check above, so exactly one lightning sprite has a
                    // nonzero alpha at any moment.
                    if (_life <= ThunderstormLightningChangeAfterTime)
                    {
                        // Uses the same elapsed-time phase as Lightning_1, so Lightning_2 picks up
                        // the flicker where the first one stopped instead of starting it over.
                        alpha = ThunderstormLightningMinTransparency + (ThunderstormLightningMaxTransparency - ThunderstormLightningMinTransparency) * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormLightningBlinkingSpeed));
                    }
                    else
                    {
                        alpha = 0f;
                    }
                    transform.Find("Lightning_2").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
                }
            }
            else if (Frozen)
            {
                // Frozen tint scales each lit channel by _frozenEffectColor. With white light and
                // 0.3 s left of 0.6, the color is (0.5, 0.75, 1, 0.5).
                if (_frontSprite != null)
                {
                    _frontSprite.color = new Color(wallColor.r * _frozenEffectColor.r, wallColor.g * _frozenEffectColor.g, wallColor.b * _frozenEffectColor.b, _life / _maxLife);
                }
                if (_backSprite != null)
                {
                    _backSprite.color = new Color(wallColor.r * _frozenEffectColor.r, wallColor.g * _frozenEffectColor.g, wallColor.b * _frozenEffectColor.b, _life / _maxLife);
                }
            }
            else
            {
                // Plain path: the lit color is used as is and alpha falls to 0; with _life 0.2 of
                // _maxLife 0.5, alpha is 0.4.
                if (_frontSprite != null)
                {
                    _frontSprite.color = new Color(wallColor.r, wallColor.g, wallColor.b, _life / _maxLife);
                }
                if (_backSprite != null)
                {
                    _backSprite.color = new Color(wallColor.r, wallColor.g, wallColor.b, _life / _maxLife);
                }
            }
        }

        /// <summary>
        /// Instantiates MaxEffectsCount copies of the Effects/Effect prefab from Resources and
        /// parents them under Main.EffectsPool, where AddEffect draws from. Each call adds another
        /// full batch, so calling it twice doubles the pool.
        /// </summary>
        public static void CreateEffectsPool()
        {
            for (int i = 0; i < MaxEffectsCount; i++)
            {
                // Every pooled effect starts from the same generic prefab. Its per-type look comes
                // later, when AddEffect sets sprite names on its Sprite_Front and Sprite_Back
                // children.
                var effect = Instantiate(Resources.Load("Effects/Effect")) as GameObject;
                effect.transform.parent = Main.EffectsPool.transform;
            }
        }

        /// <summary>
        /// Unregisters the effect from Main.Effects. Pooled types are then moved back under
        /// Main.EffectsPool and deactivated; special effects, which were instantiated on demand,
        /// are destroyed.
        /// </summary>
        public void RemoveEffect()
        {
            Main.Effects.Remove(gameObject);

            if (!IsSpecialEffect(_effectType))
            {
                // Reparenting is what returns the object to the pool, because AddEffect takes pool
                // children by index. Deactivating stops Update and FixedUpdate until the object is
                // reused.
                gameObject.transform.parent = Main.EffectsPool.transform;
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Spawns one effect of the given type at position. size sets the sprite children's local
        /// scale, zFront and zBack their local depth, and frozen adds the ice tint. customMoveSpeed
        /// is the start velocity for presets that use it, and life scales the starting remaining
        /// time (1 = full). Pooled types copy a preset into the first pool child; if the pool is
        /// empty nothing is spawned and nothing is logged.
        /// </summary>
        public static void AddEffect(Vector3 position, Vector3 size, TypeOfEffect effectType, bool frozen, Vector2 customMoveSpeed, float zFront, float zBack, float life = 1f)
        {
            // Preset locals start empty or zero, so a type without a case ends up with no visible
            // sprite and zero life.
            string spriteFrontName = String.Empty;
            string spriteBackName = String.Empty;
            Vector2 moveSpeed = new Vector2(0, 0);
            float gravityScale = 0;
            float rotationSpeed = 0;
            float lifeMin = 0;
            float lifeMax = 0;
            bool randomRotation = false;
            bool lightOn = true;
            bool useWallColor = false;

            if (!IsSpecialEffect(effectType))
            {
                // When the pool is exhausted the call simply returns without creating anything.
                if (Main.EffectsPool.transform.childCount > 0)
                {
                    // Always takes child 0. Reparenting under EffectsParent removes it from the
                    // pool, so the next call gets the following child.
                    var effect = Main.EffectsPool.transform.GetChild(0).gameObject;
                    effect.transform.parent = Main.EffectsParent.transform;
                    // z is forced to 0 on the root; depth comes from the children's local z, set
                    // below from zFront and zBack.
                    effect.transform.position = new Vector3(position.x, position.y, 0);
                    // A reused object keeps the angle its previous spin left it at, so rotation is
                    // reset before any random angle is added.
                    effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

                    // Each case fills the same preset fields. spriteFrontName or spriteBackName
                    // picks which child shows, lifeMin and lifeMax bound the random life, and
                    // randomRotation adds a random start angle. lightOn and useWallColor drive
                    // ChangeColor. Any field a case leaves unset keeps the default above, so
                    // useWallColor and randomRotation stay false unless named.
                    switch (effectType)
                    {
                        // The wall-break pieces use caller velocity, no gravity or spin, and a
                        // 1.75 to 2.25 s life. They take both scene light and wall color, so they
                        // match the cracked wall's current tint.
                        case TypeOfEffect.Break_wall_1:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.75f;
                            lifeMax = 2.25f;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        case TypeOfEffect.Break_wall_2:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.75f;
                            lifeMax = 2.25f;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        case TypeOfEffect.Break_wall_3:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.75f;
                            lifeMax = 2.25f;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        case TypeOfEffect.Break_wall_4:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.75f;
                            lifeMax = 2.25f;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        case TypeOfEffect.Break_wall_5:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.75f;
                            lifeMax = 2.25f;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        // Equal bounds give a fixed life: Random.Range(0.5f, 0.5f) returns 0.5.
                        // With lightOn false it ignores scene light.
                        case TypeOfEffect.Effect_teleport:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.5f;
                            lifeMax = 0.5f;
                            lightOn = false;
                            break;
                        }
                        // Life is one sixth of a second, so alpha goes from 1 to 0 in about 10
                        // frames at 60 frames per second.
                        case TypeOfEffect.Effect_ghost_dodge:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.166666666666667f;
                            lifeMax = 0.166666666666667f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Effect_banshee_dodge:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.33f;
                            lifeMax = 0.33f;
                            lightOn = true;
                            break;
                        }
                        // Ignores customMoveSpeed and stays where it was spawned for 0.75 s.
                        case TypeOfEffect.Effect_banshee_death:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.75f;
                            lifeMax = 0.75f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.5f;
                            lifeMax = 0.5f;
                            lightOn = false;
                            break;
                        }
                        // Explosions move only if the caller passes a speed, ignore scene light,
                        // and have fixed lives of 0.35 or 0.5 s.
                        case TypeOfEffect.Explode_fireball:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.35f;
                            lifeMax = 0.35f;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Explode_frostblast:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.5f;
                            lifeMax = 0.5f;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Explode_frostbolt:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.35f;
                            lifeMax = 0.35f;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Explode_pyroblast:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.5f;
                            lifeMax = 0.5f;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Explode_shock:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.35f;
                            lifeMax = 0.35f;
                            lightOn = false;
                            break;
                        }
                        // randomRotation plus a 500 degrees per second spin of random sign gives
                        // each particle its own start angle and direction; life varies from 0.9 to
                        // 1.1 s.
                        case TypeOfEffect.Part_blink:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.9f;
                            lifeMax = 1.1f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Part_bottle and Part_giant_coin have the same settings except the child
                        // used; the coin takes the front sprite, so it sits at zFront instead of
                        // zBack.
                        case TypeOfEffect.Part_bottle:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.2f;
                            lifeMax = 1.2f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_giant_coin:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.2f;
                            lifeMax = 1.2f;
                            lightOn = true;
                            break;
                        }
                        // Fire, flame and freeze particles share caller velocity, a 500 spin, a
                        // 0.45 to 0.55 s life and no scene light.
                        case TypeOfEffect.Part_fire:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_flame:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_freeze:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Coin particles are lit and spin. Part_gold has the same life but zero
                        // spin, so randomRotation only gives it a fixed random angle.
                        case TypeOfEffect.Part_coin:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.5f;
                            lifeMax = 1f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_gold:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.5f;
                            lifeMax = 1f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        // Ice and inferno spin faster, at 750, and live 0.5 to 0.85 s.
                        case TypeOfEffect.Part_ice:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 750f;
                            lifeMin = 0.5f;
                            lifeMax = 0.85f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_inferno:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 750f;
                            lifeMin = 0.5f;
                            lifeMax = 0.85f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_lightning:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_magic:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.5f;
                            lifeMax = 1f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_mana:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.5f;
                            lifeMax = 1f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_shock:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.5f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Gravity 0.5 bends this debris downward from the caller's velocity. The
                        // rib spins fastest of the bone pieces, at 1500 degrees per second.
                        case TypeOfEffect.Part_rib:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 1500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bone:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_skull:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_throwing_axe_death:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_throwing_axe_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_snow:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // The shortest random life of the particles, 0.15 to 0.2 s, with a random
                        // fixed angle and no spin.
                        case TypeOfEffect.Part_storm:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.15f;
                            lifeMax = 0.2f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_teleport:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.9f;
                            lifeMax = 1.1f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Wall debris combines gravity, spin and wall color, so shards falling
                        // from a cracked wall keep its tint.
                        case TypeOfEffect.Part_wall_shard:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        case TypeOfEffect.Part_wall_stone:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            useWallColor = true;
                            break;
                        }
                        // Front sprite, no scene light, fixed life of 0.75 s.
                        case TypeOfEffect.Wrong_zone:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.75f;
                            lifeMax = 0.75f;
                            lightOn = false;
                            break;
                        }
                        // The widest life range of the particles, 0.5 to 1.25 s, under gravity, so
                        // pieces fall for different durations.
                        case TypeOfEffect.Part_cinematic_logo:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            lifeMin = 0.5f;
                            lifeMax = 1.25f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Explode_cinematic_logo:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.6f;
                            lifeMax = 0.6f;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_casting_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_casting_medium:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Unfreeze pieces fall under gravity with scene light, like the other lit
                        // debris.
                        case TypeOfEffect.Part_unfreeze:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_frozen_skull:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_frozen_bone_1:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_frozen_bone_2:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_frozen_bone_3:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_rock:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            lifeMin = 0.5f;
                            lifeMax = 0.85f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_stone:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_slime:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_slime_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_ooze:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_ooze_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        // Acid clouds float without gravity and without scene light, turning at
                        // 250.
                        case TypeOfEffect.Part_acidcloud_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 250f;
                            lifeMin = 0.5f;
                            lifeMax = 0.85f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_acidcloud_big:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 250f;
                            lifeMin = 0.5f;
                            lifeMax = 0.85f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Small acid death pieces fall under a lighter gravity of 0.25.
                        case TypeOfEffect.Part_acid_death_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.25f;
                            rotationSpeed = 350f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        // Ignores customMoveSpeed: the big acid death stays where spawned and
                        // turns slowly at 30 degrees per second.
                        case TypeOfEffect.Part_acid_death_big:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0, 0);
                            gravityScale = 0f;
                            rotationSpeed = 30f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        // Fixed upward drift of 0.75 units per second for 1.5 s, ignoring the
                        // caller's velocity, so the piece rises about 1.1 units while it fades.
                        case TypeOfEffect.Destroy_boss_bone_wall:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = new Vector2(0, 0.75f);
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.5f;
                            lifeMax = 1.5f;
                            lightOn = true;
                            break;
                        }
                        // Summon particles use the same unlit, spinning, no-gravity settings as
                        // the spellbook particles.
                        case TypeOfEffect.Summon_red_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Summon_red_medium:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        // Stationary front sprite with a 0.45 to 0.55 s life and no random angle.
                        case TypeOfEffect.Raise_dead_red_medium:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            lightOn = false;
                            break;
                        }
                        // The boss break-apart presets ignore customMoveSpeed. The back piece
                        // stays still on the front sprite for 3 s, while the side and down pieces
                        // drift for 4.5 s.
                        case TypeOfEffect.Part_boss_skull_back:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 3f;
                            lifeMax = 3f;
                            lightOn = true;
                            break;
                        }
                        // Drifts left at 0.1 and up at 0.01 units per second, about 0.45 units
                        // sideways over 4.5 s. The 4 degrees per second tilt gets a random sign,
                        // so it can lean either way.
                        case TypeOfEffect.Part_boss_skull_left:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skull_right:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        // Sinks at 0.1 units per second with no spin.
                        case TypeOfEffect.Part_boss_skull_down:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0f, -0.1f);
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        // Stationary front-sprite explosion lasting 1.5 s.
                        case TypeOfEffect.Explode_boss_skull:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.5f;
                            lifeMax = 1.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_back:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 3f;
                            lifeMax = 3f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_left:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_right:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        // Launched upward at 1.5 units per second under gravity 0.5. With gravity
                        // (0, -9.81) it stops rising after about 0.31 s and falls for the rest of
                        // its 1 s. The -40 spin still gets a random sign.
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_head:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0, 1.5f);
                            gravityScale = 0.5f;
                            rotationSpeed = -40f;
                            lifeMin = 1f;
                            lifeMax = 1f;
                            lightOn = true;
                            break;
                        }
                        // Thrown up and right at (0.5, 3.5) under gravity 0.5 for 3 s; the -30
                        // spin also gets a random sign.
                        case TypeOfEffect.Part_boss_skeleton_twin_mage_death:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0.5f, 3.5f);
                            gravityScale = 0.5f;
                            rotationSpeed = -30f;
                            lifeMin = 3f;
                            lifeMax = 3f;
                            lightOn = true;
                            break;
                        }
                        // Spellbook particles keep caller velocity, spin at 500 and ignore scene
                        // light.
                        case TypeOfEffect.Spellbook_effect_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Spellbook_effect_medium:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = false;
                            break;
                        }
                        case TypeOfEffect.Part_bone_particle:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bone_particle_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        // Vampire and bat pieces fall under gravity 0.5 with scene light. Heads
                        // spin at 250 and flesh at 400, and each frozen variant matches its plain
                        // one.
                        case TypeOfEffect.Part_vampire_head:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_head:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_head_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_vampire_flesh_small:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_vampire_flesh_small_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_vampire_flesh_big:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_vampire_flesh_big_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_flesh:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_flesh_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_bloody_head:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_bloody_head_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_bloody_flesh:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_bat_bloody_flesh_frozen:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            lifeMin = 0.45f;
                            lifeMax = 0.55f;
                            randomRotation = true;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_bone_lord_back:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 3f;
                            lifeMax = 3f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_bone_lord_left:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_bone_lord_right:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Explode_boss_bone_lord:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 1.5f;
                            lifeMax = 1.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_mage_back:
                        {
                            spriteFrontName = effectType.ToString();
                            moveSpeed = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            lifeMin = 3f;
                            lifeMax = 3f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_mage_left:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        case TypeOfEffect.Part_boss_skeleton_twin_mage_right:
                        {
                            spriteBackName = effectType.ToString();
                            moveSpeed = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            lifeMin = 4.5f;
                            lifeMax = 4.5f;
                            lightOn = true;
                            break;
                        }
                        // A type with no case logs an error and continues with empty names and
                        // zero life. Both children are hidden, and Update retires the object on
                        // its next frame.
                        default:
                        {
                            DebugLogger.LogError("No presets found for effect \"" + effectType.ToString() + "\"");
                            break;
                        }
                    }

                    // The enum name is lowercased to form the sprite name, so Part_giant_coin asks
                    // SetSprite for part_giant_coin.
                    spriteFrontName = spriteFrontName.ToLower();
                    spriteBackName = spriteBackName.ToLower();
                    var effectComp = effect.GetComponent<Effect>();
                    // The pooled prefab needs both Sprite_Front and Sprite_Back children, because
                    // they are used here without a null check.
                    var spriteComp = effect.transform.Find("Sprite_Front");
                    // A non-empty name shows the front child with that sprite. Otherwise the child
                    // is hidden, so a sprite from the object's previous use doesn't stay visible.
                    if (spriteFrontName != String.Empty)
                    {
                        // The size check below reads CurrentSprite after SetSprite, so it measures
                        // the sprite just chosen.
                        spriteComp.GetComponent<tk2dSprite>().SetSprite(spriteFrontName);

                        float shiftX = 0f;
                        float shiftY = 0f;
                        var spriteTexture = spriteComp.GetComponent<tk2dSprite>().CurrentSprite;
                        // Odd region sizes above 2 get the offset on that axis; a region 15 wide
                        // and 16 high is shifted on x only.
                        if (spriteTexture.regionW > 2 && spriteTexture.regionW % 2 == 1)
                        {
                            shiftX = ShiftForOddSprites;
                        }
                        if (spriteTexture.regionH > 2 && spriteTexture.regionH % 2 == 1)
                        {
                            shiftY = ShiftForOddSprites;
                        }

                        // The child's local z carries the depth, so callers order front and back
                        // layers through zFront and zBack.
                        spriteComp.localPosition = new Vector3(shiftX, shiftY, zFront);

                        // size scales the sprite child, not the root, so the root's movement and
                        // spin are unaffected by it.
                        spriteComp.localScale = size;
                        spriteComp.gameObject.SetActive(true);
                    }
                    else
                    {
                        spriteComp.gameObject.SetActive(false);
                    }

                    // Same steps for the back child, using zBack.
                    spriteComp = effect.transform.Find("Sprite_Back");
                    if (spriteBackName != String.Empty)
                    {
                        spriteComp.GetComponent<tk2dSprite>().SetSprite(spriteBackName);

                        float shiftX = 0f;
                        float shiftY = 0f;
                        var spriteTexture = spriteComp.GetComponent<tk2dSprite>().CurrentSprite;
                        if (spriteTexture.regionW > 2 && spriteTexture.regionW % 2 == 1)
                        {
                            shiftX = ShiftForOddSprites;
                        }
                        if (spriteTexture.regionH > 2 && spriteTexture.regionH % 2 == 1)
                        {
                            shiftY = ShiftForOddSprites;
                        }

                        spriteComp.localPosition = new Vector3(shiftX, shiftY, zBack);

                        spriteComp.localScale = size;
                        spriteComp.gameObject.SetActive(true);
                    }
                    else
                    {
                        spriteComp.gameObject.SetActive(false);
                    }

                    effectComp._velocity = moveSpeed;
                    // Frozen comes from the caller rather than the preset, so any pooled type can
                    // be tinted icy; the _frozen presets don't set it themselves.
                    effectComp.Frozen = frozen;
                    effectComp.GravityScale = gravityScale;
                    // Random.Range with int bounds excludes the max and returns 0 or 1. (0 - 0.5)
                    // × 2 = -1 and (1 - 0.5) × 2 = 1, which gives a random spin direction with the
                    // preset's magnitude.
                    effectComp.RotationSpeed = rotationSpeed * ((Random.Range(0, 2) - 0.5f)*2);

                    // Float Random.Range includes both ends, so for Part_fire the life falls
                    // between 0.45 and 0.55 s.
                    effectComp._maxLife = Random.Range(lifeMin, lifeMax);
                    // life scales only the starting remaining time. With _maxLife 0.5 and life
                    // 0.5, _life is 0.25, so the effect starts at alpha 0.5 and vanishes after
                    // 0.25 s. A life of 0 or less retires it on the next Update.
                    effectComp._life = effectComp._maxLife*life;
                    effectComp._effectType = effectType;
                    if (randomRotation)
                    {
                        // Random.Range(0, 360) with int bounds yields 0 to 359 whole degrees,
                        // added to the zero rotation set above.
                        effect.transform.Rotate(0f, 0f, Random.Range(0, 360));
                    }
                    // Both flags are reassigned on every spawn, because a pooled object still
                    // holds the flags from its previous type.
                    effectComp.LightOn = lightOn;
                    effectComp.UseWallColor = useWallColor;
                    // Activation comes after every field is set, so the first Update sees the new
                    // life, velocity and flags.
                    effect.SetActive(true);
                    // Registered in Main.Effects; RemoveEffect takes it out again.
                    Main.Effects.Add(effect);
                }
            }
            else
            {
                // Special effects load their own prefab by name, so Thunderstorm loads
                // Effects/Special_Effects/Effect_Thunderstorm. position, size, zFront and zBack
                // aren't applied on this path.
                var effect = Instantiate(Resources.Load("Effects/Special_Effects/Effect_" + effectType)) as GameObject;
                effect.transform.parent = Main.EffectsParent.transform;
                // The type is set before the prefab's first Update, so ChangeColor takes the
                // Thunderstorm branch.
                effect.GetComponent<Effect>()._effectType = effectType;
                Main.Effects.Add(effect);

                var effectComp = effect.GetComponent<Effect>();

                // IsSpecialEffect admits only Thunderstorm, so this branch always applies: the
                // storm doesn't move or spin and lives 0.25 s.
                if (effectType == TypeOfEffect.Thunderstorm)
                {
                    moveSpeed = new Vector2(0, 0);
                    gravityScale = 0f;
                    rotationSpeed = 0f;
                    lifeMin = ThunderstormLife;
                    lifeMax = ThunderstormLife;
                    lightOn = true;
                }

                effectComp._velocity = moveSpeed;
                effectComp.Frozen = frozen;
                effectComp.GravityScale = gravityScale;
                effectComp.RotationSpeed = rotationSpeed * ((Random.Range(0, 2) - 0.5f) * 2);

                effectComp._maxLife = Random.Range(lifeMin, lifeMax);
                // Starts at full life; the life argument isn't applied on this path.
                effectComp._life = effectComp._maxLife;
                effectComp._effectType = effectType;
                if (randomRotation)
                {
                    effect.transform.Rotate(0f, 0f, Random.Range(0, 360));
                }
                effectComp.LightOn = lightOn;
                effectComp.UseWallColor = useWallColor;
            }
        }

        /// <summary>
        /// Decides between pooled and instantiated handling in AddEffect, RemoveEffect and
        /// ChangeColor. A type added here must have a prefab named Effect_ followed by the enum
        /// name under Effects/Special_Effects. It also needs settings in the special branch of
        /// AddEffect, or it gets zero life.
        /// </summary>
        private static bool IsSpecialEffect(TypeOfEffect effectType)
        {
            if (effectType == TypeOfEffect.Thunderstorm)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks one entry of effectsList with equal odds: a uniform value in 0..1 selects index i
        /// when it is at most (i + 1) / n. With n = 4 and random 0.3, index 0 fails (0.3 &gt; 0.25)
        /// and index 1 passes (0.3 ≤ 0.5). Duplicate entries raise that type's odds. An empty array
        /// throws IndexOutOfRangeException at the final lookup, and a null array throws
        /// NullReferenceException.
        /// </summary>
        public static TypeOfEffect ChooseRandomEffect(TypeOfEffect[] effectsList)
        {
            int effectsCount = effectsList.Length;
            int choosenIndex = 0;

            // Float Random.Range can return exactly 1, which the last-index rule also covers.
            float random = Random.Range(0f, 1f);
            for (int i = 0; i < effectsCount; i++)
            {
                // The last index is taken outright, so rounding in the division can never leave
                // the loop without a choice.
                if (i == effectsCount - 1)
                {
                    choosenIndex = i;
                    break;
                }

                // Multiplying by 1f forces float division; with integer division every threshold
                // but the last would be 0.
                if (random <= (1f * (1 + i)) / effectsCount)
                {
                    choosenIndex = i;
                    break;
                }
            }

            return effectsList[choosenIndex];
        }
    }
}
