/*
 * Runs one enemy on the field. LevelGeneration creates it and calls Spawn, which applies the
 * level's bonuses and upgrades. After that, Update counts down its timers (arrival lifetime,
 * freeze, regeneration, magic shield, finishing animation) and runs its own spell cycle, and
 * FixedUpdate walks it down the screen, or moves a boss between its Boss.SpecialPositions. Spell
 * colliders reach it through OnTriggerEnter2D and OnTriggerStay2D, then HitBySpell, then
 * DealDamage, which scales the damage and on a kill pays the rewards in Die before Kill and
 * RemoveFromGame take it out of Main.Monsters. Main also holds the shared bone shield carrier and
 * parts, the combo and the objective counters that this class updates, and setting _dead stops
 * every timer, move and hit.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Monster : MonoBehaviour
    {
        /// <summary>
        /// Each value is cast to int to index the MonsterClassification tables, so the order of
        /// these members matters to GetMonsterTier and GetMonsterClasses.
        /// </summary>
        public enum TypeOfMonster
        {
            None,
            Skeleton_warrior,
            Skeleton_runner,
            Skeleton_heavy,
            Skeleton_wizard_purple,
            Vampire_common,
            Ooze_skull,
            Ghost_wight,
            Ghost_banshee,
            Summoned_skeleton_runner,
            Tutorial_skeleton_warrior,
            Tutorial_skeleton_runner,
            Tutorial_skeleton_warrior_moving,
            Tutorial_skeleton_runner_moving,
            Projectile_throwing_axe,
            Projectile_throwing_axe_powered,
            Projectile_throwing_skull,
            Projectile_throwing_bone,
            Boss_skull,
            Boss_skeleton_twin_warrior,
            Boss_skeleton_twin_mage,
            Boss_bone_wall,
            Boss_vampire_antient,
            Boss_bone_lord
        }

        /// <summary>
        /// What DealDamage returns. Ignored means the monster was dead or immortal, the damage was
        /// not positive, or its magic shield took the hit. HealthDown means it survived. Killed
        /// means Die has already run.
        /// </summary>
        public enum StateAfterDamage { Ignored, HealthDown, Killed }

        /// <summary>
        /// Triggers count as spell hits only when their object is on this layer, both on entering
        /// and while staying.
        /// </summary>
        private const int SpellsLayer = 8;
        /// <summary>
        /// MakeMortal moves a monster onto this layer. HitBySpell and DealDamage refuse a monster
        /// on ImmortalLayer before doing anything else, and ChangeColor draws it at half alpha.
        /// </summary>
        private const int MortalLayer = 9;
        private const int ImmortalLayer = 12;               // dispellable monsters: spells pass through them until the dispel border

        private const float SpeedVariation = 0.1f;          // single monsters walk up to 10% faster or slower; groups keep their formation
        private const float FrozenSpeedScale = 0.3f;        // a frozen monster keeps 30% of its speed
        private const float PushDeceleration = 10f;         // world units per second^2
        private const float AcidTickTime = 0.25f;           // acid burns in ticks, so that Balance.MinDamage does not apply every physics step
        private const float MagicShieldTime = 1f;
        private const float GhostDodgeDistance = 0.6f;
        private const float BansheeDodgeDistance = 1.2f;
        private const float BatSpeedScale = 2f;             // a vampire turned into a bat flies twice as fast
        private const float FinishingAnimationTime = 0.5f;
        private const float LifetimeMinScale = 0.25f;       // size of a thrown or summoned monster at the start of its lifetime
        private const float ThrowShiftY = 0.4f;             // thrown projectiles appear this much under the thrower
        private const float ThrowBurstInterval = 0.45f;
        private const float BoneWallThrowHalfWidth = 2.5f;
        private const float BossArrivalDistance = 0.05f;
        private const float ImmortalTransparency = 0.5f;
        private const float SpellbookDropChance = 0.01f;    // per killed monster, once per level at most
        private const float DeathEffectMinSpeed = 1f;
        private const float DeathEffectMaxSpeed = 2.5f;

        /// <summary>
        /// ChangeColor multiplies the castle light by this color channel by channel, so under white
        /// light a frozen monster is drawn at (0.5, 0.75, 1): red and green are dimmed and blue is
        /// kept.
        /// </summary>
        private static readonly Color FrozenColor = new Color(0.5f, 0.75f, 1f);

        // Prefab data (set on the Monsters/<TypeOfMonster> prefab)
        public TypeOfMonster MonsterType;
        public int Tier = -1;                                   // first actual level number the monster appears on; -1: never in random waves
        /// <summary>
        /// Awake reads this through IsBoss, so it has to be set on the prefab. Setting it in Spawn
        /// would come too late to find the Boss component.
        /// </summary>
        public MonsterClassification.MonsterClass[] Class = new MonsterClassification.MonsterClass[0];
        /// <summary>
        /// Spawn scales both values by the level's health bonus. DealDamage sets Health to 0 on a
        /// kill, and regeneration caps it at MaxHealth.
        /// </summary>
        public float Health;
        public float MaxHealth;
        public float AttackDamage;                              // damage to the fort's wall
        public int Gold;                                        // gold for the kill before the level's scales
        public float Lifetime;                                  // while above 0 the monster is still arriving (thrown, summoned): the wall and the borders ignore it
        public float[] WalkingParameters = { 0f };              // [0] speed down the screen in world units per second, [1] sway amplitude (world units), [2] sway frequency (Hz)
        /// <summary>
        /// SpellChargesCooldown counts down in UpdateSpellCasting. It is set back to
        /// SpellChargesMaxCooldown whenever a spell starts, a shield is raised or a dodge is used,
        /// and CanCastSpell passes only once it is at or below 0.
        /// </summary>
        public MonsterSpell.SpellType SpellType;
        public float SpellChargesMaxCooldown;
        public float SpellChargesCooldown;
        public float CastingTime;                               // the monster stands and plays CastAnimation this long before the spell works
        public string MainAnimation = "move";
        public string CastAnimation = "cast";
        public string FinishingAnimation = string.Empty;
        /// <summary>
        /// ChangeStates reads and clears this flag, then plays FinishingAnimation for
        /// FinishingAnimationTime before Update returns the monster to MainAnimation.
        /// </summary>
        public bool StartPlayingFinishingAnimation;

        /// <summary>
        /// Cached in Awake. Every position read and write in this class goes through it.
        /// </summary>
        public Transform _transform;
        /// <summary>
        /// Both are written in every FixedUpdate, even for dead monsters and shield bones: Previous
        /// is the position before the step and Current the position after it.
        /// </summary>
        public Vector3 CurrentFixedPosition;
        public Vector3 PreviousFixedPosition;

        private tk2dSprite _sprite;
        private tk2dSpriteAnimator _animator;
        private Boss _boss;
        private bool _dead;
        /// <summary>
        /// _speedScale holds the level's speed bonus times the per-monster random factor and is set
        /// once in Spawn. _formSpeedScale changes only with the vampire forms. CurrentSpeed
        /// multiplies the walking speed by both.
        /// </summary>
        private float _speedScale = 1f;
        private float _formSpeedScale = 1f;
        /// <summary>
        /// The sway clock. Single monsters start it at a random point between 0 and 10 s and group
        /// members all start at 0, so a group sways in step.
        /// </summary>
        private float _swayTime;
        /// <summary>
        /// Upward speed from a push, in world units per second. Move adds it to the step and lowers
        /// it toward 0.
        /// </summary>
        private float _pushSpeed;
        /// <summary>
        /// Seconds of freeze left. Anything above 0 counts as frozen throughout this class: slower
        /// walk and sway, no spell cycle, blue tint.
        /// </summary>
        private float _freezeTime;
        /// <summary>
        /// While this is above 0 the monster is casting. CurrentSpeed returns 0, so it stands
        /// still.
        /// </summary>
        private float _castingTimeLeft;
        private float _finishingAnimationTimeLeft;
        private float _magicShieldTimeLeft;
        /// <summary>
        /// Shared by every acid cloud the monster stands in. It starts at 0, so the first physics
        /// step inside a cloud burns at once.
        /// </summary>
        private float _acidTickTimeLeft;
        /// <summary>
        /// Lifetime as it was at Spawn. UpdateLifetime divides by it to grow a resizing monster.
        /// </summary>
        private float _startLifetime;
        /// <summary>
        /// Starts at the spawn x, so a boss's first patrol point is where it came down. After that
        /// it names the side of the battle line the boss is walking to.
        /// </summary>
        private float _patrolX;

        // UNITY MESSAGES

        private void Awake()
        {
            // The prefab needs a child named Sprite that carries both tk2d components. ChangeColor
            // uses _sprite without a check, while PlayAnimation checks _animator for null.
            _transform = transform;
            _sprite = _transform.Find("Sprite").GetComponent<tk2dSprite>();
            _animator = _transform.Find("Sprite").GetComponent<tk2dSpriteAnimator>();
            // _boss stays null for ordinary monsters. Move and Kill use that to choose between
            // boss and ordinary behaviour.
            if (IsBoss())
            {
                _boss = GetComponent<Boss>();
            }
        }

        private void Update()
        {
            // A dead monster has already been handed to Main.AddToTrash. Returning here stops
            // every timer, so it cannot cast, regenerate or change animation.
            if (_dead)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            // Lifetime and freeze are counted down before the spell cycle, so a monster that
            // finishes arriving or thaws in this frame can already move its spell cycle forward in
            // the same frame.
            UpdateLifetime(deltaTime);
            UpdateFreeze(deltaTime);
            UpdateRegeneration(deltaTime);

            // CreateMagicShield starts this countdown. While it is above 0, DealDamage refuses all
            // damage, and when it runs out the shield child is hidden.
            if (_magicShieldTimeLeft > 0f)
            {
                _magicShieldTimeLeft -= deltaTime;
                if (_magicShieldTimeLeft <= 0f)
                {
                    ShowMagicShield(false);
                }
            }

            // When a finishing animation started by ChangeStates runs out, the monster goes back
            // to MainAnimation. ChangeForm or the boss may have changed MainAnimation in the
            // meantime.
            if (_finishingAnimationTimeLeft > 0f)
            {
                _finishingAnimationTimeLeft -= deltaTime;
                if (_finishingAnimationTimeLeft <= 0f)
                {
                    PlayAnimation(MainAnimation);
                }
            }

            UpdateSpellCasting(deltaTime);
        }

        private void FixedUpdate()
        {
            // Saved before the move, so Previous and Current always span this physics step.
            PreviousFixedPosition = CurrentFixedPosition;
            if (!_dead && !Main.CurrentBoneShieldParts.Contains(this)) // the bones of the shield are moved by Main around their carrier
            {
                // Move is given the fixed step, so speeds are in world units per second of game
                // time.
                Move(Time.fixedDeltaTime);
            }
            CurrentFixedPosition = _transform.position;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // An entry is one hit. Damage over time from acid is handled in OnTriggerStay2D.
            if (other.gameObject.layer == SpellsLayer)
            {
                HitBySpell(other.gameObject.GetComponent<Spell>());
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.layer == SpellsLayer)
            {
                Spell spell = other.gameObject.GetComponent<Spell>();
                // Only a live acid cloud that still hits monsters burns. The immortal layer is not
                // checked here, because DealDamage ignores immortal monsters anyway.
                if (spell.Acid > 0f && spell.HitMonsters && !spell.Destroyed)
                {
                    // The leftover carries over so the average stays one tick per 0.25 s. With a
                    // 0.02 s step, 0 becomes -0.02, which burns and resets to 0.23; the next burn
                    // comes 12 steps later, at -0.01.
                    _acidTickTimeLeft -= Time.fixedDeltaTime;
                    if (_acidTickTimeLeft <= 0f)
                    {
                        _acidTickTimeLeft += AcidTickTime;
                        // Each tick deals Acid times 0.25 before the scales in DealDamage, so Acid
                        // 8 deals 2 per tick. hitEffects is false, so ticks do not blink the
                        // monster.
                        DealDamage(spell.Acid * AcidTickTime, spell.TypeOfSpell, spell.Unfreeze, false);
                    }
                }
            }
        }

        // PUBLIC METHODS

        public static int GetMonsterTier(TypeOfMonster type)
        {
            // Looked up by the enum's int value, so the table needs an entry for every
            // TypeOfMonster.
            return MonsterClassification.MonstersTiers[(int)type];
        }

        public static MonsterClassification.MonsterClass[] GetMonsterClasses(TypeOfMonster type)
        {
            return MonsterClassification.MonstersClasses[(int)type];
        }

        // Called by LevelGeneration right after the monster is made: the level's features and upgrades apply here
        public void Spawn(bool moveInGroup)
        {
            // Example: a speed bonus of 1.2 and a random factor of 1.05 give a _speedScale of
            // 1.26. A monster moving in a group keeps exactly 1.2 and a sway time of 0.
            _speedScale = LevelGeneration.LevelFeatureBonusSpeed;
            _swayTime = 0f;
            if (!moveInGroup)
            {
                _speedScale *= Random.Range(1f - SpeedVariation, 1f + SpeedVariation);
                _swayTime = Random.Range(0f, 10f);
            }

            // Health and MaxHealth are scaled together, so with a bonus of 1.5 a monster of 100
            // starts at 150/150.
            Health *= LevelGeneration.LevelFeatureBonusHealth;
            MaxHealth *= LevelGeneration.LevelFeatureBonusHealth;
            // Example: 10 damage with a bonus of 1.5, less an upgrade effect of 3, gives 12. If
            // the upgrade effect were 20, the result would be negative and the check below raises
            // it to Balance.MinDamage.
            AttackDamage = AttackDamage * LevelGeneration.LevelFeatureBonusDamage -
                           (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Decrease_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Decrease_damage]);
            if (AttackDamage < Balance.MinDamage)
            {
                AttackDamage = Balance.MinDamage;
            }

            // Must run after the prefab's Lifetime is in place, because UpdateLifetime divides by
            // _startLifetime.
            _startLifetime = Lifetime;
            _patrolX = _transform.position.x;
            // Both fixed positions start at the spawn point, so no step appears before the first
            // FixedUpdate.
            CurrentFixedPosition = _transform.position;
            PreviousFixedPosition = CurrentFixedPosition;

            // Applies the castle light and, for immortal monsters, half alpha from the first
            // frame.
            ChangeColor();
            PlayAnimation(MainAnimation);
        }

        // Damage from a spell; the monster is out of Main.Monsters before this returns Killed
        public StateAfterDamage DealDamage(float damage, Spell.TypesOfSpell spell, bool unfreeze = false, bool hitEffects = true)
        {
            // These checks come before the unfreeze, so an immortal or dead monster is not thawed
            // either.
            if (_dead || damage <= 0f || gameObject.layer == ImmortalLayer)
            {
                return StateAfterDamage.Ignored;
            }

            // Taken before the unfreeze, so a kill by a spell that also unfreezes still counts
            // toward the frozen-kill objective in Die.
            bool frozen = _freezeTime > 0f;
            if (unfreeze)
            {
                Unfreeze();
            }

            // Checked after the unfreeze, so a hit the shield blocks still thaws the monster.
            if (_magicShieldTimeLeft > 0f)
            {
                AddEffect(Effect.TypeOfEffect.Part_magic);
                return StateAfterDamage.Ignored;
            }

            // Example: 30 fire damage with a fire bonus of 0.5 and a level strength scale of 1.5
            // gives 30 × 0.5 / 1.5 = 10.
            float realDamage = damage * ElementDamageScale(spell) / Balance.MonsterStrengthScale(Main.CurrentLevel);
            // Every hit that gets this far costs at least MinDamage, however strong the immunity
            // or the level's strength.
            if (realDamage < Balance.MinDamage)
            {
                realDamage = Balance.MinDamage;
            }

            if (DebugGame.ShowDamage)
            {
                TextEffect.AddTextEffect(_transform.position, TextEffect.TypeOfEffect.DebugDamageMonsters, "-" + (int)realDamage, Vector2.zero, -120, -115);
            }

            // Continuing the example, 8 health minus 10 gives -2, which is set to 0 and kills the
            // monster.
            Health -= realDamage;
            if (Health <= 0f)
            {
                Health = 0f;
                // Die runs before Killed is returned, so callers see the monster already out of
                // Main.Monsters.
                Die(spell, frozen);
                return StateAfterDamage.Killed;
            }

            if (hitEffects)
            {
                // Passes whether the monster is still frozen, so the blink matches its state after
                // any unfreeze above.
                Effect.AddEffect(_transform.position, Vector3.one, Effect.TypeOfEffect.Part_blink, _freezeTime > 0f, Vector2.zero, -35, -25);
            }
            return StateAfterDamage.HealthDown;
        }

        public void DealFreeze(float freezeTime)
        {
            // The frost bonus scales the duration before the checks. A bonus of 0 leaves 0
            // seconds, and the early return then makes monsters immune to freezing.
            freezeTime *= LevelGeneration.LevelFeatureBonusImmuneFrost;
            if (_dead || freezeTime <= 0f)
            {
                return;
            }

            // The longer freeze wins and durations are not added: a monster with 1.5 s left that
            // is hit by a 1 s freeze keeps 1.5 s.
            if (freezeTime > _freezeTime)
            {
                _freezeTime = freezeTime;
            }
            if (_castingTimeLeft > 0f) // the cold breaks the cast
            {
                // The cooldown was already reset when the cast began, so a cast broken this way
                // still costs a full charge.
                _castingTimeLeft = 0f;
                PlayAnimation(MainAnimation);
            }
            Effect.AddEffect(_transform.position, Vector3.one, Effect.TypeOfEffect.Part_freeze, true, Vector2.zero, -35, -25);
            ChangeColor();
        }

        // Death without rewards (the monster hit the wall); the rewards of a kill are paid in DealDamage
        public void Kill()
        {
            // A second call does nothing, and neither do calls after RemoveFromGame.
            if (_dead)
            {
                return;
            }

            AddDeathEffects();
            if (_boss != null)
            {
                // Lets the Boss component run its own end before the monster is removed.
                _boss.Kill();
            }
            RemoveFromGame();
        }

        public void RemoveFromGame()
        {
            // Set first, so Update, FixedUpdate, DealDamage and HitBySpell stop for this monster
            // from here on.
            _dead = true;
            if (Main.CurrentBoneShieldCarrier == this) // the bones fly on by themselves
            {
                Main.CurrentBoneShieldCarrier = null;
                // Once out of the list, each bone's own FixedUpdate moves it again.
                Main.CurrentBoneShieldParts.Clear();
            }
            // Also covers the case where this monster is itself a bone of the shield.
            Main.CurrentBoneShieldParts.Remove(this);
            Main.Monsters.Remove(gameObject);
            Main.AddToTrash(gameObject);
        }

        // Called by the dispel border
        public void MakeMortal()
        {
            // After this, spells hit the monster and ChangeColor draws it opaque.
            gameObject.layer = MortalLayer;
            ChangeColor();
        }

        public void ChangeColor()
        {
            // The three factors multiply: light, then the frozen tint, then half alpha for
            // immortal monsters. Call this again whenever one of them changes.
            Color light = Castle.CurrentLightColor();
            Color tint = _freezeTime > 0f ? FrozenColor : Color.white;
            float alpha = gameObject.layer == ImmortalLayer ? ImmortalTransparency : 1f;
            _sprite.color = new Color(light.r * tint.r, light.g * tint.g, light.b * tint.b, light.a * alpha);
        }

        // Boss has written new spell fields and animations
        public void ChangeStates()
        {
            // A cast in progress is dropped because the spell fields may have changed under it.
            // The cooldown is not refunded.
            _castingTimeLeft = 0f;
            if (StartPlayingFinishingAnimation)
            {
                StartPlayingFinishingAnimation = false;
                _finishingAnimationTimeLeft = FinishingAnimationTime;
                PlayAnimation(FinishingAnimation);
            }
            else if (_finishingAnimationTimeLeft <= 0f)
            {
                PlayAnimation(MainAnimation);
            }
        }

        public bool CanCastSpell()
        {
            // Arriving monsters (Lifetime above 0), frozen, casting or dead monsters, and monsters
            // with no spell or with the cooldown still running, all answer false.
            return SpellType != MonsterSpell.SpellType.None && SpellChargesCooldown <= 0f && _castingTimeLeft <= 0f &&
                   _freezeTime <= 0f && Lifetime <= 0f && !_dead;
        }

        public void CreateMagicShield()
        {
            // Raising the shield uses up the charge just like any other spell.
            SpellChargesCooldown = SpellChargesMaxCooldown;
            _magicShieldTimeLeft = MagicShieldTime;
            ShowMagicShield(true);
        }

        // HIT BY SPELLS

        private void HitBySpell(Spell spell)
        {
            // A spell that has already been destroyed or no longer hits monsters is ignored, and
            // so is one that MonsterCanBeDamagedByThisSpell refuses for this monster.
            if (_dead || gameObject.layer == ImmortalLayer || !spell.HitMonsters || spell.Destroyed ||
                !spell.MonsterCanBeDamagedByThisSpell(gameObject))
            {
                return;
            }

            // A ghost dodges a hit
            if (CanCastSpell() && (SpellType == MonsterSpell.SpellType.GhostDodge || SpellType == MonsterSpell.SpellType.BansheeDodge))
            {
                // The spell is neither remembered nor marked as having hit, so it flies on as
                // though it had missed.
                Dodge(spell.transform.position.x);
                return;
            }

            spell.RememberMonster(gameObject);
            bool firstHit = !spell.HitPerformed;
            // HitPerformed is shared by the whole spell. Only the first monster a projectile meets
            // takes Damage; later ones take Penetration. Non-projectile spells deal Damage to
            // every monster they touch.
            spell.HitPerformed = true;

            // A penetrating projectile deals its penetration damage to the monsters after the first one
            StateAfterDamage state = DealDamage(firstHit || !spell.Projectile ? spell.Damage : spell.Penetration, spell.TypeOfSpell, spell.Unfreeze);
            // Damage first, then the freeze, as the splash does: a monster killed by the hit was not frozen
            if (state != StateAfterDamage.Killed && spell.Freeze > 0f)
            {
                DealFreeze(spell.Freeze);
            }
            if (state != StateAfterDamage.Killed && spell.Push > 0f)
            {
                // A push replaces the current push speed rather than adding to it. When the level
                // lowers air damage, the push is also scaled by WindflawImmunePullKoef.
                _pushSpeed = spell.Push * (LevelGeneration.LevelFeatureBonusImmuneAir < 1f ? UltimateSpells.WindflawImmunePullKoef : 1f);
            }
            // A windflaw refreshes its cooldown on every hit that did damage, kills included, but
            // not on hits that were blocked or ignored.
            if (spell.TypeOfSpell == Spell.TypesOfSpell.Windflaw && state != StateAfterDamage.Ignored)
            {
                UltimateSpells.CooldownRefresh(Spell.TypesOfSpell.Windflaw, (float)Upgrades.UpgradeEffect(
                    Upgrades.UpgradeType.Windflaw_cooldown_on_hit, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_cooldown_on_hit]));
            }

            if (firstHit)
            {
                // Tutorial counting, explosion, sound, splash damage and splash freeze happen only
                // once per spell, on its first hit.
                CountTutorialSpellHit(spell.TypeOfSpell);
                spell.ExplodeSpellAmination();
                spell.ExplodeSpellSound();
                spell.DealSplashDamage();
                spell.DealSplashFreeze();
            }

            if (spell.Projectile && spell.Penetration <= 0f)
            {
                // A projectile with no penetration ends on this monster. A penetrating projectile
                // flies on.
                spell.CancelSpell();
            }
        }

        private static float ElementDamageScale(Spell.TypesOfSpell spell)
        {
            // Each element's level bonus works as a damage multiplier. Spells with no element take
            // 1, unscaled.
            switch (Spell.ElementBySpell(spell))
            {
                case Spell.Elements.Fire:
                    return LevelGeneration.LevelFeatureBonusImmuneFire;
                case Spell.Elements.Freeze:
                    return LevelGeneration.LevelFeatureBonusImmuneFrost;
                case Spell.Elements.Air:
                    return LevelGeneration.LevelFeatureBonusImmuneAir;
                case Spell.Elements.Acid:
                    return LevelGeneration.LevelFeatureBonusImmuneAcid;
                case Spell.Elements.Lightning:
                    return LevelGeneration.LevelFeatureBonusImmuneLightning;
                default:
                    return 1f;
            }
        }

        private void Unfreeze()
        {
            // Does nothing when the monster is not frozen, so no unfreeze effect plays.
            if (_freezeTime > 0f)
            {
                _freezeTime = 0f;
                AddEffect(Effect.TypeOfEffect.Part_unfreeze);
                ChangeColor();
            }
        }

        private void Dodge(float spellX)
        {
            // CanCastSpell has already passed in HitBySpell, so the dodge uses up the charge here.
            SpellChargesCooldown = SpellChargesMaxCooldown;
            bool banshee = SpellType == MonsterSpell.SpellType.BansheeDodge;
            AddEffect(banshee ? Effect.TypeOfEffect.Effect_banshee_dodge : Effect.TypeOfEffect.Effect_ghost_dodge);
            // On a tie, when the monster stands exactly at the spell's x, it dodges to the right.
            // A banshee moves 1.2 and a ghost 0.6.
            float direction = _transform.position.x >= spellX ? 1f : -1f; // away from the spell
            _transform.position += new Vector3(direction * (banshee ? BansheeDodgeDistance : GhostDodgeDistance), 0f, 0f);
        }

        private void CountTutorialSpellHit(Spell.TypesOfSpell spell)
        {
            // Counts only during the first level's pyroblast and frostblast tutorial steps.
            // HitBySpell calls this only on a spell's first hit, so each spell counts once.
            if (Main.GameState == Main.GameStates.Game && Main.CurrentLevel == 0 &&
                ((spell == Spell.TypesOfSpell.Pyroblast && (Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow ||
                                                            Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice)) ||
                 (spell == Spell.TypesOfSpell.Frostblast && (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow ||
                                                             Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastPractice))))
            {
                Tutorial.ChangeObjectiveProgress(1);
            }
        }

        // DEATH AND REWARDS

        private void Die(Spell.TypesOfSpell spell, bool frozen)
        {
            // Gold, spellbook, combo and objectives are paid only during play. Kill runs in every
            // state.
            if (Main.GameState == Main.GameStates.Game)
            {
                PayGold();
                TryToDropSpellbook();

                // Each kill raises the combo and restarts its timer before Main checks it.
                Main.CurrentCombo++;
                Main.ComboTimeLeft = Main.ComboTime;
                Main.CheckForComboPerformed();

                switch (spell)
                {
                    case Spell.TypesOfSpell.Fireball:
                        CountObjectiveKill(ref Main.ObjectiveFireballMonstersKilled, Balance.Objective.Kill_with_fireball);
                        break;
                    case Spell.TypesOfSpell.Pyroblast:
                        CountObjectiveKill(ref Main.ObjectivePyroblastMonstersKilled, Balance.Objective.Kill_with_pyroblast);
                        break;
                    case Spell.TypesOfSpell.Windflaw:
                        CountObjectiveKill(ref Main.ObjectiveWindflawMonstersKilled, Balance.Objective.Kill_with_windflaw);
                        break;
                    case Spell.TypesOfSpell.Acidcloud:
                        CountObjectiveKill(ref Main.ObjectiveAcidcloudMonstersKilled, Balance.Objective.Kill_with_acidcloud);
                        break;
                    case Spell.TypesOfSpell.Thunderstorm:
                        CountObjectiveKill(ref Main.ObjectiveThunderstormMonstersKilled, Balance.Objective.Kill_with_thunderstorm);
                        break;
                }
                // Uses the freeze state from before the hit, as captured in DealDamage.
                if (frozen)
                {
                    CountObjectiveKill(ref Main.ObjectiveFrozenMonstersKilled, Balance.Objective.Ice_crusher);
                }

                if (Main.CurrentLevel == 0 && spell == Spell.TypesOfSpell.Fireball &&
                    (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice))
                {
                    Tutorial.ChangeObjectiveProgress(1);
                }
            }
            // Kill plays the death effects and removes the monster, so Die has to come last.
            Kill();
        }

        private void PayGold()
        {
            // Example: 10 gold with a loot scale of 1.3 and a gold bonus of 1.5 gives 19.5, which
            // rounds to 20. A result of 0 pays nothing and shows nothing.
            int gold = Mathf.RoundToInt(Gold * Balance.MonsterLootDropScale(Main.CurrentLevel) * LevelGeneration.LevelFeatureBonusGold);
            if (gold > 0)
            {
                Player.ChangeGameGold(gold);
                TextEffect.AddTextEffect(_transform.position, TextEffect.TypeOfEffect.GoldAdded, "+" + gold, Vector2.zero, -120, -115);
                AddFlyingEffect(Effect.TypeOfEffect.Part_coin, false);
            }
        }

        // Shows the progress of a "kill N monsters" objective of this level over the killed monster
        private void CountObjectiveKill(ref int killedCount, Balance.Objective objective)
        {
            // The counter goes up on every kill; the text appears only while Main reports the
            // objective still in progress.
            killedCount++;
            if (Main.CheckForObjectivesCompletedOrFailed(objective) == Main.ObjectiveState.InProgress)
            {
                TextEffect.AddTextEffect(_transform.position + new Vector3(0f, 0.3f, 0f), TextEffect.TypeOfEffect.ObjectiveMonsters,
                    Balance.ObjectiveProgressText(killedCount, Balance.ActualLevelNumber(Main.CurrentLevel), objective), Vector2.zero, -120, -115);
            }
        }

        // A spellbook drops once per level at most, and starts the spellbook offer in the bank
        private void TryToDropSpellbook()
        {
            // The offer can start if it was never made, or if the last offer ended more than the
            // drop cooldown ago.
            bool offerCanStart = Save.SpellbookOfferState == Save.IapSpecialOffersStates.NotOffered ||
                                 (Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered &&
                                  Main.GetCurrentUnixTimeMilliseconds() > Save.SpellbookOfferEndDate + Bank.SpecialOfferSpellbookDropCooldown);
            // All of these must allow a drop: not dropped yet on this level, a high enough level,
            // a free offer slot, and the 1% roll, which the debug flag skips.
            if (Main.SpellbookDroppedOnLevel || Balance.ActualLevelNumber(Main.CurrentLevel) < Bank.SpecialOfferSpellbookMinLevel || !offerCanStart ||
                (!DebugGame.AlwaysDropSpellbook && Random.Range(0f, 1f) > SpellbookDropChance))
            {
                return;
            }

            Item.DropItem(Item.ItemType.Spellbook, _transform.position);
            Main.SpellbookDroppedOnLevel = true;
            GameAnalytics.DropSpellbook(Balance.ActualLevelNumber(Main.CurrentLevel), Save.SpellbookOfferState == Save.IapSpecialOffersStates.NotOffered);
            // The state changes only after analytics has reported whether this was the first
            // offer.
            Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered;
            Save.SpellbookOfferEndDate = Main.GetCurrentUnixTimeMilliseconds() + Bank.SpecialOfferSpellbookDuration;
        }

        private void AddDeathEffects()
        {
            // Effects fly out frozen while the monster is still frozen, so a monster killed by a
            // hit that did not thaw it breaks into frozen pieces.
            foreach (Effect.TypeOfEffect effect in DeathEffects())
            {
                AddFlyingEffect(effect, _freezeTime > 0f);
            }
        }

        private void AddFlyingEffect(Effect.TypeOfEffect effect, bool frozen)
        {
            // Each piece gets its own random speed between 1 and 2.5 in a random direction.
            float speed = Random.Range(DeathEffectMinSpeed, DeathEffectMaxSpeed);
            float angle = Random.Range(0f, 2f * Mathf.PI);
            Effect.AddEffect(_transform.position, Vector3.one, effect, frozen, new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle)), -35, -25);
        }

        private Effect.TypeOfEffect[] DeathEffects()
        {
            // Builds a new array on each call. Any type not listed, such as the summoned and
            // tutorial skeletons, breaks into skeleton parts.
            switch (MonsterType)
            {
                case TypeOfMonster.Boss_skull:
                    return new[] { Effect.TypeOfEffect.Part_boss_skull_left, Effect.TypeOfEffect.Part_boss_skull_right, Effect.TypeOfEffect.Part_boss_skull_down, Effect.TypeOfEffect.Part_boss_skull_back, Effect.TypeOfEffect.Explode_boss_skull };
                case TypeOfMonster.Boss_skeleton_twin_warrior:
                    return new[] { Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_left, Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_right, Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_back, Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_head };
                case TypeOfMonster.Boss_skeleton_twin_mage:
                    return new[] { Effect.TypeOfEffect.Part_boss_skeleton_twin_mage_left, Effect.TypeOfEffect.Part_boss_skeleton_twin_mage_right, Effect.TypeOfEffect.Part_boss_skeleton_twin_mage_back, Effect.TypeOfEffect.Part_boss_skeleton_twin_mage_death };
                case TypeOfMonster.Boss_bone_wall:
                    return new[] { Effect.TypeOfEffect.Destroy_boss_bone_wall, Effect.TypeOfEffect.Part_skull, Effect.TypeOfEffect.Part_bone, Effect.TypeOfEffect.Part_rib };
                case TypeOfMonster.Boss_bone_lord:
                    return new[] { Effect.TypeOfEffect.Part_boss_bone_lord_left, Effect.TypeOfEffect.Part_boss_bone_lord_right, Effect.TypeOfEffect.Part_boss_bone_lord_back, Effect.TypeOfEffect.Explode_boss_bone_lord };
                case TypeOfMonster.Boss_vampire_antient:
                case TypeOfMonster.Vampire_common:
                    return new[] { Effect.TypeOfEffect.Part_vampire_head, Effect.TypeOfEffect.Part_vampire_flesh_big, Effect.TypeOfEffect.Part_vampire_flesh_small };
                case TypeOfMonster.Ooze_skull:
                    return new[] { Effect.TypeOfEffect.Part_skull, Effect.TypeOfEffect.Part_slime, Effect.TypeOfEffect.Part_ooze, Effect.TypeOfEffect.Part_slime };
                case TypeOfMonster.Ghost_wight:
                    return new[] { Effect.TypeOfEffect.Effect_ghost_dodge, Effect.TypeOfEffect.Part_skull, Effect.TypeOfEffect.Part_magic };
                case TypeOfMonster.Ghost_banshee:
                    return new[] { Effect.TypeOfEffect.Effect_banshee_death, Effect.TypeOfEffect.Part_magic };
                case TypeOfMonster.Projectile_throwing_axe:
                case TypeOfMonster.Projectile_throwing_axe_powered:
                    return new[] { Effect.TypeOfEffect.Part_throwing_axe_death };
                case TypeOfMonster.Projectile_throwing_skull:
                    return new[] { Effect.TypeOfEffect.Part_skull };
                case TypeOfMonster.Projectile_throwing_bone:
                    return new[] { Effect.TypeOfEffect.Part_bone_particle, Effect.TypeOfEffect.Part_bone_particle };
                default: // skeletons
                    return new[] { Effect.TypeOfEffect.Part_skull, Effect.TypeOfEffect.Part_bone, Effect.TypeOfEffect.Part_rib, Effect.TypeOfEffect.Part_bone };
            }
        }

        // WALKING

        private void Move(float deltaTime)
        {
            // The step is built from this position, and the push below is added to it for bosses
            // and ordinary monsters alike.
            Vector3 position = _transform.position;
            float speed = CurrentSpeed();
            Vector3 step;

            if (_boss != null)
            {
                step = BossStep(position, speed * deltaTime);
            }
            else
            {
                step = new Vector3(0f, -speed * deltaTime, 0f);
                // Sway needs a walking array of at least 3 entries, and it is skipped while the
                // monster stands (casting), so a standing monster does not drift sideways.
                if (WalkingParameters.Length > 2 && speed > 0f) // sway from side to side
                {
                    float swayTime = _swayTime + (_freezeTime > 0f ? deltaTime * FrozenSpeedScale : deltaTime);
                    // Only the change of the sine is added, so x follows amplitude × sin(2π·f·t)
                    // around where the monster started. Example: with amplitude 0.2 and 0.5 Hz,
                    // going from t=0 to t=0.5 moves it 0.2 to the right.
                    step.x = WalkingParameters[1] * (Mathf.Sin(2f * Mathf.PI * WalkingParameters[2] * swayTime) - Mathf.Sin(2f * Mathf.PI * WalkingParameters[2] * _swayTime));
                    _swayTime = swayTime;
                }
            }

            // A push (windflaw) throws the monster back up the screen
            step.y += _pushSpeed * deltaTime;
            // Example: a push of 5 loses 10 per second, so it lasts 0.5 s and lifts the monster
            // 1.25 units. The clamp keeps the speed from going below 0.
            _pushSpeed = Mathf.Clamp(_pushSpeed - PushDeceleration * deltaTime, 0f, _pushSpeed);

            _transform.position = position + step;
        }

        private float CurrentSpeed()
        {
            // A casting monster stands still, and that stops its sway as well.
            if (_castingTimeLeft > 0f)
            {
                return 0f;
            }
            // Example: base speed 1 with a random scale of 1.1 and the bat's 2 gives 2.2 per
            // second, or 0.66 while frozen.
            float speed = WalkingParameters[0] * _speedScale * _formSpeedScale;
            if (_freezeTime > 0f)
            {
                speed *= FrozenSpeedScale;
            }
            return speed;
        }

        // A boss comes down to its battle line (Boss.SpecialPositions[0].y) and walks along it; it goes to the places its
        // preparing states need, stands while it casts, and in rage walks down to the wall
        private Vector3 BossStep(Vector3 position, float distance)
        {
            Vector2[] places = _boss.SpecialPositions;
            Vector3 target;
            switch (_boss.CurrentBossState)
            {
                case Boss.BossStates.BossSkullPreparingFocusFire:
                    // Goes to places[1] mirrored onto the side of the field the boss is on now.
                    target = new Vector3(Mathf.Sign(position.x) * Mathf.Abs(places[1].x), places[1].y, position.z);
                    break;
                case Boss.BossStates.BossSkullPreparingRaiseSkeletons:
                    target = new Vector3(places[2].x, places[2].y, position.z);
                    break;
                case Boss.BossStates.BossSkullFocusFire:
                case Boss.BossStates.BossSkullRaiseSkeletons:
                case Boss.BossStates.BossSkeletonTwinWarriorBurst:
                case Boss.BossStates.BossSkeletonTwinWarriorBattlecry:
                case Boss.BossStates.BossVampireAntientSummon:
                    // In these states the boss stands still, though a push added in Move can still
                    // lift it.
                    return Vector3.zero;
                case Boss.BossStates.BossSkullRage:
                case Boss.BossStates.BossSkeletonTwinWarriorRage:
                case Boss.BossStates.BossSkeletonTwinMageRage:
                case Boss.BossStates.BossVampireAntientRage:
                case Boss.BossStates.BossBoneLordRage:
                    // In rage the boss goes straight down and no longer keeps to its battle line.
                    return new Vector3(0f, -distance, 0f);
                default:
                    // Above the battle line, a boss first comes straight down.
                    if (position.y > places[0].y)
                    {
                        return new Vector3(0f, -distance, 0f);
                    }
                    // Within 0.05 of the patrol point, the boss turns to the opposite side at
                    // |places[1].x|. A patrol point of exactly 0 sends it to the positive side.
                    if (Mathf.Abs(position.x - _patrolX) <= BossArrivalDistance)
                    {
                        _patrolX = _patrolX > 0f ? -Mathf.Abs(places[1].x) : Mathf.Abs(places[1].x);
                    }
                    target = new Vector3(_patrolX, position.y, position.z);
                    break;
            }
            // MoveTowards never passes the target, so a boss closer than one step stops on it.
            return Vector3.MoveTowards(position, target, distance) - position;
        }

        private void UpdateLifetime(float deltaTime)
        {
            if (Lifetime > 0f)
            {
                // Arriving ends at 0 exactly, and the wall, the borders and CanCastSpell all wait
                // for it.
                Lifetime -= deltaTime;
                if (Lifetime < 0f)
                {
                    Lifetime = 0f;
                }
                if (SpellType == MonsterSpell.SpellType.LifetimeResizing)
                {
                    // Grows from a quarter size to full size: with a start of 2 s and 1 s left,
                    // the scale is 1 − 0.75 × 1/2 = 0.625.
                    _transform.localScale = Vector3.one * (1f - (1f - LifetimeMinScale) * Lifetime / _startLifetime);
                }
            }
        }

        private void UpdateFreeze(float deltaTime)
        {
            if (_freezeTime > 0f)
            {
                // The color is redrawn only at the moment of thawing, not on every frame.
                _freezeTime -= deltaTime;
                if (_freezeTime <= 0f)
                {
                    _freezeTime = 0f;
                    ChangeColor();
                }
            }
        }

        // Level feature: monsters regenerate LevelFeatureBonusHealthRegen percent of their health per second
        private void UpdateRegeneration(float deltaTime)
        {
            // Example: 5 percent regeneration on 200 max health gives 10 health per second, capped
            // at MaxHealth. Dead monsters do not reach this.
            if (LevelGeneration.LevelFeatureBonusHealthRegen > 0f && Health < MaxHealth)
            {
                Health = Mathf.Clamp(Health + MaxHealth * LevelGeneration.LevelFeatureBonusHealthRegen / 100f * deltaTime, 0f, MaxHealth);
            }
        }

        // MONSTER SPELLS

        private void UpdateSpellCasting(float deltaTime)
        {
            // While frozen or arriving, even the cooldown stands still.
            if (SpellType == MonsterSpell.SpellType.None || _freezeTime > 0f || Lifetime > 0f)
            {
                return;
            }

            // The cooldown does not count down during a cast, and the cast is finished before
            // anything else.
            if (_castingTimeLeft > 0f)
            {
                _castingTimeLeft -= deltaTime;
                if (_castingTimeLeft <= 0f)
                {
                    _castingTimeLeft = 0f;
                    CastSpell();
                    PlayAnimation(MainAnimation);
                }
                return;
            }

            // The cooldown is counted down before CanCastSpell, so it can reach 0 and start a
            // spell in the same frame.
            if (SpellChargesCooldown > 0f)
            {
                SpellChargesCooldown -= deltaTime;
            }

            // Shields and dodges are cast in answer to a hit; resizing goes with the lifetime
            if (CanCastSpell() && SpellType != MonsterSpell.SpellType.MagicShield && SpellType != MonsterSpell.SpellType.GhostDodge &&
                SpellType != MonsterSpell.SpellType.BansheeDodge && SpellType != MonsterSpell.SpellType.LifetimeResizing)
            {
                // The charge is used up when the cast starts, before the spell works. A freeze or
                // ChangeStates during the cast drops the spell without giving the charge back.
                SpellChargesCooldown = SpellChargesMaxCooldown;
                if (CastingTime > 0f)
                {
                    _castingTimeLeft = CastingTime;
                    PlayAnimation(CastAnimation);
                }
                else
                {
                    CastSpell();
                }
            }
        }

        private void CastSpell()
        {
            switch (SpellType)
            {
                // Teleport keeps the monster's height and moves it only sideways, to a random x in
                // the field, with an effect at the start and at the end.
                case MonsterSpell.SpellType.TeleportPurple:
                    AddEffect(Effect.TypeOfEffect.Effect_teleport);
                    _transform.position = new Vector3(RandomFieldPosition().x, _transform.position.y, _transform.position.z);
                    AddEffect(Effect.TypeOfEffect.Effect_teleport);
                    break;
                case MonsterSpell.SpellType.SummonSkullEliteRed:
                    Throw(TypeOfMonster.Projectile_throwing_skull, 0f);
                    break;
                case MonsterSpell.SpellType.BurstSummonSkullRed:
                    ThrowBurst(TypeOfMonster.Projectile_throwing_skull);
                    break;
                case MonsterSpell.SpellType.ThrowAxe:
                    Throw(TypeOfMonster.Projectile_throwing_axe, 0f);
                    break;
                case MonsterSpell.SpellType.ThrowPoweredAxe:
                    Throw(TypeOfMonster.Projectile_throwing_axe_powered, 0f);
                    break;
                case MonsterSpell.SpellType.ThrowAxeBurst:
                    ThrowBurst(TypeOfMonster.Projectile_throwing_axe);
                    break;
                case MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldBySkull:
                case MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldByMage:
                case MonsterSpell.SpellType.WallSummonSkeletons:
                    AddEffect(Effect.TypeOfEffect.Part_casting_medium);
                    Summon(TypeOfMonster.Summoned_skeleton_runner, RandomFieldPosition());
                    break;
                case MonsterSpell.SpellType.BattlecryCallHeavySkeleton:
                    // Calls one more heavy skeleton as a one-member group.
                    MonstersGroups.FormMonsterGroup(TypeOfMonster.Skeleton_heavy, new[] { Vector2.zero }, 0f, LevelGeneration.SpawnMonsterXInterval, 0f);
                    break;
                case MonsterSpell.SpellType.WallThrowSkullOrBone:
                    ThrowFromWall();
                    break;
                case MonsterSpell.SpellType.WallThrowBurstRandom:
                    // Three separate throws, each with its own random type and offset.
                    for (int i = 0; i < 3; i++)
                    {
                        ThrowFromWall();
                    }
                    break;
                case MonsterSpell.SpellType.VampireCommonTransformToBat:
                    // The two transform spells swap with each other, so a vampire turns back and
                    // forth between bat and walker on each charge.
                    ChangeForm(BatSpeedScale, "bat", MonsterSpell.SpellType.VampireCommonTransformToVampire);
                    break;
                case MonsterSpell.SpellType.VampireCommonTransformToVampire:
                    ChangeForm(1f, "move", MonsterSpell.SpellType.VampireCommonTransformToBat);
                    break;
                case MonsterSpell.SpellType.SummonBatBloody:
                    Summon(TypeOfMonster.Vampire_common, (Vector2)_transform.position + new Vector2(Random.Range(-0.5f, 0.5f), -ThrowShiftY));
                    break;
                case MonsterSpell.SpellType.SummonMinionVampireLord:
                case MonsterSpell.SpellType.SummonGroupOfBatsBloody:
                    for (int i = -1; i <= 1; i++)
                    {
                        Summon(TypeOfMonster.Vampire_common, (Vector2)_transform.position + new Vector2(i * ThrowBurstInterval, -ThrowShiftY));
                    }
                    break;
                case MonsterSpell.SpellType.BoneLordNormalSpell:
                    // Adds bones to the shield until Main's limit is reached, then throws skulls
                    // instead.
                    if (Main.CurrentBoneShieldParts.Count < Main.BoneShieldMaxBoneCount)
                    {
                        AddBoneToShield();
                    }
                    else
                    {
                        Throw(TypeOfMonster.Projectile_throwing_skull, 0f);
                    }
                    break;
                case MonsterSpell.SpellType.BoneLordRageRandomSpell:
                    // Gives 0, 1 or 2. A 0 with no bones to release, or a 1, throws a burst of
                    // skulls.
                    int choice = Random.Range(0, 3);
                    if (choice == 0 && Main.CurrentBoneShieldParts.Count > 0)
                    {
                        Main.CurrentBoneShieldParts.Clear(); // the bones of the shield fly at the wall
                    }
                    else if (choice == 2)
                    {
                        Summon(TypeOfMonster.Summoned_skeleton_runner, RandomFieldPosition());
                    }
                    else
                    {
                        ThrowBurst(TypeOfMonster.Projectile_throwing_skull);
                    }
                    break;
            }
        }

        private void Summon(TypeOfMonster type, Vector2 position)
        {
            // The summoned monster appears at the given point, not at the caster.
            Effect.AddEffect(position, Vector3.one, Effect.TypeOfEffect.Raise_dead_red_medium, false, Vector2.zero, -35, -25);
            LevelGeneration.CreateMonster(type, position, false);
        }

        private void Throw(TypeOfMonster type, float shiftX)
        {
            // Thrown monsters appear 0.4 below the caster, shifted sideways by shiftX.
            Vector2 position = (Vector2)_transform.position + new Vector2(shiftX, -ThrowShiftY);
            Effect.AddEffect(position, Vector3.one, Effect.TypeOfEffect.Summon_red_small, false, Vector2.zero, -35, -25);
            LevelGeneration.CreateMonster(type, position, false);
        }

        private void ThrowBurst(TypeOfMonster type)
        {
            // Three throws at offsets of -0.45, 0 and +0.45.
            for (int i = -1; i <= 1; i++)
            {
                Throw(type, i * ThrowBurstInterval);
            }
        }

        private void ThrowFromWall()
        {
            // Skull or bone with equal odds, thrown from somewhere in a strip 5 units wide around
            // the wall.
            TypeOfMonster type = Random.Range(0, 2) == 0 ? TypeOfMonster.Projectile_throwing_skull : TypeOfMonster.Projectile_throwing_bone;
            Throw(type, Random.Range(-BoneWallThrowHalfWidth, BoneWallThrowHalfWidth));
        }

        private void AddBoneToShield()
        {
            // The carrier is set before the bone is added, so Main moves the bone around this
            // monster from the next physics step. The bone's own FixedUpdate skips it while it is
            // in the list.
            Main.CurrentBoneShieldCarrier = this;
            GameObject bone = LevelGeneration.SpawnMonsterImmediately(TypeOfMonster.Projectile_throwing_bone, _transform.position, false);
            Main.CurrentBoneShieldParts.Add(bone.GetComponent<Monster>());
        }

        private void ChangeForm(float speedScale, string animation, MonsterSpell.SpellType nextSpell)
        {
            AddEffect(Effect.TypeOfEffect.Part_blink);
            // MainAnimation is changed first, so ChangeStates plays the new form's animation
            // unless a finishing animation is running.
            _formSpeedScale = speedScale;
            MainAnimation = animation;
            SpellType = nextSpell;
            ChangeStates();
        }

        // A random place in the upper part of the field
        private static Vector2 RandomFieldPosition()
        {
            // Screen x from 10% to 90% of the game screen's width, and y from 60% to 85% of its
            // height above its shift, converted to world space. The cast to Vector2 drops z.
            return Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0.1f, 0.9f) * GameScreen.Width(),
                GameScreen.ShiftY() + GameScreen.Height() * Random.Range(0.6f, 0.85f), 0f));
        }

        // OTHER

        private bool IsBoss()
        {
            // A monster is a boss if any entry of Class is Boss.
            return System.Array.IndexOf(Class, MonsterClassification.MonsterClass.Boss) >= 0;
        }

        private void ShowMagicShield(bool show)
        {
            // The shield child is optional. Monsters without one simply show nothing.
            Transform shield = _transform.Find("Magic_Shield");
            if (shield != null)
            {
                shield.gameObject.SetActive(show);
            }
        }

        private void AddEffect(Effect.TypeOfEffect effect)
        {
            Effect.AddEffect(_transform.position, Vector3.one, effect, false, Vector2.zero, -35, -25);
        }

        private void PlayAnimation(string animation)
        {
            // FinishingAnimation is empty by default, and the empty check keeps such names from
            // being played.
            if (_animator != null && !string.IsNullOrEmpty(animation))
            {
                _animator.Play(animation);
            }
        }
    }
}
