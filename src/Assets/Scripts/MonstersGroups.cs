/*
 * Spawns a group of monsters in a formation near the top of the screen and reports a cost for the
 * group. SpawnGroupOfMonsters chooses a layout for the group type, picking at random among several
 * variants, and passes it to FormMonsterGroup. FormMonsterGroup treats the layout as grid offsets
 * around its first entry. It places that first monster at a random horizontal position that keeps
 * the whole formation inside the screen margins. It then places the others relative to it with
 * scaling and random jitter, turns the positions into world points through Camera.main, and
 * creates each monster with LevelGeneration.CreateMonster.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class MonstersGroups
    {
        public MonstersGroups()
        {
        }

        public enum GroupType {
            None,
            TutorialSkeletonRunners,
            TutorialSkeletonWarriors,
            Single,
            Pair,
            Small,
            Medium,
            Big,
            Giant,
            TestTightGroup
        }

        /// <summary>
        /// The returned cost is 0 for tutorial, Single, TestTightGroup and unmatched types, and
        /// 0.5, 2, 2.5, 3.5 and 4.5 for Pair through Giant. Every layout lists (0,0) first because
        /// FormMonsterGroup measures all other offsets from index 0.
        /// </summary>
        public static float SpawnGroupOfMonsters(GroupType typeOfGroup, Monster.TypeOfMonster monsterType) {
            float _returnCost = 0f;
            switch (typeOfGroup) {
                case GroupType.TutorialSkeletonRunners:
                        // Both tutorial cases ignore monsterType and always spawn their fixed
                        // type, here in a three-monster triangle.
                        FormMonsterGroup(Monster.TypeOfMonster.Skeleton_runner, new Vector2[3] {new Vector2(0f, 1f), new Vector2(-.5f, 0f), new Vector2(.5f, 0f)}, 0.1f, 0.075f, 0.035f);
                        break;
                case GroupType.TutorialSkeletonWarriors:
                        FormMonsterGroup(Monster.TypeOfMonster.Skeleton_warrior, new Vector2[3] {new Vector2(0f, 1f), new Vector2(-.5f, 0f), new Vector2(.5f, 0f)}, 0.1f, 0.075f, 0.035f);
                        break;
                case GroupType.Single:
                        // With no randomMaxShift argument the default of 0 applies, so the
                        // horizontal range is limited only by the 0.075 margins.
                        FormMonsterGroup(monsterType, new Vector2[1] {new Vector2(0f, 0f)}, 0.1f, 0.075f);
                        break;
                case GroupType.Pair:
                        _returnCost += 0.5f;
                        // Integer Random.Range excludes its maximum, so this yields 0 or 1 with
                        // equal odds. The same holds for Small (0–5), Medium (0–7), Big (0–11) and
                        // Giant (0–2). Adding a layout branch therefore needs the matching maximum
                        // raised, or the new branch is never chosen.
                        int _random_pair = UnityEngine.Random.Range(0, 2);
                        if (_random_pair == 0) {
                            FormMonsterGroup(monsterType, new Vector2[2] {new Vector2(0f, 0f), new Vector2(0f, 1f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_pair == 1) {
                            FormMonsterGroup(monsterType, new Vector2[2] {new Vector2(0f, 0f), new Vector2(-1f, 0f)}, 0.1f, 0.075f, 0.035f);
                        }
                        break;
                case GroupType.Small:
                        _returnCost += 2f;
                        int _random_small = UnityEngine.Random.Range(0, 6);
                        if (_random_small == 0) {
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(-.75f, 1f), new Vector2(.75f, 1f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_small == 1) {
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(-.75f, -1f), new Vector2(.75f, -1f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_small == 2) {
                            // Layouts 2 and 3 form a vertical column and a horizontal row of
                            // three, one grid unit apart.
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0f, 2f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_small == 3) {
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(-1f, 0f), new Vector2(1f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_small == 4) {
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(.75f, .75f), new Vector2(1.5f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_small == 5) {
                            FormMonsterGroup(monsterType, new Vector2[3] {new Vector2(0f, 0f), new Vector2(-.75f, .75f), new Vector2(-1.5f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        }
                        break;
                case GroupType.Medium:
                        _returnCost += 2.5f;
                        int _random_medium = UnityEngine.Random.Range(0, 8);
                        if (_random_medium == 0) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(-.75f, -1f), new Vector2(-.75f, 1f), new Vector2(0f, -1f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 1) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(-.75f, 0f), new Vector2(.75f, 0f), new Vector2(0f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 2) {
                            // Layouts 2 and 3 form a four-long vertical column and a row extending
                            // to the left.
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0f, 2f), new Vector2(0f, 3f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 3) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(-1f, 0f), new Vector2(-2f, 0f), new Vector2(-3f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 4) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(-.75f, .75f), new Vector2(0f, 1.5f), new Vector2(-.75f, 2.25f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 5) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(.75f, .75f), new Vector2(0f, 1.5f), new Vector2(.75f, 2.25f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 6) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(.75f, -.75f), new Vector2(1.5f, 0f), new Vector2(2.25f, -0.75f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_medium == 7) {
                            FormMonsterGroup(monsterType, new Vector2[4] {new Vector2(0f, 0f), new Vector2(-.75f, -.75f), new Vector2(-1.5f, 0f), new Vector2(-2.25f, -.75f)}, 0.1f, 0.075f, 0.035f);
                        }
                        break;
                case GroupType.Big:
                        _returnCost += 3.5f;
                        int _random_big = UnityEngine.Random.Range(0, 12);
                        if (_random_big == 0) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(-.75f, 0f), new Vector2(.75f, 0f), new Vector2(0f, .75f), new Vector2(0f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 1) {
                            // Layouts 1 and 2 are five-long lines. At shiftStep 0.1 they span 0.4
                            // of the screen width, plus jitter, which narrows the horizontal range
                            // left for the anchor.
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0f, 2f), new Vector2(0f, 3f), new Vector2(0f, 4f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 2) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(-1f, 0f), new Vector2(-2f, 0f), new Vector2(-3f, 0f), new Vector2(-4f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 3) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(-.75f, .75f), new Vector2(-1.5f, 1.5f), new Vector2(-.75f, 2.25f), new Vector2(0f, 3f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 4) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(.75f, .75f), new Vector2(1.5f, 1.5f), new Vector2(.75f, 2.25f), new Vector2(0f, 3f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 5) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(.75f, -.75f), new Vector2(1.5f, 0f), new Vector2(2.25f, -0.75f), new Vector2(3f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 6) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(-.75f, -.75f), new Vector2(-1.5f, 0f), new Vector2(-2.25f, -.75f), new Vector2(-3f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 7) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, .75f), new Vector2(1.5f, 1.5f), new Vector2(2.25f, .75f), new Vector2(3f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 8) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, .75f), new Vector2(1.5f, 1.5f), new Vector2(-.75f, .75f), new Vector2(-1.5f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 9) {
                            // These offsets match layout 7, so that arc is picked 2 times in 12.
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, .75f), new Vector2(1.5f, 1.5f), new Vector2(2.25f, .75f), new Vector2(3f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 10) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, 0f), new Vector2(-.75f, 0f), new Vector2(.375f, .75f), new Vector2(-.375f, .75f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_big == 11) {
                            FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, 0f), new Vector2(-.75f, 0f), new Vector2(.375f, -.75f), new Vector2(-.375f, -.75f)}, 0.1f, 0.075f, 0.035f);
                        }
                        break;
                case GroupType.Giant:
                        _returnCost += 4.5f;
                        int _random_giant = UnityEngine.Random.Range(0, 3);
                        if (_random_giant == 0) {
                            // Nine monsters in a wedge that widens upward: one at the tip, three
                            // in the next row and five in the last. The next layout mirrors it
                            // downward.
                            FormMonsterGroup(monsterType, new Vector2[9] {new Vector2(0f, 0f), new Vector2(0f, .75f), new Vector2(-.75f, 0.75f), new Vector2(.75f, .75f), new Vector2(0f, 1.5f), new Vector2(-.75f, 1.5f), new Vector2(.75f, 1.5f), new Vector2(-1.5f, 1.5f), new Vector2(1.5f, 1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_giant == 1) {
                            FormMonsterGroup(monsterType, new Vector2[9] {new Vector2(0f, 0f), new Vector2(0f, -.75f), new Vector2(-.75f, -.75f), new Vector2(.75f, -.75f), new Vector2(0f, -1.5f), new Vector2(-.75f, -1.5f), new Vector2(.75f, -1.5f), new Vector2(-1.5f, -1.5f), new Vector2(1.5f, -1.5f)}, 0.1f, 0.075f, 0.035f);
                        } else if (_random_giant == 2) {
                            // A plus shape with arms two units long in each direction around the
                            // anchor.
                            FormMonsterGroup(monsterType, new Vector2[9] {new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0f, 2f), new Vector2(0f, -1f), new Vector2(0f, -2f), new Vector2(1f, 0f), new Vector2(2f, 0f), new Vector2(-1f, 0f), new Vector2(-2f, 0f)}, 0.1f, 0.075f, 0.035f);
                        } 
                        break;
                case GroupType.TestTightGroup:
                    // shiftStep 0.01 instead of 0.1 packs the layout ten times tighter than Big
                    // layout 11, which has the same offsets, and no cost is added.
                    FormMonsterGroup(monsterType, new Vector2[5] {new Vector2(0f, 0f), new Vector2(0.75f, 0f), new Vector2(-.75f, 0f), new Vector2(.375f, -.75f), new Vector2(-.375f, -.75f)}, 0.01f, 0.075f, 0.035f);
                    break;
                default:
                    break;
            }
            return _returnCost;
        }

        /// <summary>
        /// Positions are grid units and must contain at least one entry, because index 0 is read
        /// unconditionally and an empty array throws IndexOutOfRangeException. shiftStep converts
        /// grid units to fractions of screen width. screenBordersInterval is the horizontal margin
        /// and randomMaxShift is the largest jitter radius, both as fractions of width.
        /// </summary>
        public static void FormMonsterGroup(Monster.TypeOfMonster monsterType, Vector2[] monstersPositions, float shiftStep, float screenBordersInterval = 0.075f, float randomMaxShift = 0f) {
            // Finds the bounding box of all offsets so the formation's extent on each side of the
            // anchor is known.
            float _minX = monstersPositions[0].x, _maxX = monstersPositions[0].x;
            float _minY = monstersPositions[0].y, _maxY = monstersPositions[0].y;
            for (int i = 1; i < monstersPositions.Length; i++) {
                if (_minX > monstersPositions[i].x) {
                    _minX = monstersPositions[i].x;
                }
                if (_maxX < monstersPositions[i].x) {
                    _maxX = monstersPositions[i].x;
                }
                if (_minY > monstersPositions[i].y) {
                    _minY = monstersPositions[i].y;
                }
                if (_maxY < monstersPositions[i].y) {
                    _maxY = monstersPositions[i].y;
                }
            }
            // The extents around the anchor include the jitter radius. For Small layout 0 with
            // shiftStep 0.1 and jitter 0.035, left = 0.75·0.1+0.035 = 0.11, right = 0.11, bottom =
            // 0.035 and top = 0.1+0.035 = 0.135.
            float _sizeLeftInScreenX = (monstersPositions[0].x - _minX)*shiftStep + randomMaxShift;
            float _sizeRightInScreenX = (_maxX - monstersPositions[0].x)*shiftStep + randomMaxShift;
            float _sizeBottomInScreenY = (monstersPositions[0].y - _minY)*shiftStep + randomMaxShift;
            float _sizeTopInScreenY = (_maxY - monstersPositions[0].y)*shiftStep + randomMaxShift;

            // In that example X is drawn from Range(0.185, 0.815)·Width, so no member can cross
            // the 0.075 margins. Y uses Width as its unit, as the offsets do, so spacing is equal
            // on both axes. The bottom extent is added so the lowest member, jitter included, is
            // still at least 0.025·Width above ShiftY()+Height().
            Vector2 _firstMonsterPos = new Vector2(UnityEngine.Random.Range(screenBordersInterval + _sizeLeftInScreenX, 1f - screenBordersInterval - _sizeRightInScreenX)*GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() + (0.025f + _sizeBottomInScreenY) * GameScreen.Width());
            // The Vector2 converts to a Vector3 with z 0, and only x and y of the world point are
            // passed on.
            Vector3 _firstMonsterWorldPos = Camera.main.ScreenToWorldPoint(_firstMonsterPos);
            Vector2 _firstMonsterWorldPos2 = new Vector2(_firstMonsterWorldPos.x, _firstMonsterWorldPos.y);

            // The flag is true for every member of a multi-monster group, including this anchor,
            // and false only for a lone monster.
            LevelGeneration.CreateMonster(monsterType, _firstMonsterWorldPos2, monstersPositions.Length > 1);

            for (int i = 1; i < monstersPositions.Length; i++) {
                // The angle is uniform, and so is the radius between 0 and randomMaxShift. That
                // clusters jitter toward the centre rather than spreading it evenly over the disc,
                // and a zero randomMaxShift gives no jitter.
                float _randomAngle = UnityEngine.Random.Range( 0, 2 * Mathf.PI );
                float _randomShift = UnityEngine.Random.Range( 0, randomMaxShift );
                Vector2 _randomVector = new Vector2( Mathf.Cos( _randomAngle ) * _randomShift, Mathf.Sin( _randomAngle ) * _randomShift );

                // For example, offset (0.75, 1) with shiftStep 0.1 becomes (0.075, 0.1), which is
                // then scaled by Width.
                Vector2 _monsterInterval = (monstersPositions[i] - monstersPositions[0]) * shiftStep;

                // Offsets are added to the anchor's screen position, so every member shares the
                // anchor's random X and Y.
                Vector2 _monsterPos = _firstMonsterPos + new Vector2((_monsterInterval.x + _randomVector.x)*GameScreen.Width(), (_monsterInterval.y + _randomVector.y)*GameScreen.Width());
            
                Vector3 _monsterWorldPos = Camera.main.ScreenToWorldPoint(_monsterPos);
                Vector2 _monsterWorldPos2 = new Vector2(_monsterWorldPos.x, _monsterWorldPos.y);

                LevelGeneration.CreateMonster(monsterType, _monsterWorldPos2, true);
            }
        }
    }
}
