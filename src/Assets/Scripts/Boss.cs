/*
 * Drives a boss enemy as a timed state machine layered on the Monster component of the same
 * object. Awake picks one of six boss kinds from the state set in the inspector. It also lays out
 * that kind's SpecialPositions in world space from screen-relative coordinates. Each frame BossAI
 * checks the health ratio for the enrage switch, decides whether the TimeChangeState countdown may
 * run, and calls SetNextState when it expires. SetNextState chooses the follow-up state, often at
 * random, and SetState writes that state's spell, cooldowns, animations and extra time into the
 * Monster before calling its ChangeStates. Kill spawns a death burst for two of the kinds, using
 * the type fixed in Awake.
 */
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Expects a Monster component on the same GameObject. BossAI and SetState fetch it with
    /// GetComponent on each call and use it without a null check.
    /// </summary>
    public class Boss : MonoBehaviour
    {
        /// <summary>
        /// Seconds added to TimeChangeState on entering the matching state. Constants ending in Min
        /// and Max bound a UnityEngine.Random.Range draw, which for floats may return either bound.
        /// </summary>
        private const float BossSkullIncreaseTimeOfPreparing = 1f;
        private const float BossSkullIncreaseTimeMoveMin = 3f;
        private const float BossSkullIncreaseTimeMoveMax = 6f;
        private const float BossSkullIncreaseTimeFocusFire = 5f;
        private const float BossSkullIncreaseTimeRaiseSkeletons = 5f;

        /// <summary>
        /// The twin warrior's Normal state draws 2 to 4 seconds; its burst and battlecry states add
        /// fixed amounts.
        /// </summary>
        private const float BossSkeletonTwinWarriorIncreaseTimeMoveMin = 2f;
        private const float BossSkeletonTwinWarriorIncreaseTimeMoveMax = 4f;
        private const float BossSkeletonTwinWarriorIncreaseTimeBurst = 2f;
        private const float BossSkeletonTwinWarriorIncreaseTimeBattlecry = 3f;

        private const float BossSkeletonTwinMageIncreaseTimeMoveMin = 2.5f;
        private const float BossSkeletonTwinMageIncreaseTimeMoveMax = 5f;

        /// <summary>
        /// The bone wall's Normal and Burst states both draw from a range, unlike most attack
        /// states, which add a fixed amount.
        /// </summary>
        private const float BossBoneWallIncreaseTimeNormalMin = 2f;
        private const float BossBoneWallIncreaseTimeNormalMax = 8f;
        private const float BossBoneWallIncreaseTimeBurstMin = 2f;
        private const float BossBoneWallIncreaseTimeBurstMax = 6f;
        private const float BossBoneWallIncreaseTimeSummonSkeletons = 4f;

        /// <summary>
        /// Used for both the vampire's Normal and Rage states, so its rage gets an 8 to 14 second
        /// countdown rather than the flat 100 seconds the other rage states add.
        /// </summary>
        private const float BossVampireAntientIncreaseTimeMoveMin = 8f;
        private const float BossVampireAntientIncreaseTimeMoveMax = 14f;
        private const float BossVampireAntientIncreaseTimeSummon = 1f;

        /// <summary>
        /// Distance in world units within which the skull counts as having reached a preparation
        /// spot. BossAI holds the timer only when the distance is strictly greater, so a boss
        /// exactly 0.25 away counts as arrived.
        /// </summary>
        private const float EnterStateZoneRadius = 0.25f;

        /// <summary>
        /// All boss kinds share one enum, and each kind moves only within its own group. None
        /// doubles as the marker that turns off the enrage check in EnrageState.
        /// </summary>
        public enum BossStates
        {
            None,
            BossSkullNormal,
            BossSkullPreparingFocusFire,
            BossSkullFocusFire,
            BossSkullPreparingRaiseSkeletons,
            BossSkullRaiseSkeletons,
            BossSkullRage,
            BossSkeletonTwinWarriorNormal,
            BossSkeletonTwinWarriorRage,
            BossSkeletonTwinWarriorBurst,
            BossSkeletonTwinWarriorBattlecry,
            BossSkeletonTwinMageNormal,
            BossSkeletonTwinMageRage,
            BossBoneWallNormal,
            BossBoneWallBurst,
            BossBoneWallSummonSkeletons,
            BossVampireAntientNormal,
            BossVampireAntientSummon,
            BossVampireAntientRage,
            BossBoneLordNormal,
            BossBoneLordRage
        }

        /// <summary>
        /// Set in the inspector to a kind's Normal state before play: Awake reads it to choose the
        /// boss kind, and Start applies it through SetState. Any other starting value leaves
        /// monsterType at its default and SpecialPositions as serialized.
        /// </summary>
        public BossStates CurrentBossState;

        /// <summary>
        /// Countdown in seconds to the next state change. SetState adds to it instead of assigning,
        /// so the inspector value counts toward the first state. Any overshoot below zero is also
        /// carried into the next state: at -0.02, entering a preparing state gives 0.98.
        /// </summary>
        public float TimeChangeState;
        /// <summary>
        /// World-space anchor points whose meaning per index differs by boss kind. Awake replaces
        /// the serialized array for each of the six known kinds.
        /// </summary>
        public Vector2[] SpecialPositions;

        /// <summary>
        /// Health fraction at or below which the enrage switch fires, compared with Health /
        /// MaxHealth. With 0.3, a boss at 29 of 100 health enrages.
        /// </summary>
        public float EnrageHealth;
        /// <summary>
        /// State entered on enrage. None disables the check in BossAI.
        /// </summary>
        public BossStates EnrageState;

        /// <summary>
        /// SetState indexes this array directly: index 0 for the rage and summon sounds and index 1
        /// for the warrior's battlecry, so those bosses need arrays long enough to hold them.
        /// </summary>
        public AudioClip[] SpecialSounds;

        /// <summary>
        /// Set only in Awake and read only by Kill, so Kill's behaviour follows the starting kind,
        /// not the current state.
        /// </summary>
        private Monster.TypeOfMonster monsterType;

        /// <summary>
        /// Works in screen pixels: x scales with GameScreen.Width, and y is ShiftY plus a share of
        /// Height minus a share of Width. ScreenToWorldPoint then maps each point, and the implicit
        /// Vector3-to-Vector2 conversion drops z. Running in Awake means the points exist before
        /// Start applies the first state.
        /// </summary>
        private void Awake()
        {
            if (CurrentBossState == BossStates.BossSkullNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_skull;
                SpecialPositions = new Vector2[5];
                // For the skull, index 1 is the focus-fire spot, which BossAI also accepts
                // mirrored across x = 0, and index 2 is the raise-skeletons spot.
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.4f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.125f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.375f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.5f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.5f, 0f));
                SpecialPositions[3] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.05f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.6f, 0f));
                // This point lies above ShiftY + Height, because Width * 0.05 is added here rather
                // than subtracted.
                SpecialPositions[4] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.95f, GameScreen.ShiftY() + GameScreen.Height() + GameScreen.Width() * 0.05f, 0f));
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_skeleton_twin_warrior;
                SpecialPositions = new Vector2[4];
                // Index 0's y is the height the warrior must reach, at or below, before
                // SetNextState lets it attack.
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.1f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.31f, 0f));
                // Index 1 uses 0.85 of Height, so it sits lower on screen than index 0 as well as
                // to the right.
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.9f, GameScreen.ShiftY() + GameScreen.Height() * 0.85f - GameScreen.Width() * 0.31f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.075f, 0f));
                // The midpoint is taken after conversion, so it is an average of world points.
                SpecialPositions[3] = (SpecialPositions[0] + SpecialPositions[1]) / 2f;
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinMageNormal)
            {
                // Same layout as the twin warrior, though this class reads none of these points
                // for the mage.
                monsterType = Monster.TypeOfMonster.Boss_skeleton_twin_mage;
                SpecialPositions = new Vector2[4];
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.1f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.31f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.9f, GameScreen.ShiftY() + GameScreen.Height() * 0.85f - GameScreen.Width() * 0.31f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.075f, 0f));
                SpecialPositions[3] = (SpecialPositions[0] + SpecialPositions[1]) / 2f;
            }
            else if (CurrentBossState == BossStates.BossBoneWallNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_bone_wall;
                SpecialPositions = new Vector2[3];
                // The 0.45 is subtracted in screen pixels before conversion, so its world size
                // depends on the camera.
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.1f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.18f - 0.45f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.9f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.22f - 0.45f, 0f));
                // Index 2's y is the row along which Kill spawns the bone wall's death burst.
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.01f, 0f));
            }
            else if (CurrentBossState == BossStates.BossVampireAntientNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_vampire_antient;
                SpecialPositions = new Vector2[4];
                // Index 0's y is the height the vampire must be at or below before SetNextState
                // lets it summon.
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.1f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.34f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.9f, GameScreen.ShiftY() + GameScreen.Height() * 0.9f - GameScreen.Width() * 0.34f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() * 0.9f - GameScreen.Width() * 0.36f, 0f));
                SpecialPositions[3] = (SpecialPositions[0] + SpecialPositions[1]) / 2f;
            }
            else if (CurrentBossState == BossStates.BossBoneLordNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_bone_lord;
                SpecialPositions = new Vector2[4];
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.15f, GameScreen.ShiftY() + GameScreen.Height() - GameScreen.Width() * 0.42f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.85f, GameScreen.ShiftY() + GameScreen.Height() * 0.95f - GameScreen.Width() * 0.42f, 0f));
                // Unlike the other kinds, the bone lord's midpoint is index 2 and its separate
                // point is index 3.
                SpecialPositions[2] = (SpecialPositions[0] + SpecialPositions[1]) / 2f;
                SpecialPositions[3] = Camera.main.ScreenToWorldPoint(new Vector3(0f, GameScreen.ShiftY() + GameScreen.Height() * 0.9f - GameScreen.Width() * 0.36f, 0f));
            }
        }

        void Start()
        {
            // Applies the starting state's Monster settings and adds its time, after Awake has
            // filled SpecialPositions.
            SetState(CurrentBossState);
        }

        private void Update()
        {
            // BossAI runs once per frame.
            BossAI();
        }

        /// <summary>
        /// First may force the enrage state, then decides whether the countdown runs this frame.
        /// Rage states hold the timer still. The two skull preparing states hold it until the boss
        /// reaches its spot, so their second of preparation counts only after arrival.
        /// </summary>
        private void BossAI()
        {
            bool changeStateTimed = true;

            // Read again each frame, so the ratio always reflects current health.
            Monster monster = GetComponent<Monster>();
            float monsterHealth = monster.Health;
            float monsterMaxHealth = monster.MaxHealth;
            // Within 0..1 while health stays within MaxHealth. For example, 150 of 600 gives 0.25.
            float monsterHealthRatio = monsterHealth / monsterMaxHealth;

            // The check runs every frame but fires once per entry, because after SetState the
            // current state equals EnrageState. SetNextState has no branch out of any rage state,
            // so the switch is one-way there.
            if (EnrageState != BossStates.None)
            {
                if (CurrentBossState != EnrageState)
                {
                    if (monsterHealthRatio <= EnrageHealth)
                    {
                        SetState(EnrageState);
                    }
                }
            }

            // These rage states freeze the countdown. The vampire's rage is not listed, so its
            // timer keeps running, but SetNextState has no branch for it and the state stays.
            if (CurrentBossState == BossStates.BossSkullRage || CurrentBossState == BossStates.BossSkeletonTwinWarriorRage ||
                CurrentBossState == BossStates.BossSkeletonTwinMageRage ||
                CurrentBossState == BossStates.BossBoneLordRage)
            {
                changeStateTimed = false;
            }

            if (CurrentBossState == BossStates.BossSkullPreparingFocusFire)
            {
                // The focus-fire spot counts from either side. The timer is held only when the
                // boss is farther than the radius from both SpecialPositions[1] and its mirror
                // (-x, y).
                if (Vector2.Distance(SpecialPositions[1], new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                {
                    if (Vector2.Distance(new Vector2(-SpecialPositions[1].x, SpecialPositions[1].y), new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                    {
                        changeStateTimed = false;
                    }
                }
            }
            if (CurrentBossState == BossStates.BossSkullPreparingRaiseSkeletons)
            {
                // Raising skeletons waits on the single point SpecialPositions[2].
                if (Vector2.Distance(SpecialPositions[2], new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                {
                    changeStateTimed = false;
                }
            }

            // If SetNextState leaves the state unchanged, the timer stays at or below zero, so the
            // call repeats each frame until a transition happens.
            if (changeStateTimed)
            {
                TimeChangeState -= Time.deltaTime;
                if (TimeChangeState <= 0f)
                {
                    SetNextState();
                }
            }
        }

        /// <summary>
        /// Picks the follow-up to the current state. Random.Range with int arguments returns 0 to
        /// 99, so randNum &lt; 50 is an even split and randNum &lt; 70 is a 70 % chance. Rage
        /// states, the bone lord's Normal state and None have no branch, and the mage's branch is
        /// empty, so SetNextState leaves all of these unchanged.
        /// </summary>
        private void SetNextState()
        {
            float randNum = UnityEngine.Random.Range(0, 100);
            // Skull cycle: Normal goes to one of the two preparing states, and each preparing
            // state goes to its attack. Each attack then returns to Normal at 70 %, or otherwise
            // moves to the other attack's preparation.
            if (CurrentBossState == BossStates.BossSkullNormal)
            {
                if (randNum < 50f)
                {
                    SetState(BossStates.BossSkullPreparingFocusFire);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingRaiseSkeletons);
                }
            }
            else if (CurrentBossState == BossStates.BossSkullPreparingFocusFire)
            {
                SetState(BossStates.BossSkullFocusFire);
            }
            else if (CurrentBossState == BossStates.BossSkullPreparingRaiseSkeletons)
            {
                SetState(BossStates.BossSkullRaiseSkeletons);
            }
            else if (CurrentBossState == BossStates.BossSkullFocusFire)
            {
                if (randNum < 70f)
                {
                    SetState(BossStates.BossSkullNormal);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingRaiseSkeletons);
                }
            }
            else if (CurrentBossState == BossStates.BossSkullRaiseSkeletons)
            {
                if (randNum < 70f)
                {
                    SetState(BossStates.BossSkullNormal);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingFocusFire);
                }
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorNormal)
            {
                // The warrior leaves Normal only at or below the y of SpecialPositions[0]. Above
                // that height no state is set, and the expired timer retries next frame. Burst is
                // chosen at 65 %, battlecry otherwise.
                if ((transform.position.y <= SpecialPositions[0].y) )
                {
                    if (randNum < 65f)
                    {
                        SetState(BossStates.BossSkeletonTwinWarriorBurst);
                    }
                    else
                    {
                        SetState(BossStates.BossSkeletonTwinWarriorBattlecry);
                    }
                }
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorBurst)
            {
                SetState(BossStates.BossSkeletonTwinWarriorNormal);
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorBattlecry)
            {
                SetState(BossStates.BossSkeletonTwinWarriorNormal);
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinMageNormal)
            {
            }
            else if (CurrentBossState == BossStates.BossBoneWallNormal)
            {
                // Bone wall alternates: Normal goes to Burst or SummonSkeletons evenly, and both
                // go back to Normal.
                if (randNum < 50f)
                {
                    SetState(BossStates.BossBoneWallBurst);
                }
                else
                {
                    SetState(BossStates.BossBoneWallSummonSkeletons);
                }
            }
            else if (CurrentBossState == BossStates.BossBoneWallBurst ||
                CurrentBossState == BossStates.BossBoneWallSummonSkeletons)
            {
                SetState(BossStates.BossBoneWallNormal);
            }
            else if (CurrentBossState == BossStates.BossVampireAntientNormal)
            {
                // Same height gate as the warrior: summoning waits until the vampire is at or
                // below SpecialPositions[0].y. Summon then returns to Normal after its one second.
                if (transform.position.y <= SpecialPositions[0].y)
                {
                    SetState(BossStates.BossVampireAntientSummon);
                }
            }
            else if (CurrentBossState == BossStates.BossVampireAntientSummon)
            {
                SetState(BossStates.BossVampireAntientNormal);
            }
        }

        /// <summary>
        /// Stores newState and copies its settings into the Monster, then calls ChangeStates so the
        /// Monster applies them. oldState matters only for the skull: leaving RaiseSkeletons queues
        /// the stop_castloop2 finishing animation. A state without a case, such as None, still
        /// updates CurrentBossState and calls ChangeStates, but sets no Monster field.
        /// </summary>
        public void SetState(BossStates newState)
        {
            BossStates oldState = CurrentBossState;
            CurrentBossState = newState;
            Monster monster = GetComponent<Monster>();

            switch (newState)
            {
                case BossStates.BossSkullPreparingFocusFire:
                    {
                        // Preparing casts nothing. Its one second only starts counting once the
                        // boss is in place, because BossAI holds the timer until then.
                        TimeChangeState += BossSkullIncreaseTimeOfPreparing;
                        monster.SpellType = MonsterSpell.SpellType.None;
                        if (oldState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "prepare";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "prepare";
                        }
                        break;
                    }
                case BossStates.BossSkullPreparingRaiseSkeletons:
                    {
                        TimeChangeState += BossSkullIncreaseTimeOfPreparing;
                        monster.SpellType = MonsterSpell.SpellType.None;
                        if (oldState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "prepare";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "prepare";
                        }
                        break;
                    }
                case BossStates.BossSkullNormal:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossSkullIncreaseTimeMoveMin, BossSkullIncreaseTimeMoveMax);
                        // Normal states here start the charge cooldown at its maximum. The attack
                        // states below start it at zero and use no casting time.
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        monster.SpellChargesMaxCooldown = 1.25f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.275f;

                        if (oldState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "move";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "move";
                        }
                        break;
                    }
                case BossStates.BossSkullFocusFire:
                    {
                        TimeChangeState += BossSkullIncreaseTimeFocusFire;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        monster.SpellChargesMaxCooldown = 0.3f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop";
                        break;
                    }
                case BossStates.BossSkullRaiseSkeletons:
                    {
                        TimeChangeState += BossSkullIncreaseTimeRaiseSkeletons;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldBySkull;
                        monster.SpellChargesMaxCooldown = 0.3f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop2";
                        break;
                    }
                case BossStates.BossSkullRage:
                    {
                        // The 100 seconds are added even though BossAI freezes the timer while
                        // this state lasts.
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        monster.SpellChargesMaxCooldown = 0.35f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "rage";

                        break;
                    }
                case BossStates.BossSkeletonTwinWarriorNormal:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossSkeletonTwinWarriorIncreaseTimeMoveMin, BossSkeletonTwinWarriorIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.ThrowAxe;
                        monster.SpellChargesMaxCooldown = 1.75f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.5f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossSkeletonTwinWarriorBurst:
                    {
                        TimeChangeState += BossSkeletonTwinWarriorIncreaseTimeBurst;
                        monster.SpellType = MonsterSpell.SpellType.ThrowAxeBurst;
                        monster.SpellChargesMaxCooldown = 0.55f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop";
                        break;
                    }
                case BossStates.BossSkeletonTwinWarriorBattlecry:
                    {
                        TimeChangeState += BossSkeletonTwinWarriorIncreaseTimeBattlecry;
                        monster.SpellType = MonsterSpell.SpellType.BattlecryCallHeavySkeleton;
                        monster.SpellChargesMaxCooldown = 0.45f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop2";

                        // This index needs SpecialSounds to hold at least two entries.
                        Sound.PlaySound(SpecialSounds[1]);
                        break;
                    }
                case BossStates.BossSkeletonTwinWarriorRage:
                    {
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.ThrowPoweredAxe;
                        monster.SpellChargesMaxCooldown = 1.25f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0.5f;
                        monster.MainAnimation = "rage";
                        monster.CastAnimation = "cast2";
                        // Rage states overwrite WalkingParameters[0], and no state in this class
                        // restores it.
                        monster.WalkingParameters[0] = 2.25f;
                        Sound.PlaySound(SpecialSounds[0]);
                        // Spawns the head part 0.9 units above the boss's current position.
                        Effect.AddEffect(transform.position + new Vector3(0f, 0.9f, 0f), Vector3.one, Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_head, false, default(Vector2), - 35f, -25, 1f);
                        break;
                    }
                case BossStates.BossSkeletonTwinMageNormal:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossSkeletonTwinMageIncreaseTimeMoveMin, BossSkeletonTwinMageIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.BurstSummonSkullRed;
                        monster.SpellChargesMaxCooldown = 3.5f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.9f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossSkeletonTwinMageRage:
                    {
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldByMage;
                        monster.SpellChargesMaxCooldown = 0.75f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "rage";
                        monster.WalkingParameters[0] = 3.25f;
                        Sound.PlaySound(SpecialSounds[0]);
                        break;
                    }
                case BossStates.BossBoneWallNormal:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossBoneWallIncreaseTimeNormalMin, BossBoneWallIncreaseTimeNormalMax);
                        monster.SpellType = MonsterSpell.SpellType.WallThrowSkullOrBone;
                        monster.SpellChargesMaxCooldown = 0.5f;
                        // Unlike the other Normal states, the bone wall starts its cooldown at
                        // zero.
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossBoneWallBurst:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossBoneWallIncreaseTimeBurstMin, BossBoneWallIncreaseTimeBurstMax);
                        monster.SpellType = MonsterSpell.SpellType.WallThrowBurstRandom;
                        monster.SpellChargesMaxCooldown = 1f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossBoneWallSummonSkeletons:
                    {
                        TimeChangeState += BossBoneWallIncreaseTimeSummonSkeletons;
                        monster.SpellType = MonsterSpell.SpellType.WallSummonSkeletons;
                        monster.SpellChargesMaxCooldown = 0.25f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossVampireAntientNormal:
                    {
                        TimeChangeState += UnityEngine.Random.Range(BossVampireAntientIncreaseTimeMoveMin, BossVampireAntientIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.SummonBatBloody;
                        monster.SpellChargesMaxCooldown = 1.25f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.35f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossVampireAntientSummon:
                    {
                        TimeChangeState += BossVampireAntientIncreaseTimeSummon;
                        monster.SpellType = MonsterSpell.SpellType.SummonMinionVampireLord;
                        monster.SpellChargesMaxCooldown = 3f;
                        // The cooldown starts at 0.25, not at zero or at its 3-second maximum.
                        monster.SpellChargesCooldown = 0.25f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop";
                        Sound.PlaySound(SpecialSounds[0]);
                        break;
                    }
                case BossStates.BossVampireAntientRage:
                    {
                        // BossAI does not freeze this state. The draw only delays the point where
                        // SetNextState starts running each frame without effect.
                        TimeChangeState += UnityEngine.Random.Range(BossVampireAntientIncreaseTimeMoveMin, BossVampireAntientIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.SummonGroupOfBatsBloody;
                        monster.SpellChargesMaxCooldown = 2f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.5f;
                        monster.MainAnimation = "rage";
                        monster.CastAnimation = "cast2";
                        monster.WalkingParameters[0] = 1.5f;
                        break;
                    }
                case BossStates.BossBoneLordNormal:
                    {
                        // With no SetNextState branch, the bone lord stays in Normal until enrage,
                        // whatever the timer does.
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.BoneLordNormalSpell;
                        monster.SpellChargesMaxCooldown = 2.5f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.5f;
                        monster.MainAnimation = "move";
                        break;
                    }
                case BossStates.BossBoneLordRage:
                    {
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.BoneLordRageRandomSpell;
                        monster.SpellChargesMaxCooldown = 1f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0.4f;
                        monster.MainAnimation = "rage";
                        monster.CastAnimation = "cast2";
                        monster.WalkingParameters[0] = 2.75f;
                        break;
                    }
            }
            // Runs for every newState, including states without a case.
            monster.ChangeStates();
        }

        public void Kill()
        {
            // Only the twin warrior and the bone wall have a burst. Every other monsterType spawns
            // nothing.
            switch (monsterType)
            {
                case Monster.TypeOfMonster.Boss_skeleton_twin_warrior:
                    {
                        // Two powered axes 0.4 units to each side and a plain axe in the middle,
                        // all 0.3 units above the boss.
                        LevelGeneration.CreateMonster(Monster.TypeOfMonster.Projectile_throwing_axe_powered,
                        transform.position + new Vector3(-0.4f, 0.3f, 0f), false);
                        LevelGeneration.CreateMonster(Monster.TypeOfMonster.Projectile_throwing_axe_powered,
                        transform.position + new Vector3(0.4f, 0.3f, 0f), false);
                        LevelGeneration.CreateMonster(Monster.TypeOfMonster.Projectile_throwing_axe,
                        transform.position + new Vector3(0f, 0.3f, 0f), false);
                        break;
                    }
                case Monster.TypeOfMonster.Boss_bone_wall:
                    {
                        // 0.25 and its multiples up to 2.5 are exact in binary, so this float loop
                        // runs exactly 21 times, from -2.5 to 2.5. Each step spawns a skull at x =
                        // i, a bone at the mirrored x = -i and a runner skeleton at x = i, all on
                        // SpecialPositions[2].y, for 63 spawns in total.
                        for (float i = -2.50f; i <= 2.50f; i += 0.25f)
                        {
                            LevelGeneration.CreateMonster(Monster.TypeOfMonster.Projectile_throwing_skull,
                            new Vector2(i, SpecialPositions[2].y), false);
                            LevelGeneration.CreateMonster(Monster.TypeOfMonster.Projectile_throwing_bone,
                            new Vector2(-i, SpecialPositions[2].y), false);
                            LevelGeneration.CreateMonster(Monster.TypeOfMonster.Summoned_skeleton_runner,
                            new Vector2(i, SpecialPositions[2].y), false);
                        }
                        break;
                    }

            }
        }
    }
}
