/*
 * A spell object that flies, explodes and deals damage, with its numbers scaled by the saved
 * upgrade levels. Awake reads those levels once and rewrites Damage, Penetration, SplashDamage,
 * Freeze and SplashFreeze in place, and it resizes the Acidcloud body and the splash child. Throw
 * launches the spell and enables its collider. Update spins the spell, emits fly particles on a
 * timer and drops inactive monsters from ExplodeMonsters. Other code fills ExplodeMonsters and
 * DamagedMonsters and calls the splash, explosion and removal methods, which read these lists and
 * the shared Main and Player state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts {

    public class Spell : MonoBehaviour {

        public enum TypesOfSpell { Fireball, Pyroblast, Frostblast, Thunderstorm, Windflaw, Acidcloud, None }
        public enum Elements { None, Fire, Freeze, Air, Lightning, Acid }
        public const int UltimatesCount = 5;

        /// <summary>
        /// Multiplied by the unit direction vector in Throw, so it is the launch speed in world
        /// units per second.
        /// </summary>
        public float Speed = 1;
        public bool Projectile = true; // By default projectile, castable on screen spell

        [FormerlySerializedAs("TypeOfSpell")] public TypesOfSpell TypeOfSpell;
        public float Damage;
        public float Penetration;
        public float Freeze;
        [FormerlySerializedAs("Splash_damage")] public float SplashDamage;
        [FormerlySerializedAs("Splash_freeze")] public float SplashFreeze;
        public float Push;
        public float Acid;
        public bool Unfreeze;

        [FormerlySerializedAs("Hit_monsters")] public bool HitMonsters = true;
        [FormerlySerializedAs("Rotation_speed")] public float RotationSpeed;

        [FormerlySerializedAs("Fly_effects")] public Effect.TypeOfEffect[] FlyEffects;
        [FormerlySerializedAs("Fly_effects_max_speed")] public float FlyEffectsMaxSpeed;
        [FormerlySerializedAs("Fly_effects_min_speed")] public float FlyEffectsMinSpeed;
        [FormerlySerializedAs("Spawn_effect_time")] public float SpawnEffectTime;
        /// <summary>
        /// Countdown in seconds to the next fly particle. It starts at 0, so the first particle
        /// appears on the first Update.
        /// </summary>
        float _spawnFlyEffect;

        [FormerlySerializedAs("Explode_effects")] public Effect.TypeOfEffect[] ExplodeEffects;
        [FormerlySerializedAs("Explode_effects_count")] public int[] ExplodeEffectsCount;
        [FormerlySerializedAs("Explode_effects_max_speed")] public float ExplodeEffectsMaxSpeed;
        [FormerlySerializedAs("Explode_effects_min_speed")] public float ExplodeEffectsMinSpeed;
        [FormerlySerializedAs("Explode_kinematic_effects_count")] public int[] ExplodeKinematicEffectsCount;
        [FormerlySerializedAs("Explode_kinematic_effects")] public Effect.TypeOfEffect[] ExplodeKinematicEffects;
        /// <summary>
        /// Monsters inside the explosion area. DealSplashDamage and DealSplashFreeze read it, and
        /// Update removes entries whose GameObject has gone inactive.
        /// </summary>
        public List<GameObject> ExplodeMonsters = new List<GameObject>();

        [FormerlySerializedAs("Cast_effects")] public Effect.TypeOfEffect[] CastEffects;
        [FormerlySerializedAs("Cast_effects_count")] public int[] CastEffectsCount;
        [FormerlySerializedAs("Cast_effects_max_speed")] public float CastEffectsMaxSpeed;
        [FormerlySerializedAs("Cast_effects_min_speed")] public float CastEffectsMinSpeed;

        [FormerlySerializedAs("Cast_start_sound")] public AudioClip[] CastStartSound;
        [FormerlySerializedAs("Throw_sound")] public AudioClip[] ThrowSound;
        [FormerlySerializedAs("Hit_sound")] public AudioClip[] HitSound;

        /// <summary>
        /// Monsters already hit. For projectile spells, MonsterCanBeDamagedByThisSpell checks this
        /// list so each monster is hit at most once.
        /// </summary>
        public List<GameObject> DamagedMonsters = new List<GameObject>();
        [HideInInspector] public bool HitPerformed; // True if this spell already hits something from it's damaged monsters list
        [HideInInspector] public bool Destroyed; // True if this spell has been already destroyed. Onland spell could be destroyed before onland animation has been finished, so we check if spell is onland and destroyed for 0s stun for hold-to-use spells

        Transform _transform;
        Rigidbody2D _rigidbody;
        const float TutorialColliderlessSpellEffectsTransparency = 0.3f;
        static readonly Color _tutorialColliderlessSpellColor = new Color(1, 1, 1, 0.3f); // Spell transparency if there is no monster collider

        float UpgradedDamage(float damage) {
            // Increasing spell damage based on upgrades
            return DamageAfterUpgrades(damage, ElementBySpell(TypeOfSpell));
        }

        /// <summary>
        /// Applies the general magic upgrade and then the element's own upgrade as two separate
        /// multipliers. For example, damage 10 with a magic effect of 0.2 and a fire effect of 0.5
        /// gives 10 × 1.2 = 12, then 12 × 1.5 = 18. Elements.None keeps the element factor at 1, so
        /// only the magic upgrade applies.
        /// </summary>
        public static float DamageAfterUpgrades(float damage, Elements damageElement) {
            var newDamage = 0f;
            var upgradeSpecificElement = 1d;
            switch (damageElement) {
                case Elements.Fire:
                    upgradeSpecificElement = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Fire_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Fire_damage]);
                    break;
                case Elements.Freeze:
                    upgradeSpecificElement = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Freeze_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Freeze_damage]);
                    break;
                case Elements.Lightning:
                    upgradeSpecificElement = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Lightning_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Lightning_damage]);
                    break;
                case Elements.Acid:
                    upgradeSpecificElement = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acid_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acid_damage]);
                    break;
                case Elements.Air:
                    upgradeSpecificElement = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Air_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Air_damage]);
                    break;
            }
            var upgradeGeneralMagic = 1d + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Magic_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Magic_damage]);
            newDamage = (float)(damage * upgradeGeneralMagic);
            newDamage = (float)(newDamage * upgradeSpecificElement);
            return newDamage;
        }

        /// <summary>
        /// Adds the Freeze_time upgrade as a flat number of seconds, not a multiplier. For example,
        /// 2 s with an effect of 0.5 gives 2.5 s. A value of 0 or less comes back unchanged, so a
        /// spell that doesn't freeze never gains a freeze.
        /// </summary>
        float UpgradedFreezeTime(float freezeTime) {
            // Increasing freeze time based on upgrades
            var newFreezeTime = freezeTime;
            if (newFreezeTime > 0) {
                newFreezeTime = (float)(freezeTime + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Freeze_time, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Freeze_time]));
            }
            return newFreezeTime;
        }

        /// <summary>
        /// Only Pyroblast and Frostblast can get a multiplier other than 1. The "Explode_Radius"
        /// child is looked up only in that case, so those prefabs must have that child whenever
        /// their upgrade effect is non-zero.
        /// </summary>
        void ResizeSplashRadius() {
            var radiusMultiplier = 1d;
            switch (TypeOfSpell) {
                case TypesOfSpell.Pyroblast:
                    {
                        radiusMultiplier += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Pyroblast_radius, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Pyroblast_radius]);
                        break;
                    }
                case TypesOfSpell.Frostblast:
                    {
                        radiusMultiplier += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_radius, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Frostblast_radius]);
                        break;
                    }
            }
            // With no upgrade the prefab's authored scale stays as it is, instead of being reset
            // to one.
            if (radiusMultiplier != 1) {
                _transform.Find("Explode_Radius").localScale = Vector3.one * (float)radiusMultiplier;
            }
        }

        void ResizeSpellRadius() {
            var radiusMultiplier = 1d;
            switch (TypeOfSpell) {
                case TypesOfSpell.Acidcloud:
                    {
                        radiusMultiplier += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_radius, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acidcloud_radius]);
                        break;
                    }
            }
            // Scales the whole spell object, not a child, so an upgraded Acidcloud covers a larger
            // area.
            if (radiusMultiplier != 1) {
                _transform.localScale = Vector3.one * (float)radiusMultiplier;
            }
        }

        /// <summary>
        /// Both resize methods use _transform, so it has to be assigned before they run. The stat
        /// fields are overwritten with their upgraded values, so any code that reads them after
        /// Awake sees the final numbers.
        /// </summary>
        void Awake() {
            // Damage increasing based on upgrades
            _transform = transform;
            _rigidbody = _transform.GetComponent<Rigidbody2D>();

            // Upgrade individual damages and freeze times
            Damage = UpgradedDamage(Damage);
            // A spell keeps its penetration only if the Penetration upgrade has an effect. It is
            // then scaled like damage by the element and magic upgrades; otherwise it is zeroed.
            if (Penetration > 0) {
                if (Upgrades.UpgradeEffect(Upgrades.UpgradeType.Penetration, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Penetration]) > 0) {
                    Penetration = UpgradedDamage(Penetration);
                } else {
                    Penetration = 0;
                }
            }
            SplashDamage = UpgradedDamage(SplashDamage);
            ResizeSpellRadius();
            ResizeSplashRadius();
            Freeze = UpgradedFreezeTime(Freeze);
            SplashFreeze = UpgradedFreezeTime(SplashFreeze);
        }

        void Update() {
            _transform.Rotate(0, 0, RotationSpeed * Time.deltaTime);
            if (FlyEffects.Length > 0) { // If we have fly effects let's spawn them
                _spawnFlyEffect -= Time.deltaTime;
                if (_spawnFlyEffect <= 0) {
                    // Adds the interval instead of resetting the timer, so leftover time carries
                    // into the next wait and the average rate stays at one particle per
                    // SpawnEffectTime. At most one particle is spawned per frame.
                    _spawnFlyEffect += SpawnEffectTime;
                    var speed = UnityEngine.Random.Range(FlyEffectsMinSpeed, FlyEffectsMaxSpeed);
                    // A random angle in radians over the full circle. Combined with the random
                    // speed, particles scatter in every direction.
                    var direction = UnityEngine.Random.Range(0, Mathf.PI * 2);
                    var moveSpeed = new Vector2(speed * Mathf.Cos(direction), speed * Mathf.Sin(direction));
                    var transparency = 1f;
                    // spell with no projectile (e.g. freeze to click) in tutorial level is transparent
                    if (!HitMonsters) {
                        transparency = TutorialColliderlessSpellEffectsTransparency;
                    }
                    Effect.AddEffect(_transform.position, Vector3.one, Effect.ChooseRandomEffect(FlyEffects), false, moveSpeed, -110, -90, transparency);
                }
            }

            // Removing monsters those are exploded but not here anymore
            for (var i = 0; i < ExplodeMonsters.Count; i++) {
                if (!ExplodeMonsters[i].activeSelf) {
                    ExplodeMonsters.Remove(ExplodeMonsters[i]);
                    i--;
                }
            }
        }

        public void CreateCastEffects() {
            // CastEffectsCount[i] is how many particles of type CastEffects[i] to spawn, so
            // CastEffects needs at least as many entries as CastEffectsCount.
            for (var i = 0; i < CastEffectsCount.Length; i++) {
                var count = CastEffectsCount[i];
                for (var j = 0; j < count; j++) {
                    var speed = UnityEngine.Random.Range(CastEffectsMinSpeed, CastEffectsMaxSpeed);
                    var direction = UnityEngine.Random.Range(0, Mathf.PI * 2);
                    var moveSpeed = new Vector2(speed * Mathf.Cos(direction), speed * Mathf.Sin(direction));
                    Effect.AddEffect(_transform.position, Vector3.one, CastEffects[i], false, moveSpeed, -110, -90);
                }
            }
        }

        /// <summary>
        /// Picks one clip at random. The integer overload of Random.Range excludes its upper bound,
        /// so the index stays within the array. An empty array plays nothing.
        /// </summary>
        static void Play_Sound(AudioClip[] sound) {
            if (sound.Length > 0) {
                var soundNumber = UnityEngine.Random.Range(0, sound.Length);
                Sound.PlaySound(sound[soundNumber]);
            }
        }

        /// <summary>
        /// The angle is in radians. The collider is enabled only here, so before it is thrown the
        /// spell cannot register hits.
        /// </summary>
        public void Throw(float angle) {
            // Disabling start animation sound sources
            _transform.GetComponent<AudioSource>().enabled = false;

            _rigidbody.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Speed;
            // In the tutorial level, during the listed steps, these spells are made unable to hit
            // monsters and are drawn semi-transparent.
            if (Main.CurrentLevel == 0) {
                // Spell has no target to hit
                if ((TypeOfSpell == TypesOfSpell.Fireball && (Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow ||
                                                              Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice ||
                                                              Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow)) ||
                    (TypeOfSpell == TypesOfSpell.Pyroblast && Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow)) {
                    HitMonsters = false;
                    _transform.Find("Sprite").GetComponent<tk2dSprite>().color = _tutorialColliderlessSpellColor;
                }
            }
            _transform.GetComponent<CircleCollider2D>().enabled = true;
            Play_Sound(ThrowSound);
        }

        public void DealSplashDamage() {
            if (SplashDamage > 0) {
                for (var i = 0; i < ExplodeMonsters.Count; i++) {
                    // Entries can be null because only a destroyed object compares equal to null
                    // here. Those entries are skipped and the rest still take damage.
                    if (ExplodeMonsters[i] != null) {
                        ExplodeMonsters[i].GetComponent<Monster>().DealDamage(SplashDamage, TypeOfSpell, Unfreeze, false);
                    }
                }
            }
        }

        public void DealSplashFreeze() { // Thunder storm's freeze to click
            if (SplashFreeze > 0) {
                for (var i = 0; i < ExplodeMonsters.Count; i++) {
                    if (ExplodeMonsters[i] != null) {
                        ExplodeMonsters[i].GetComponent<Monster>().DealFreeze(SplashFreeze);
                    }
                }
            }
        }

        /// <summary>
        /// Scales particle speed by the splash child's x scale, so an upgraded radius throws debris
        /// further. With scale 1.5 and a speed range of 1 to 2, speeds fall between 1.5 and 3. The
        /// kinematic effects are still, and they take the whole radius scale as their size.
        /// </summary>
        public void ExplodeSpellAmination() {
            var explodeRadius = Vector3.one;
            if (_transform.Find("Explode_Radius") != null) {
                explodeRadius = _transform.Find("Explode_Radius").localScale;
            }
            for (var i = 0; i < ExplodeEffectsCount.Length; i++) {
                var count = ExplodeEffectsCount[i];
                for (var j = 0; j < count; j++) {
                    var speed = UnityEngine.Random.Range(ExplodeEffectsMinSpeed, ExplodeEffectsMaxSpeed) * explodeRadius.x;
                    var direction = UnityEngine.Random.Range(0, Mathf.PI * 2);
                    var moveSpeed = new Vector2(speed * Mathf.Cos(direction), speed * Mathf.Sin(direction));
                    Effect.AddEffect(_transform.position, Vector3.one, ExplodeEffects[i], false, moveSpeed, -35, -25);
                }
            }
            for (var i = 0; i < ExplodeKinematicEffectsCount.Length; i++) {
                var count = ExplodeKinematicEffectsCount[i];
                for (var j = 0; j < count; j++) {
                    Effect.AddEffect(_transform.position, explodeRadius, ExplodeKinematicEffects[i], false, new Vector2(0, 0), -110, -90);
                }
            }
        }

        public void ExplodeSpellSound() {
            Play_Sound(HitSound);
        }

        public void CancelSpell() {
            gameObject.GetComponent<AudioSource>().enabled = false; // Disabling sounds
            RemoveFromGame();
        }

        /// <summary>
        /// Destroyed is set first, for code that checks it. If the player is still holding this
        /// spell, the cast and ultimate flags are cleared and the held reference is released, so
        /// the player is not left pointing at a trashed object.
        /// </summary>
        public void RemoveFromGame() {
            Destroyed = true;
            if (Player.SpellIsBeingCasted && Player.CatchedSpell == gameObject) {
                Player.SpellIsBeingCasted = false;
                Player.UltimateIsBeingCasted = false;
                Player.CatchedSpell = null;
            }
            Main.Spells.Remove(gameObject);
            Main.AddToTrash(gameObject);
        }

        public void RememberMonster(GameObject damagedMonster) {
            DamagedMonsters.Add(damagedMonster);
        }

        /// <summary>
        /// Non-projectile spells always return true and so can hit the same monster again.
        /// Projectiles are refused for any monster already in DamagedMonsters, found by a linear
        /// scan.
        /// </summary>
        public bool MonsterCanBeDamagedByThisSpell(GameObject monster) {
            var can = true;
            if (Projectile) {
                for (var i = 0; i < DamagedMonsters.Count; i++) {
                    if (monster == DamagedMonsters[i]) {
                        can = false;
                        break;
                    }
                }
            }
            return can;
        }

        /// <summary>
        /// Both Fireball and Pyroblast map to Fire. None, and any other value, maps to
        /// Elements.None, which DamageAfterUpgrades treats as having no element bonus.
        /// </summary>
        public static Elements ElementBySpell(TypesOfSpell spell) {
            switch (spell) {
                case TypesOfSpell.Fireball:
                    return Elements.Fire;
                case TypesOfSpell.Pyroblast:
                    return Elements.Fire;
                case TypesOfSpell.Frostblast:
                    return Elements.Freeze;
                case TypesOfSpell.Windflaw:
                    return Elements.Air;
                case TypesOfSpell.Thunderstorm:
                    return Elements.Lightning;
                case TypesOfSpell.Acidcloud:
                    return Elements.Acid;
                default:
                    return Elements.None;
            }
        }

        /// <summary>
        /// A spell that ends without HitPerformed set marks the level's spell-missed flag and asks
        /// Main to re-evaluate the Perfect_aiming objective.
        /// </summary>
        public void CheckForMiss() {
            if (!HitPerformed) {
                Main.ObjectiveSpellMissed = true;
                Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Perfect_aiming);
            }
        }

    }

}
