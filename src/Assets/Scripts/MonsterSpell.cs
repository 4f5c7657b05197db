/*
 * Declares a Unity component whose only content is the set of spell identifiers monsters can refer
 * to; it has no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class MonsterSpell : MonoBehaviour
    {
        /// <summary>
        /// Members take consecutive integers in declaration order, starting with None at 0, and
        /// blank lines do not affect this. Inserting a member mid-list renumbers every member after
        /// it, which changes any integer already stored for them.
        /// </summary>
        public enum SpellType {
            None,
            TeleportPurple,
            SummonSkullRed,
            SummonSkeletonWarrior,
            SummonOozeSlime,
            SummonSkullEliteRed,
            SummonSkeletonWarriorOnFieldBySkull,
            ThrowAxe,
            ThrowAxeBurst,
            BattlecryCallHeavySkeleton,
            ThrowPoweredAxe,
            BurstSummonSkullRed,
            SummonSkeletonWarriorOnFieldByMage,
            WallThrowSkullOrBone,
            WallThrowBurstRandom,
            WallSummonSkeletons,

            VampireCommonTransformToBat,
            VampireCommonTransformToVampire,
            SummonBatBloody,
            
            MinionVampireCommonTransformToBat,
            MinionVampireCommonTransformToVampire,
            SummonMinionVampireLord,
            SummonGroupOfBatsBloody,

            MagicShield,
            GhostDodge,
            BansheeDodge,
            LifetimeResizing,

            BoneLordNormalSpell,
            BoneLordRageRandomSpell
        }

        public MonsterSpell()
        {
        }
    }
}
