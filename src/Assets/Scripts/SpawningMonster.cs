/*
 * Holds one monster to spawn: its type, its position and whether it moves in a group, copied by
 * the constructor as given.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class SpawningMonster
    {
        public Monster.TypeOfMonster MonsterType;
        public Vector2 Position;
        public bool MoveInGroup;

        public SpawningMonster(Monster.TypeOfMonster monsterType, Vector2 position, bool moveInGroup)
        {
            MonsterType = monsterType;
            Position = position;
            MoveInGroup = moveInGroup;
        }
    }
}
