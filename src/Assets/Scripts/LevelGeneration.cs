/*
 * Drives monster spawning for the title screen, the tutorial level and regular levels, using
 * countdown timers that lose Time.deltaTime on every call. GenerateLevel resets the shared timers
 * and the level-feature multipliers, then opens the first wave. WaitSpawnMonsters then routes each
 * frame's tick to the menu, tutorial or level spawner. For a level wave, SetRandomWaveType picks a
 * group pattern and a monster-class filter, and SpawnWaveMonsterGroup rolls weighted group sizes
 * from them; after the last wave LevelOver is set. CreateMonster queues requests in
 * Main.SpawningMonsters, and CreateMonstersFromPool instantiates queued entries one at a time with
 * a short cooldown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// All state is static, so one set of timers and wave settings is shared by the menu, tutorial
    /// and level spawners, and every member is called without an instance.
    /// </summary>
    public class LevelGeneration : MonoBehaviour
    {
        /// <summary>
        /// Extra delay, in seconds, added to the spawn timer after SpawnLevelMonsters releases the
        /// level's new monster type. It replaces the usual random gap for that one spawn.
        /// </summary>
        private const float SpawnNewTypeOfMonsterTime = 2.75f;
        /// <summary>
        /// Bounds for the random gap between title-screen spawns. UnityEngine.Random.Range with
        /// floats can return either bound, so gaps fall anywhere in 0.3–1.5 s.
        /// </summary>
        private const float SpawnMenuMonsterMinTime = 0.3f;
        private const float SpawnMenuMonsterMaxTime = 1.5f;
        /// <summary>
        /// Bounds of the random gap added after each regular level spawn. It comes on top of any
        /// extra time the spawned group itself returns.
        /// </summary>
        private const float SpawnMonsterMinTime = 0.3f;
        private const float SpawnMonsterMaxTime = 1.5f;
        /// <summary>
        /// Gap bounds for the single spawns of the fireball tutorial step.
        /// </summary>
        private const float SpawnTutorialMonsterMinTime = 0.75f;
        private const float SpawnTutorialMonsterMaxTime = 1.25f;
        /// <summary>
        /// Gap bounds for the group-based tutorial steps. The time returned by the group call is
        /// added on top.
        /// </summary>
        private const float SpawnTutorialMonstersGroupsMinTime = 1.5f;
        private const float SpawnTutorialMonstersGroupsMaxTime = 3f;
        /// <summary>
        /// Public spacing constants, readable from other classes. Only the X interval is used here,
        /// passed to MonstersGroups.FormMonsterGroup by both single-monster spawn paths.
        /// </summary>
        public const float SpawnMonsterXInterval = 0.075f;
        public const float SpawnMonsterYInterval = 0.025f;
        public const float SpawnMonsterRandomShiftMaxRadius = 0.035f;
        /// <summary>
        /// Minimum time between two instantiations from the spawn queue, so a burst of queued
        /// monsters is spread over several frames.
        /// </summary>
        private const float InstantiateMonstersMaxCooldown = 0.1f;
        /// <summary>
        /// Countdown to the next spawn, shared by all three spawners. When it drops below zero the
        /// overshoot is kept and the next gap is added to it, so frame-time jitter does not slow
        /// the spawn rate. Example: at -0.02 with a drawn gap of 1.0 it becomes 0.98.
        /// </summary>
        private static float _spawnMonstersTime;
        /// <summary>
        /// Remaining cooldown before the next queued monster may be instantiated. It is clamped to
        /// exactly 0 because CreateMonstersFromPool tests it with == 0.
        /// </summary>
        private static float _instantiateMonstersCooldown;
        /// <summary>
        /// Set to true by SpawnLevelMonsters when the final wave's clock runs out; ResetLevelTime
        /// clears it.
        /// </summary>
        public static bool LevelOver;
        /// <summary>
        /// Guards the one-time release of the level's new-tier monster. This class only ever sets
        /// it to true.
        /// </summary>
        public static bool NewTypeOfMonsterSpawned;
        /// <summary>
        /// Seconds left in the current wave. When it reaches zero, SpawnLevelMonsters either opens
        /// the next wave or ends the level.
        /// </summary>
        public static float LevelWaveTime;
        /// <summary>
        /// Fallback monster passed to GetRandomMonsterWithClasses together with the wave's class
        /// filter.
        /// </summary>
        private static Monster.TypeOfMonster _waveDefaultMonster;
        /// <summary>
        /// Class filter for the current wave. An empty array leaves only the Leader or Common class
        /// that SpawnWaveMonsterGroup appends for each spawn.
        /// </summary>
        private static MonsterClassification.MonsterClass[] _waveMonstersType;
        /// <summary>
        /// Spawn pattern of the current wave. None spawns nothing (boss waves). Single spawns one
        /// monster at a time. Pairs spawns mostly pairs. Groups spawns small to giant groups.
        /// Random is a weighted mix of all sizes.
        /// </summary>
        private enum WaveGroupType { None, Single, Random, Pairs, Groups }
        private static WaveGroupType _waveGroup;

        /// <summary>
        /// Public per-level values, rebuilt by SetLevelFeaturesBonuses from
        /// Main.CurrentLevelFeatures each time a level is generated.
        /// </summary>
        public static float LevelFeatureBonusHealth;
        public static float LevelFeatureBonusGold;
        public static float LevelFeatureBonusDamage;
        public static float LevelFeatureBonusSpeed;
        public static float LevelFeatureBonusImmuneFire;
        public static float LevelFeatureBonusImmuneFrost;
        public static float LevelFeatureBonusImmuneAcid;
        public static float LevelFeatureBonusImmuneAir;
        public static float LevelFeatureBonusImmuneLightning;
        public static float LevelFeatureBonusHealthRegen;

        /// <summary>
        /// Must run before per-frame spawning starts. It resets the timers and the wave counter,
        /// applies the level features and opens a wave, then clears the instantiate cooldown so the
        /// first queued monster can appear on the next CreateMonstersFromPool call.
        /// </summary>
        public static void GenerateLevel()
        {
            // For levels other than 0, ResetLevelTime already calls ChangeWave once. With the call
            // below, a regular level therefore starts at wave 1 (-1 → 0 → 1), while level 0 starts
            // at wave 0 (-1 → 0).
            ResetLevelTime();
            SetLevelFeaturesBonuses();
            // This call assigns LevelWaveTime from Balance.RandomWaveLength(), replacing the value
            // ResetLevelTime set.
            ChangeWave();
            _instantiateMonstersCooldown = 0;
        }

        /// <summary>
        /// Rebuilds every multiplier from its default each time, so features of a previous level
        /// never carry into the next one.
        /// </summary>
        private static void SetLevelFeaturesBonuses()
        {
            LevelFeatureBonusHealth = 1f;
            LevelFeatureBonusGold = 1f;
            LevelFeatureBonusDamage = 1f;
            LevelFeatureBonusSpeed = 1f;
            LevelFeatureBonusImmuneFire = 1f;
            LevelFeatureBonusImmuneFrost = 1f;
            LevelFeatureBonusImmuneAcid = 1f;
            LevelFeatureBonusImmuneAir = 1f;
            LevelFeatureBonusImmuneLightning = 1f;
            LevelFeatureBonusHealthRegen = 0f;

            // Each feature overwrites its field instead of multiplying it, so when two features
            // touch the same field the later one in the list wins. For example, [Increase_damage,
            // Decrease_damage] leaves LevelFeatureBonusDamage at LevelFeatureKoefDecreaseDamage. A
            // feature with no case here leaves the defaults untouched.
            foreach (Balance.LevelFeature feature in Main.CurrentLevelFeatures)
            {
                switch (feature)
                {
                    case Balance.LevelFeature.Increase_damage:
                        LevelFeatureBonusDamage = Balance.LevelFeatureKoefIncreaseDamage;
                        break;
                    case Balance.LevelFeature.Increase_gold:
                        LevelFeatureBonusGold = Balance.LevelFeatureKoefIncreaseGold;
                        break;
                    case Balance.LevelFeature.Increase_health:
                        LevelFeatureBonusHealth = Balance.LevelFeatureKoefIncreaseHealth;
                        break;
                    case Balance.LevelFeature.Increase_speed:
                        LevelFeatureBonusSpeed = Balance.LevelFeatureKoefIncreaseSpeed;
                        break;
                    case Balance.LevelFeature.Decrease_damage:
                        LevelFeatureBonusDamage = Balance.LevelFeatureKoefDecreaseDamage;
                        break;
                    case Balance.LevelFeature.Decrease_gold:
                        LevelFeatureBonusGold = Balance.LevelFeatureKoefDecreaseGold;
                        break;
                    case Balance.LevelFeature.Decrease_health:
                        LevelFeatureBonusHealth = Balance.LevelFeatureKoefDecreaseHealth;
                        break;
                    case Balance.LevelFeature.Decrease_speed:
                        LevelFeatureBonusSpeed = Balance.LevelFeatureKoefDecreaseSpeed;
                        break;
                    case Balance.LevelFeature.Immune_acid:
                        LevelFeatureBonusImmuneAcid = Balance.LevelFeatureKoefImmuneAcid;
                        break;
                    case Balance.LevelFeature.Immune_fire:
                        LevelFeatureBonusImmuneFire = Balance.LevelFeatureKoefImmuneFire;
                        break;
                    case Balance.LevelFeature.Immune_frost:
                        LevelFeatureBonusImmuneFrost = Balance.LevelFeatureKoefImmuneFrost;
                        break;
                    case Balance.LevelFeature.Immune_air:
                        LevelFeatureBonusImmuneAir = Balance.LevelFeatureKoefImmuneAir;
                        break;
                    case Balance.LevelFeature.Immune_lightning:
                        LevelFeatureBonusImmuneLightning = Balance.LevelFeatureKoefImmuneLightning;
                        break;
                    case Balance.LevelFeature.Health_regen:
                        LevelFeatureBonusHealthRegen = Balance.LevelFeatureKoefHealthRegen;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the spawn timer and sets the wave counter to -1, so the next ChangeWave lands on
        /// wave 0. Level 0 takes a fixed 20 s clock, while other levels advance one wave at once.
        /// </summary>
        private static void ResetLevelTime()
        {
            _spawnMonstersTime = 0;
            Main.CurrentWaveNumber = -1;

            // On regular levels this ChangeWave moves the counter to 0. ChangeWaveNumberText skips
            // wave 0, so no title is shown for it.
            if (Main.CurrentLevel == 0) LevelWaveTime = 20f; else ChangeWave();

            // Cleared so the end-of-level result of a previous level does not carry into the new
            // one.
            LevelOver = false;
        }

        /// <summary>
        /// Advances the wave counter, draws a new wave length and decides the wave's content: a
        /// boss spawn on the boss wave, otherwise a random pattern from SetRandomWaveType. The
        /// title is updated last so it sees the new number.
        /// </summary>
        private static void ChangeWave()
        {
            Main.CurrentWaveNumber++;
            LevelWaveTime = Balance.RandomWaveLength();
            // From wave 2 on, the break between waves is added to both clocks. The spawn timer is
            // pushed back by the interval and the wave grows by the same amount, so the spawning
            // time left after the pause still matches the drawn length. Wave 1 starts without the
            // pause.
            if (Main.CurrentWaveNumber > 1)
            {
                LevelWaveTime = LevelWaveTime + Balance.WaveInterval;
                _spawnMonstersTime = _spawnMonstersTime + Balance.WaveInterval;
            }

            // On a boss wave the drawn length is replaced with 0.001 s. Once SpawnLevelMonsters
            // subtracts a frame time at least that large, the clock runs out. The boss wave number
            // equals CurrentMaximumWaves, so the level then ends with LevelOver instead of opening
            // another wave.
            if (WaveWithBoss(Main.CurrentWaveNumber))
            {
                // Boss wave
                LevelWaveTime = 0.001f;
                // With the None pattern, SpawnWaveMonsterGroup spawns nothing else while the boss
                // wave lasts.
                _waveGroup = WaveGroupType.None;
                // The boss goes through the same single-spawn path (SpawnMonster) that the menu
                // and the fireball tutorial use.
                SpawnMonster(Balance.BossOfLevel(Main.CurrentLevel));
                Main.MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Boss, true);
                DebugLogger.Log("Boss spawned!");
            }
            else
            {
                // Random monster wave
                SetRandomWaveType();
            }
            ChangeWaveNumberText();
        }

        /// <summary>
        /// True only on the final wave of a level played in Game state whose first objective is
        /// Kill_boss. Index 0 of Main.CurrentObjectives is read only when the first two conditions
        /// hold, because &amp;&amp; short-circuits; the list must have an element then.
        /// </summary>
        private static bool WaveWithBoss(int waveNumber)
        {
            return waveNumber == Main.CurrentMaximumWaves
                   && Main.GameState == Main.GameStates.Game
                   && Main.CurrentObjectives[0] == Balance.Objective.Kill_boss;
        }

        /// <summary>
        /// Draws a number in 0–1700 and walks cumulative thresholds, so each branch's chance is its
        /// width over 1700: 100/1700 ≈ 5.9%, 50/1700 ≈ 2.9%, and the final 200/1700 ≈ 11.8%. The
        /// ooze, vampire and ghost branches check the level against that family's tier. Below it
        /// they fall back to a skeleton-based filter with Skeleton_warrior as the default.
        /// </summary>
        private static void SetRandomWaveType()
        {
            // Example: 450 fails every test up to 400 and lands in the ooze branch. At an actual
            // level below MonstersTiers[Ooze_skull], the wave becomes Random with the Skeleton
            // filter instead. A roll of exactly 1700 reaches the final else.
            float waveChance = UnityEngine.Random.Range(0f, 1700f);

            if (waveChance <= 100) // 6% - random monsters
            {
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[] {};
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 200) // 6% - single common monster
            {
                // Single waves draw one monster at a time from any class, because the empty filter
                // leaves only Leader or Common as the requirement.
                _waveGroup = WaveGroupType.Single;
                _waveMonstersType = new MonsterClassification.MonsterClass[] { };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 250) // 3% - groups of warrior monsters
            {
                _waveGroup = WaveGroupType.Groups;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.Warrior
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 300) // 3% - pairs of common monsters
            {
                _waveGroup = WaveGroupType.Pairs;
                _waveMonstersType = new MonsterClassification.MonsterClass[] { };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 400) // 6% - random skeleton monsters
            {
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.Skeleton
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 500) // 6% - random ooze monsters
            {
                // The level's ActualLevelNumber is compared with the tier stored for Ooze_skull in
                // MonstersTiers, which is indexed by the enum's integer value. Below that tier,
                // this branch produces exactly the same wave as the skeleton branch above.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Ooze_skull])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Ooze
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Ooze_skull;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else if (waveChance <= 600) // 6% - random warrior monsters
            {
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.Warrior
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 700) // 6% - random skeleton warrior monsters
            {
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.Skeleton,
                    MonsterClassification.MonsterClass.Warrior
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 800) // 6% - random ooze warrior monsters
            {
                // Below Ooze_skull's tier, this falls back to the same Skeleton plus Warrior
                // filter as the previous branch.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Ooze_skull])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Ooze,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Ooze_skull;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else if (waveChance <= 900) // 6% - groups of light armored monsters
            {
                // None of the armored waves has a tier check here, so they can be chosen on any
                // level.
                _waveGroup = WaveGroupType.Groups;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.LightArmored
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 1000) // 6% - random medium armored monsters
            {
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.MediumArmored
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 1100) // 6% - groups of heavy armored monsters
            {
                _waveGroup = WaveGroupType.Groups;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.HeavyArmored
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
            else if (waveChance <= 1200) // 6% - random vampire monsters
            {
                // Vampire waves are gated on Vampire_common's tier. The fallback is the plain
                // skeleton wave.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Vampire_common])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Vampire
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Vampire_common;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else if (waveChance <= 1300) // 6% - random vampire warrior monsters
            {
                // Gated on Vampire_common's tier like the branch above. The fallback is the
                // Skeleton plus Warrior filter.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Vampire_common])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Vampire,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Vampire_common;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else if (waveChance <= 1400) // 6% - random ghost monsters
            {
                // Ghost waves are gated on Ghost_wight's tier. The fallback is the plain skeleton
                // wave.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Ghost_wight])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Ghost
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Ghost_wight;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else if (waveChance <= 1500) // 6% - random ghost warrior monsters
            {
                // Gated on Ghost_wight's tier. The fallback is the Skeleton plus Warrior filter.
                if (Balance.ActualLevelNumber(Main.CurrentLevel) >= MonsterClassification.MonstersTiers[(int)Monster.TypeOfMonster.Ghost_wight])
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Ghost,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Ghost_wight;
                }
                else
                {
                    _waveGroup = WaveGroupType.Random;
                    _waveMonstersType = new MonsterClassification.MonsterClass[]
                    {
                        MonsterClassification.MonsterClass.Skeleton,
                        MonsterClassification.MonsterClass.Warrior
                    };
                    _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;

                }
            }
            else // 12% - random warrior monsters
            {
                // Covers 1500–1700, twice the width of the other branches. Together with the
                // 500–600 branch, random warrior waves get 300/1700 ≈ 17.6%.
                _waveGroup = WaveGroupType.Random;
                _waveMonstersType = new MonsterClassification.MonsterClass[]
                {
                    MonsterClassification.MonsterClass.Warrior
                };
                _waveDefaultMonster = Monster.TypeOfMonster.Skeleton_warrior;
            }
        }

        /// <summary>
        /// Updates the wave banner and the Wave_Number text only during gameplay. Level 0 hides the
        /// counter, wave 0 shows nothing, and the boss wave shows the boss's localized title
        /// instead of a number.
        /// </summary>
        private static void ChangeWaveNumberText()
        {
            if (Main.GameState == Main.GameStates.Game)
            {
                if (Main.CurrentLevel != 0)
                {
                    if (Main.CurrentWaveNumber > 0)
                    {
                        if (!WaveWithBoss(Main.CurrentWaveNumber)) // New wave
                        {
                            Main.ShowLevelTitle(Main.WaveNumberName(), Main.ColorLevelTitleNewWave);
                            // The localized template holds [0] and [1] placeholders; on wave 3 of
                            // 10 they become "3" and "10". Transform.Find returns null when
                            // GuiGame has no child named Wave_Number, so these lines rely on that
                            // child existing.
                            Main.GuiGame.transform.Find("Wave_Number").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#wave_number").Replace("[0]", Main.CurrentWaveNumber.ToString()).Replace("[1]", Main.CurrentMaximumWaves.ToString());
                        }
                        else // Boss wave
                        {
                            // The key is built from the boss enum's name in lower case, so a
                            // member named X_y looks up #wave_title_x_y. The same text is used for
                            // the banner and the counter.
                            string levelTitleName = Localization.GetLocalizedText("#wave_title_" + Balance.BossOfLevel(Main.CurrentLevel).ToString().ToLower());
                            Main.ShowLevelTitle(levelTitleName, Main.ColorLevelTitleNewWave);
                            Main.GuiGame.transform.Find("Wave_Number").GetComponent<TextMesh>().text = levelTitleName;
                        }
                    }
                }
                else
                {
                    Main.GuiGame.transform.Find("Wave_Number").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Per-frame spawn entry point. Every branch it takes subtracts Time.deltaTime from the
        /// shared timer, so calling it more than once per frame would run the timers faster. The
        /// menu branch ignores CurrentLevel entirely.
        /// </summary>
        public static void WaitSpawnMonsters(bool startGameScreen)
        {
            if (!startGameScreen)
            {
                if (Main.CurrentLevel == 0)
                {
                    SpawnTutorialMonsters();
                }
                else
                {
                    SpawnLevelMonsters();
                }
            }
            else
            {
                SpawnMenuMonsters();
            }
        }

        /// <summary>
        /// Drains Main.SpawningMonsters in the order entries were added, creating at most one
        /// monster per call. At 0.016 s per frame, the 0.1 s cooldown reaches zero on the seventh
        /// call after a spawn (0.1 - 7 × 0.016 = -0.012, clamped to 0), and that same call spawns
        /// the next monster.
        /// </summary>
        public static void CreateMonstersFromPool(bool safeAreaShift = false)
        {
            if (_instantiateMonstersCooldown > 0)
            {
                _instantiateMonstersCooldown -= Time.deltaTime;
                // The clamp is needed because the spawn test below compares with == 0; a negative
                // leftover would never equal zero and the queue would stop draining.
                if (_instantiateMonstersCooldown < 0) _instantiateMonstersCooldown = 0;
            }
            // Nothing happens while the cooldown runs or the queue is empty.
            if (Main.SpawningMonsters.Count > 0 && _instantiateMonstersCooldown == 0)
            {
                //  Safe area shift
                Vector2 safeAreaShiftVector = Vector2.zero;
                // Converts a screen-space offset into world units. The difference between the
                // world points of (0, ShiftTopY) and the screen origin is the world distance of
                // that offset. Assigning the Vector3 result to a Vector2 drops z.
                if (safeAreaShift) safeAreaShiftVector = Camera.main.ScreenToWorldPoint(new Vector3(0, GameScreen.ShiftTopY(), 0)) - Camera.main.ScreenToWorldPoint(Vector3.zero);
                // The shift is applied when the monster is instantiated, not when the request was
                // queued.
                SpawnMonsterImmediately(Main.SpawningMonsters[0].MonsterType, Main.SpawningMonsters[0].Position + safeAreaShiftVector, Main.SpawningMonsters[0].MoveInGroup);

                // The front entry is removed only after SpawnMonsterImmediately returns, so if
                // that call throws, the entry stays at the head of the queue.
                Main.SpawningMonsters.Remove(Main.SpawningMonsters[0]);
                // The cooldown restarts only after a spawn, so an empty queue leaves it at zero
                // and the next queued monster appears on the first call that sees it.
                _instantiateMonstersCooldown = InstantiateMonstersMaxCooldown;
            }
        }

        /// <summary>
        /// Instantiates at once, bypassing the queue and the cooldown. The prefab is loaded from
        /// Resources at "Monsters/" plus the enum name, so every type spawned this way needs a
        /// prefab with exactly that name. The new object is also registered in Main.Monsters.
        /// </summary>
        public static GameObject SpawnMonsterImmediately(Monster.TypeOfMonster monsterType, Vector2 spawnPosition, bool moveInGroup)
        {
            // Resources.Load returns null when no asset matches the path, and Instantiate then
            // throws. A loaded asset that is not a GameObject becomes null through the as-cast and
            // fails on the next line.
            var monster = Instantiate(Resources.Load("Monsters/" + monsterType)) as GameObject;
            monster.transform.position = new Vector3(spawnPosition.x, spawnPosition.y, 0);
            monster.GetComponent<Monster>().Spawn(moveInGroup);
            Main.Monsters.Add(monster);
            return monster;
        }

        /// <summary>
        /// Title-screen spawner. Each time the shared timer expires it picks one skeleton type and
        /// adds a fresh gap to the possibly negative timer.
        /// </summary>
        private static void SpawnMenuMonsters()
        {
            _spawnMonstersTime -= Time.deltaTime;
            if (_spawnMonstersTime <= 0)
            {
                // Range is inclusive and the tests use <=, so rolls of exactly 30, 60 or 90 fall
                // into the lower branch.
                float monsterChance = UnityEngine.Random.Range(0f, 100f);

                if (monsterChance <= 30) // 30% - skeleton warrior
                {
                    SpawnMonster(Monster.TypeOfMonster.Skeleton_warrior);
                }
                else if (monsterChance <= 60) // 30% - skeleton runner
                {
                    SpawnMonster(Monster.TypeOfMonster.Skeleton_runner);
                }
                else if (monsterChance <= 90) // 30% - skeleton heavy
                {
                    SpawnMonster(Monster.TypeOfMonster.Skeleton_heavy);
                }
                else // 10% - skeleton wizard purple
                {
                    SpawnMonster(Monster.TypeOfMonster.Skeleton_wizard_purple);
                }
                // If one frame was longer than the drawn gap plus the overshoot, the timer is
                // still at or below zero and another monster spawns on the next call.
                _spawnMonstersTime = _spawnMonstersTime + UnityEngine.Random.Range(SpawnMenuMonsterMinTime, SpawnMenuMonsterMaxTime);
            }
        }

        /// <summary>
        /// Tutorial spawner. It runs only while Tutorial.SpawningMonsters is set and picks its
        /// behavior from Main.CurrentTutorialStep. Steps other than the three practice steps spawn
        /// nothing and leave the timer untouched.
        /// </summary>
        private static void SpawnTutorialMonsters()
        {
            if (Tutorial.SpawningMonsters)
            {
                if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice)
                {
                    _spawnMonstersTime -= Time.deltaTime;
                    if (_spawnMonstersTime <= 0)
                    {
                        float monsterChance = UnityEngine.Random.Range(0f, 100f);

                        if (monsterChance <= 70) // 70% - skeleton warrior
                        {
                            SpawnMonster(Monster.TypeOfMonster.Skeleton_warrior);
                        }
                        else // 30% - skeleton runner
                        {
                            SpawnMonster(Monster.TypeOfMonster.Skeleton_runner);
                        }
                        _spawnMonstersTime = _spawnMonstersTime + UnityEngine.Random.Range(SpawnTutorialMonsterMinTime, SpawnTutorialMonsterMaxTime);
                    }
                }
                else if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice)
                {
                    _spawnMonstersTime -= Time.deltaTime;
                    if (_spawnMonstersTime <= 0)
                    {
                        float monsterChance = UnityEngine.Random.Range(0f, 100f);
                        // The value returned by SpawnGroupOfMonsters is added to the next gap, so
                        // the following group waits that much longer. For example, a return of 1.0
                        // with a drawn gap of 2.0 adds 3.0 s to the timer.
                        float additionalSpawnTime = 0f;

                        if (monsterChance <= 50) // 50% - tutorial skeleton runners moving group
                        {
                            additionalSpawnTime = MonstersGroups.SpawnGroupOfMonsters(MonstersGroups.GroupType.TutorialSkeletonRunners, Monster.TypeOfMonster.Tutorial_skeleton_runner_moving);
                        }
                        else if (monsterChance <= 100) // 50% - tutorial skeleton warriors moving group
                        {
                            additionalSpawnTime = MonstersGroups.SpawnGroupOfMonsters(MonstersGroups.GroupType.TutorialSkeletonWarriors, Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving);
                        }
                        _spawnMonstersTime = _spawnMonstersTime + UnityEngine.Random.Range(SpawnTutorialMonstersGroupsMinTime, SpawnTutorialMonstersGroupsMaxTime) + additionalSpawnTime;
                    }

                }
                else if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastPractice)
                {
                    _spawnMonstersTime -= Time.deltaTime;
                    if (_spawnMonstersTime <= 0)
                    {
                        float monsterChance = UnityEngine.Random.Range(0f, 100f);
                        float additionalSpawnTime = 0f;

                        // Range(0f, 100f) never exceeds 100, so this step always spawns the
                        // warrior group.
                        if (monsterChance <= 100) // 100% - tutorial skeleton warriors moving group
                        {
                            additionalSpawnTime = MonstersGroups.SpawnGroupOfMonsters(MonstersGroups.GroupType.TutorialSkeletonWarriors, Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving);
                        }
                        _spawnMonstersTime = _spawnMonstersTime + UnityEngine.Random.Range(SpawnTutorialMonstersGroupsMinTime, SpawnTutorialMonstersGroupsMaxTime) + additionalSpawnTime;
                    }
                }
            }
        }

        /// <summary>
        /// Single-monster spawn used by the menu, the fireball tutorial step and the boss. It
        /// forwards the type to MonstersGroups.FormMonsterGroup with a one-element Vector2.zero
        /// offset array, the shared X interval, and 0 for the other two values.
        /// </summary>
        private static void SpawnMonster(Monster.TypeOfMonster typeOfMonster)
        {
            MonstersGroups.FormMonsterGroup(typeOfMonster,
                                            new Vector2[] { Vector2.zero },
                                            0f,
                                            SpawnMonsterXInterval,
                                            0f
                                            );     
        }

        /// <summary>
        /// Queues a spawn request instead of instantiating. CreateMonstersFromPool turns queued
        /// requests into GameObjects in the order they were added, one per cooldown period.
        /// </summary>
        public static void CreateMonster(Monster.TypeOfMonster typeOfMonster, Vector2 position, bool moveInGroup = false)
        {
            Main.SpawningMonsters.Add(new SpawningMonster(typeOfMonster, position, moveInGroup));
        }

        /// <summary>
        /// Regular-level spawner that counts the wave clock down. While time remains it runs the
        /// spawn timer; when the clock runs out it opens the next wave, or sets LevelOver on the
        /// last wave. After LevelOver, LevelWaveTime stays at or below zero, so later calls do
        /// nothing until GenerateLevel runs again.
        /// </summary>
        private static void SpawnLevelMonsters()
        {
            if (LevelWaveTime > 0)
            {
                LevelWaveTime -= Time.deltaTime;

                //Monsters spawning timer
                if (LevelWaveTime > 0)
                {
                    // The spawn timer runs only while the wave still has time, so the pause that
                    // ChangeWave added is counted down inside the new wave.
                    _spawnMonstersTime -= Time.deltaTime;
                    if (_spawnMonstersTime <= 0)
                    {
                        // The first spawn of a level that has a new-tier monster releases that
                        // monster instead of a wave group, then waits SpawnNewTypeOfMonsterTime.
                        // After that, the flag blocks this branch.
                        if (MustSpawnNewTypeOfMonster())
                        {
                            // Same single-entry group call as SpawnMonster, except that the third
                            // argument is 0.1f instead of 0f.
                            MonstersGroups.FormMonsterGroup( MonsterClassification.MonsterByTier(Balance.ActualLevelNumber(Main.CurrentLevel)),
                                                            new Vector2[] {new Vector2(0, 0)}, 
                                                            0.1f,
                                                            SpawnMonsterXInterval,
                                                            0f
                                                            );
                            NewTypeOfMonsterSpawned = true;
                            _spawnMonstersTime += SpawnNewTypeOfMonsterTime;
                        }
                        else
                        {
                            LevelGeneration.SpawnWaveMonsterGroup();
                            // The random gap is added on top of whatever SpawnWaveMonsterGroup
                            // already added for the group it spawned.
                            _spawnMonstersTime += UnityEngine.Random.Range(SpawnMonsterMinTime, SpawnMonsterMaxTime);
                        }
                    }
                }
                else if (Main.CurrentWaveNumber < Main.CurrentMaximumWaves)
                {
                    // Reached on the frame the clock passes zero while waves remain. ChangeWave
                    // gives LevelWaveTime a positive length again, so spawning resumes on the next
                    // call. Example: with CurrentMaximumWaves at 5, waves 1 to 4 end here and wave
                    // 5 ends in the branch below.
                    ChangeWave();
                }
                else // Monsters Spawn Stopped
                {
                    // Also the end of a boss wave, whose number equals CurrentMaximumWaves.
                    LevelOver = true;
                    DebugLogger.Log("Level spawning stopped!");
                }
            }
        }

        /// <summary>
        /// True only on regular levels (CurrentLevel &gt; 0), before the new-type spawn has
        /// happened, and when MonsterByTier gives a monster other than None for the level's
        /// ActualLevelNumber. A None result makes it false.
        /// </summary>
        private static bool MustSpawnNewTypeOfMonster()
        {
            if (Main.CurrentLevel > 0)
                if (!NewTypeOfMonsterSpawned)
                    if (MonsterClassification.MonsterByTier(Balance.ActualLevelNumber(Main.CurrentLevel)) != Monster.TypeOfMonster.None)
                        return true;
            return false;
        }

        /// <summary>
        /// Builds a new array holding req1's items followed by req2's; neither input is modified.
        /// Example: [Skeleton, Warrior] and [Common] give [Skeleton, Warrior, Common], and an empty
        /// req1 yields just req2's items. A null input throws on .Length.
        /// </summary>
        private static MonsterClassification.MonsterClass[] ConcatenateClassRequirements(MonsterClassification.MonsterClass[] req1, MonsterClassification.MonsterClass[] req2)
        {
            MonsterClassification.MonsterClass[] monsterClassResult = new MonsterClassification.MonsterClass[req1.Length + req2.Length];
            req1.CopyTo(monsterClassResult, 0);
            req2.CopyTo(monsterClassResult, req1.Length);
            return monsterClassResult;
        }

        /// <summary>
        /// Spawns one group for the current wave pattern by rolling a float against cumulative
        /// bounds. The monster comes from GetRandomMonsterWithClasses, using the wave filter plus
        /// Leader for the small first band or Common for every other band. The group's returned
        /// time is added to the spawn timer. Each roll range equals the sum of its bands, so the
        /// last band catches the rest.
        /// </summary>
        private static void SpawnWaveMonsterGroup()
        {
            int actualLevel = Balance.ActualLevelNumber(Main.CurrentLevel);
            switch (_waveGroup)
            {
                // Boss waves spawn no group here; only the caller's random gap is added to the
                // timer.
                case WaveGroupType.None:
                    // Do nothing
                    break;
                case WaveGroupType.Single:
                    float monsterGroupChanceSingle = UnityEngine.Random.Range(0f, 103f);
                    // bound is declared in this section, but the whole switch block is one scope,
                    // so the later sections reuse the variable after assigning their own starting
                    // value.
                    float bound = 3f;

                    // A roll of 0–3 out of 103 (about 2.9%) gives a Leader single; anything above
                    // gives a Common single.
                    if (monsterGroupChanceSingle <= bound)
                    {
                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Leader }), actualLevel, _waveDefaultMonster)
                                                                                   );
                    }
                    else
                    {
                        bound += 100;
                        if (monsterGroupChanceSingle <= bound)
                        {
                            _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                   );
                        }
                    }
                    break;
                case WaveGroupType.Random:
                    // Bands out of 206: Leader single 6, Common single 100, pair 50, small 30,
                    // medium 10, big 7, giant 3. Example: a roll of 170 passes the bounds 6, 106
                    // and 156 and stops at 186, giving a Small group.
                    float monsterGroupChanceRandom = UnityEngine.Random.Range(0f, 206f);
                    bound = 6f;

                    if (monsterGroupChanceRandom <= bound)
                    {
                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Leader }), actualLevel, _waveDefaultMonster)
                                                                                   );
                    }
                    else
                    {
                        bound += 100;
                        if (monsterGroupChanceRandom <= bound)
                        {
                            _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                   );
                        }
                        else
                        {
                            bound += 50;
                            if (monsterGroupChanceRandom <= bound)
                            {
                                _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Pair,
                                                                                  MonsterClassification.GetRandomMonsterWithClasses(
                                                                                  ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                  );
                            }
                            else
                            {
                                bound += 30;
                                if (monsterGroupChanceRandom <= bound)
                                {
                                    _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Small,
                                                                                      MonsterClassification.GetRandomMonsterWithClasses(
                                                                                      ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                      );
                                }
                                else
                                {
                                    bound += 10;
                                    if (monsterGroupChanceRandom <= bound)
                                    {
                                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Medium,
                                                                                          MonsterClassification.GetRandomMonsterWithClasses(
                                                                                          ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                          );
                                    }
                                    else
                                    {
                                        bound += 7;
                                        if (monsterGroupChanceRandom <= bound)
                                        {
                                            _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Big,
                                                                                              MonsterClassification.GetRandomMonsterWithClasses(
                                                                                              ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                              );
                                        }
                                        else
                                        {
                                            bound += 3;
                                            if (monsterGroupChanceRandom <= bound)
                                            {
                                                _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Giant,
                                                                                              MonsterClassification.GetRandomMonsterWithClasses(
                                                                                              ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                              );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case WaveGroupType.Pairs:
                    float monsterGroupChancePairs = UnityEngine.Random.Range(0f, 106f);
                    bound = 6f;

                    if (monsterGroupChancePairs <= bound) // 6 / 106 = 5,7%
                    {
                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Leader }), actualLevel, _waveDefaultMonster)
                                                                                   );
                    }
                    else // 100 / 106 = 94,3%
                    {
                        bound += 100;
                        if (monsterGroupChancePairs <= bound)
                        {
                            _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Pair,
                                                                               MonsterClassification.GetRandomMonsterWithClasses(
                                                                               ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                               );
                        }
                    }
                    break;
                case WaveGroupType.Groups:
                    // Bands out of 258: Leader single 8, small 100, medium 75, big 50, giant 25.
                    // Example: a roll of 200 passes the bounds 8, 108 and 183 and stops at 233,
                    // giving a Big group.
                    float monsterGroupChanceGroup = UnityEngine.Random.Range(0f, 258f);
                    bound = 8f;

                    if (monsterGroupChanceGroup <= bound)// 8 / 258 = 3,1%
                    {
                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Single,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Leader }), actualLevel, _waveDefaultMonster)
                                                                                   );
                    }
                    else
                    {
                        bound += 100;
                        if (monsterGroupChanceGroup <= bound)
                        {
                            _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Small,
                                                                               MonsterClassification.GetRandomMonsterWithClasses(
                                                                               ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                               );
                        }
                        else
                        {
                            bound += 75;
                            if (monsterGroupChanceGroup <= bound)
                            {
                                _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Medium,
                                                                                   MonsterClassification.GetRandomMonsterWithClasses(
                                                                                   ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                   );
                            }
                            else
                            {
                                bound += 50;
                                if (monsterGroupChanceGroup <= bound)
                                {
                                    _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Big,
                                                                                      MonsterClassification.GetRandomMonsterWithClasses(
                                                                                      ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                      );
                                }
                                else
                                {
                                    bound += 25;
                                    if (monsterGroupChanceGroup <= bound)
                                    {
                                        _spawnMonstersTime += MonstersGroups.SpawnGroupOfMonsters( MonstersGroups.GroupType.Giant,
                                                                                      MonsterClassification.GetRandomMonsterWithClasses(
                                                                                      ConcatenateClassRequirements(_waveMonstersType, new MonsterClassification.MonsterClass[] { MonsterClassification.MonsterClass.Common }), actualLevel, _waveDefaultMonster)
                                                                                      );
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
}
