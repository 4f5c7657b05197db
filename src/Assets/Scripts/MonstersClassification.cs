/*
 * Builds lookup tables of tier and classes for every monster type from prefabs under Resources,
 * then answers queries about those types. The queries filter types that carry every requested
 * class and sit within a tier cap, pick one such type at random with a fallback, or find the first
 * type with an exact tier. The query methods read tier and classes through Monster.GetMonsterTier
 * and Monster.GetMonsterClasses rather than the arrays directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class MonsterClassification
    {
        public enum MonsterClass {
            None,
            Common,
            Leader,
            Warrior,

            HeavyArmored,
            MediumArmored,
            LightArmored,
            Wizard,

            Summoned,
            Skeleton,
            Ooze,
            Tutorial,

            Boss,
            Vampire,
            Ghost,
            Spell
        }

        /// <summary>
        /// Indexed by the integer value of Monster.TypeOfMonster, and null until
        /// GenerateClassesAndTiersLists runs.
        /// </summary>
        public static int[] MonstersTiers;
        public static MonsterClass[][] MonstersClasses;

        public MonsterClassification()
        {
        }

        /// <summary>
        /// Walks indices from 0 to CountEnum minus 1 and casts each to the enum, so it relies on
        /// the enum values being exactly those indices. If no prefab matches, the as-cast yields
        /// null and GetComponent throws a NullReferenceException.
        /// </summary>
        public static void GenerateClassesAndTiersLists() {
            int _monsterTypesCount = Main.CountEnum<Monster.TypeOfMonster>();
            MonstersTiers = new int[ _monsterTypesCount ];
            MonstersClasses = new MonsterClass[ _monsterTypesCount ][];

            for ( int i = 0; i < Main.CountEnum<Monster.TypeOfMonster>(); i++ ) {
                if ( i != (int)Monster.TypeOfMonster.None ) {
                    // The path is the enum member's name, so a member named Skeleton_warrior loads
                    // "Monsters/Skeleton_warrior", and renaming a member means renaming its
                    // prefab. Each prefab is loaded once here and again on the next line.
                    MonstersTiers[i] = ( Resources.Load( "Monsters/" + (Monster.TypeOfMonster)i ) as GameObject ).GetComponent<Monster>().Tier;
                    MonstersClasses[i] = ( Resources.Load( "Monsters/" + (Monster.TypeOfMonster)i ) as GameObject ).GetComponent<Monster>().Class;
                } else {
                    // None gets tier -1 and no classes, so the `> -1` check in
                    // GetMonstersWithClasses never lets it through.
                    MonstersTiers[i] = -1;
                    MonstersClasses[i] = new MonsterClass[0];
                }
            }
        }

        /// <summary>
        /// A counter starts at classes.Length and drops by one for each requested class the type
        /// has, breaking at the first miss. A type is kept only if the counter reaches 0. For
        /// example, with {Skeleton, Warrior} and tier 2, a tier-1 type with {Common, Skeleton,
        /// Warrior} counts 2→1→0 and is kept, while a tier-3 type breaks at once. An empty array
        /// leaves the counter at 0, so every type is returned, None included.
        /// </summary>
        public static List<Monster.TypeOfMonster> GetMonstersWithClasses(MonsterClass[] classes, int tier) {
            List<Monster.TypeOfMonster> TypesThatHasClasses = new List<Monster.TypeOfMonster>();

            foreach ( Monster.TypeOfMonster type in Enumerable.Range( 0, Main.CountEnum<Monster.TypeOfMonster>() ) ) {
                int _classCountLeft = classes.Length;
                for (int sample = 0; sample < classes.Length; sample++) {
                    int _testedTypeTier = Monster.GetMonsterTier( type );
                    if ( Monster.GetMonsterClasses( type ).ToList().Contains( classes[sample] ) && _testedTypeTier > -1 && _testedTypeTier <= tier) {
                        _classCountLeft--;
                    } else {
                        break;
                    }
                }
                if ( _classCountLeft == 0 ) {
                    TypesThatHasClasses.Add( type );
                }
            }

            return TypesThatHasClasses;
        }

        /// <summary>
        /// Random.Range with integer bounds excludes the maximum, so every index from 0 to Count−1
        /// is equally likely. The caller's defaultMonster comes back when no type qualifies.
        /// </summary>
        public static Monster.TypeOfMonster GetRandomMonsterWithClasses(MonsterClass[] classes, int tier, Monster.TypeOfMonster defaultMonster) {
            Monster.TypeOfMonster _returnType = defaultMonster;
            List<Monster.TypeOfMonster> _possibleMonsterTypes = GetMonstersWithClasses(classes, tier);

            if (_possibleMonsterTypes.Count > 0) {
                _returnType = _possibleMonsterTypes[UnityEngine.Random.Range(0, _possibleMonsterTypes.Count)];
            }

            return _returnType;
        }

        /// <summary>
        /// Returns the first type in enum order whose tier equals `tier`, not a random one, and
        /// None when nothing matches.
        /// </summary>
        public static Monster.TypeOfMonster MonsterByTier(int tier) {
            Monster.TypeOfMonster _returnType = Monster.TypeOfMonster.None;

            foreach ( Monster.TypeOfMonster type in Enumerable.Range( 0, Main.CountEnum<Monster.TypeOfMonster>() ) ) {
                if ( Monster.GetMonsterTier( type ) == tier ) {
                    _returnType = type;
                    break;
                }
            }

            return _returnType;
        }
    }
}
