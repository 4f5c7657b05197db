/*
 * Computes the game's level balance from a level number: which objectives a level has and how many
 * kills they need, which modifiers (level features) apply, monster strength and loot scaling, wave
 * counts and lengths, upgrade and wall costs, and each world's boss. Many methods first convert
 * the raw number with ActualLevelNumber, which drops one number per LevelMap.LevelsInWorldCount.
 * Level 0 gets fixed results of its own: the Complete_tutorial objective, two New_monster features
 * and an upgrade-cost reward. Spell-objective kill targets are multiplied by MaximumWaves, so
 * targets grow with the wave count. Level features are built into one list, and each new feature
 * is chosen against the ones already added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Declares no instance fields; every member is static or const.
    /// </summary>
    public struct Balance
    {
        /// <summary>
        /// Complete_level must stay the first member, because GetObjectivesByLevelNumber creates
        /// Objective arrays whose unset slots keep the default value 0.
        /// </summary>
        public enum Objective
        {
            Complete_level,             //Пройти уровень
            Complete_tutorial,          //Пройти обучение
            Kill_boss,                  //Убить босса
            Dont_receive_damage,        //Не получать урон от монстров
            Use_fire_spells,            //Использовать только заклинания огня и света
            Perfect_aiming,             //Не тратить заклинания огона и света на оствшихся монстров
            Combo_kill,                 //Убить <b>GameEssentials.BonusCountForKill</b> монстра(-ов) одной волной заклинания
            Ice_crusher,                //Убить <b>N</b> монстров с помощью заклинания ледяного разрушителя
            Kill_with_fireball,         //Убить <b>N</b> монстров с помощью заклинания огненного шара в числе убитых несколько за раз
            Kill_with_pyroblast,        //Убить <b>N</b> монстров с помощью заклинания пирокласта в числе убитых несколько за раз
            Kill_with_windflaw,         //Убить <b>N</b> монстров с помощью заклинания ветреного вихря в числе убитых несколько за раз
            Kill_with_acidcloud,        //Убить <b>N</b> монстров с помощью заклинания кислотного тумана в числе убитых несколько за раз
            Kill_with_thunderstorm      //Убить <b>N</b> монстров с помощью заклинания магического шторма в числе убитых несколько за раз
        }

        public enum GameResource
        {
            None,
            Gold,
            Stars,
            RealMoney
        }

        /// <summary>
        /// LevelAntiFeature treats each Increase_ member and its Decrease_ counterpart as
        /// opposites, and generation skips a feature whose opposite is already on the level. None
        /// means both "no feature" and "no opposite".
        /// </summary>
        public enum LevelFeature
        {
            None,

            Increase_gold,
            Decrease_gold,

            Increase_damage,
            Decrease_damage,

            Increase_speed,
            Decrease_speed,

            Increase_health,
            Decrease_health,

            Immune_fire,
            Immune_frost,
            Immune_air,
            Immune_acid,
            Immune_lightning,

            Health_regen,

            New_monster,
            Boss
        }

        /// <summary>
        /// Colours that FeatureTextColor returns for the features it marks bad or good.
        /// </summary>
        private static readonly Color FeatureTextColorBad = new Color(0.8f, 0.4f, 0.4f);
        private static readonly Color FeatureTextColorGood = new Color(0.45f, 0.75f, 0.45f);

		public const float MinDamage = 1f;
		public const int ObjectiveComboCount = 4;

        /// <summary>
        /// Each spell objective has a kill-count range and a level range.
        /// ObjectiveDifficultyScaledNumber interpolates linearly from the Min count at the Min
        /// level to the Max count at the Max level, then multiplies by the level's wave count. The
        /// windflaw, acid cloud and thunderstorm MinDifficultyLevel values also control when
        /// KillWithSpellObjective may pick those spells.
        /// </summary>
        public const int ObjectiveIceCrushedMonstersCountMin = 4;						//Минимальное количество монстров для заклинания ледяного разрушителя
		public const int ObjectiveIceCrushedMonstersCountMax = 10;						//Максимальной количество монстров для заклинания ледяного разрушителя
		public const int ObjectiveIceCrushedMinDifficultyLevel = 1;						//Минимальный номер уровня для задания уничтожения монстров ледяным разрушителем
		public const int ObjectiveIceCrushedMaxDifficultyLevel = 200;					//Максимальный номер уровня для задания уничтожения монстров ледяным разрушителем
		public const int ObjectiveKillWithFireballMonstersCountMin = 8;					//Минимальное количество монстров для заклинания огненного шара
		public const int ObjectiveKillWithFireballMonstersCountMax = 16;				//Максимальное количество монстров для заклинания огненного шара
	    public const int ObjectiveKillWithFireballMinDifficultyLevel = 1;
        public const int ObjectiveKillWithFireballMaxDifficultyLevel = 200;
        public const int ObjectiveKillWithPyroblastMonstersCountMin = 8;				//Минимальное количество монстров для заклинания пирокласта
		public const int ObjectiveKillWithPyroblastMonstersCountMax = 16;				//Максимальное количество монстров для заклинания пирокласта
		public const int ObjectiveKillWithPyroblastMinDifficultyLevel = 1;
        public const int ObjectiveKillWithPyroblastMaxDifficultyLevel = 200;
	    public const int ObjectiveKillWithWindflawMonstersCountMin = 2;					//Минимальное количество монстров для заклинания ветреного вихря
		public const int ObjectiveKillWithWindflawMonstersCountMax = 4;				    //Максимальное количество монстров для заклинания ветреного вихря
		public const int ObjectiveKillWithWindflawMinDifficultyLevel = 21;				//Минимальный номер уровня для задания уничтожения монстров ветреным вихрем
		public const int ObjectiveKillWithWindflawMaxDifficultyLevel = 200;				//Максимальный номер уровня для задания уничтожения монстров ветреным вихрем
		public const int ObjectiveKillWithAcidcloudMonstersCountMin = 8;				//Минимальное количество монстров для заклинания кислотного тумана
		public const int ObjectiveKillWithAcidcloudMonstersCountMax = 16;				//Максимальное количество монстров для заклинания кислотного тумана
		public const int ObjectiveKillWithAcidcloudMinDifficultyLevel = 41;				//Минимальный номер уровня для задания уничтожения монстров кислотным туманом
		public const int ObjectiveKillWithAcidcloudMaxDifficultyLevel = 200;			//Максимальный номер уровня для задания уничтожения монстров кислотным туманом
		public const int ObjectiveKillWithThunderstormMonstersCountMin = 8;				//Минимальное количество монстров для заклинания магического шторма
		public const int ObjectiveKillWithThunderstormMonstersCountMax = 16;			//Максимальное количество монстров для заклинания магического шторма
		public const int ObjectiveKillWithThunderstormMinDifficultyLevel = 61;			//Минимальный номер уровня для задания уничтожения монстров магическим штормом
		public const int ObjectiveKillWithThunderstormMaxDifficultyLevel = 200;			//Максимальный номер уровня для задания уничтожения монстров магическим штормом

		/// <summary>
		/// The reward is (19 + actual level number) * 100 coins, so actual level 1 pays 2000 and
		/// actual level 31 pays 5000.
		/// </summary>
		private const int ObjectiveRewardStartingLevel = 19;							//Минимальный номер уровня объектива, за который начисляется вознаграждение
		private const int ObjectiveRewardPerLevel = 100;								//Количество монет, вознаграждения, начисляемое за каждые ObjectiveRewardPerLevel

		/// <summary>
		/// UpgradeCost multiplies its computed cost level by this, turning cost level 3 into 3000.
		/// </summary>
		public const int UpgradeCostPerLevel = 1000;

		/// <summary>
		/// RandomWaveLength draws between these two bounds.
		/// </summary>
		private const float WaveMinLength = 10f;										//Минимальная длина волны в секундах
		private const float WaveMaxLength = 20f;										//Максимальная длина волны в секундах
		public const float WaveInterval = 2f;											//Интервал между волнами в секундах
		
		/// <summary>
		/// Multipliers for each level feature. LevelFeatureText shows them as percentages: 1.5
		/// gives +50% and 0.6667 gives -33%.
		/// </summary>
		public const float LevelFeatureKoefIncreaseGold = 1.5f;
		public const float LevelFeatureKoefDecreaseGold = 0.6667f;

		public const float LevelFeatureKoefIncreaseDamage = 2f;
		public const float LevelFeatureKoefDecreaseDamage = 0.5f;

		public const float LevelFeatureKoefIncreaseSpeed = 1.5f;
		public const float LevelFeatureKoefDecreaseSpeed = 0.6667f;

		public const float LevelFeatureKoefIncreaseHealth = 1.5f;
		public const float LevelFeatureKoefDecreaseHealth = 0.6667f;

		/// <summary>
		/// Immunity factors are shown as the share removed, so 0.67 reads as 33% and 0.5 as 50%.
		/// </summary>
		public const float LevelFeatureKoefImmuneFire = 0.67f;
		public const float LevelFeatureKoefImmuneFrost = 0.5f;
		public const float LevelFeatureKoefImmuneAir = 0.5f;
		public const float LevelFeatureKoefImmuneAcid = 0.5f;
		public const float LevelFeatureKoefImmuneLightning = 0.5f;

		/// <summary>
		/// Health_regen is labelled with localized text, not with this value.
		/// </summary>
		public const float LevelFeatureKoefHealthRegen = 20;

            
        /// <summary>
        /// Returns the kill target for a spell objective at a level; only the six spell-kill types
        /// set ranges here. Fireball at level 101: the clamp gives 101, the scale is (101-1)/199 ≈
        /// 0.503, and 8 + (int)(8 * 0.503) = 12. MaximumWaves(101) is 7, so the target is 84.
        /// </summary>
        public static int ObjectiveDifficultyScaledNumber(int level, Objective objectiveType)
		{
			int min = 0, max = 0;
			int nmin = 0, nmax = 0;
			float wavesMulti = 1f;

			switch (objectiveType)
			{
				case Objective.Ice_crusher:
					nmin = ObjectiveIceCrushedMonstersCountMin;
					nmax = ObjectiveIceCrushedMonstersCountMax;
					min = ObjectiveIceCrushedMinDifficultyLevel;
					max = ObjectiveIceCrushedMaxDifficultyLevel;
					// The multiplier is the wave count for the same level, so targets rise on
					// levels that have more waves.
					wavesMulti = MaximumWaves(level);
					break;
				case Objective.Kill_with_fireball:
	                nmin = ObjectiveKillWithFireballMonstersCountMin;
					nmax = ObjectiveKillWithFireballMonstersCountMax;
					min = ObjectiveKillWithFireballMinDifficultyLevel;
					max = ObjectiveKillWithFireballMaxDifficultyLevel;
					wavesMulti = MaximumWaves(level);
					break;
				case Objective.Kill_with_pyroblast:
				    nmin = ObjectiveKillWithPyroblastMonstersCountMin;
				    nmax = ObjectiveKillWithPyroblastMonstersCountMax;
					min = ObjectiveKillWithPyroblastMinDifficultyLevel;
					max = ObjectiveKillWithPyroblastMaxDifficultyLevel;
					wavesMulti = MaximumWaves(level);
					break;
				case Objective.Kill_with_windflaw:
					nmin = ObjectiveKillWithWindflawMonstersCountMin;
					nmax = ObjectiveKillWithWindflawMonstersCountMax;
					min = ObjectiveKillWithWindflawMinDifficultyLevel;
					max = ObjectiveKillWithWindflawMaxDifficultyLevel;
					wavesMulti = MaximumWaves(level);
					break;
				case Objective.Kill_with_acidcloud:
				    nmin = ObjectiveKillWithAcidcloudMonstersCountMin;
				    nmax = ObjectiveKillWithAcidcloudMonstersCountMax;
				    min = ObjectiveKillWithAcidcloudMinDifficultyLevel;
					max = ObjectiveKillWithAcidcloudMaxDifficultyLevel;
					wavesMulti = MaximumWaves(level);
					break;
				case Objective.Kill_with_thunderstorm:
				    nmin = ObjectiveKillWithThunderstormMonstersCountMin;
				    nmax = ObjectiveKillWithThunderstormMonstersCountMax;
					min = ObjectiveKillWithThunderstormMinDifficultyLevel;
					max = ObjectiveKillWithThunderstormMaxDifficultyLevel;
					wavesMulti = MaximumWaves(level);
					break;
			}

			// The level's position inside [min, max], from 0 to 1. Levels below min clamp to 0, so
			// windflaw at level 10 scales as level 21 and yields its minimum of 2 before the wave
			// multiplier.
			float levelScale = (Mathf.Clamp(level, min, max) - min) / (float)(max - min);
			// The cast to int truncates, so the count reaches nmax only at the top of the level
			// range.
			int result = nmin + (int)((nmax - nmin) * levelScale);

			//объекty завязаны на убийство стольки-то монстров, котоыре могут заспавниться за все заявленные волны, иначе они бессмысленны
			//пример: если для объекта нужно убить 5 монстров, то заспавнится их должно быть минимум 5 из всех волн на уровне, иначе уровень не пройти
			result = (int)(result * wavesMulti);

			return result;
		}

		/// <summary>
		/// Formats progress as "current/target", e.g. 3 kills against a target of 84 gives "3/84".
		/// The target is recomputed on every call.
		/// </summary>
		public static string ObjectiveProgressText(int currentProgress, int level, Objective objectiveType)
		{
			return currentProgress + "/" + ObjectiveDifficultyScaledNumber(level, objectiveType);
		}

		/// <summary>
		/// Level 0 has a fixed scale of 1. Otherwise strength starts at 0.5 and grows by 0.25 per
		/// actual level, so actual level 1 gives 0.75 and actual level 6 gives 2.0.
		/// </summary>
		public static float MonsterStrengthScale(int level)
		{
			float result = 1f; //strength on first level of the first world;

			if (level != 0)
				result = 0.5f + (ActualLevelNumber(level)) * 0.25f;
			
			return result;
		}

		/// <summary>
		/// Loot starts at 1 and grows by 0.25 per actual level, so actual level 4 gives 2.0. There
		/// is no special case for level 0, which yields 1 through the formula.
		/// </summary>
		public static float MonsterLootDropScale(int level)
		{
			float result = 1f + ActualLevelNumber(level) * 0.25f;

			return result;
		}

		/// <summary>
		/// Returns an upgrade step's cost in coins. With maxProgress -1 the cost level grows
		/// linearly as progress * minLevelOfCost. Otherwise it follows a 2.25 power curve from
		/// minLevelOfCost at progress 1 to maxLevelOfCost at progress == maxProgress. Example with
		/// min 1, max 10, maxProgress 5 and progress 3: (2/4)^2.25 ≈ 0.21, and 9 * 0.21 truncates
		/// to 1, so the cost level is 2 and the cost is 2000.
		/// </summary>
		public static int UpgradeCost(int progress, int maxProgress, int minLevelOfCost, int maxLevelOfCost)
		{
			int result = 0;

			float pow = 2.25f;
			int part = 0;

			if (maxProgress == -1)
			{
				part = progress * minLevelOfCost;
			}
			else
			{
				// The cast truncates the curve value, so early progress steps often stay at
				// minLevelOfCost.
				part = minLevelOfCost + (int) ((maxLevelOfCost - minLevelOfCost) * Mathf.Pow(((progress - 1)/(float) (maxProgress - 1)), pow));
			}

			result = part * UpgradeCostPerLevel;
            
            return result;
		}

		/// <summary>
		/// Uses the actual level number a and the world quotient w = levelNumber /
		/// LevelsInWorldCount. The result interpolates from 1 + a toward 1 + 3a by k = (w - 1) /
		/// 99. At w = 1 the result is 1 + a; from w = 100 on, k is capped at 1 and the result is 1
		/// + 3a.
		/// </summary>
		public static int WallProgressRequirements(int levelNumber)
		{
			// Same expression as ActualLevelNumber, written out inline.
			int wStart = 1 + (levelNumber - levelNumber/LevelMap.LevelsInWorldCount);
			int wEnd = 1 + (levelNumber - levelNumber/LevelMap.LevelsInWorldCount) * 3;

			double kWallLevelsEnd = (levelNumber/LevelMap.LevelsInWorldCount - 1) / 99d;
			if(kWallLevelsEnd > 1)
				kWallLevelsEnd = 1;

			int result = wStart + (int)((wEnd - wStart)*kWallLevelsEnd);

			return result;
		}

		/// <summary>
		/// The gold price is 15 times the previous level's objective reward. For level 1 the
		/// previous level is 0, so this uses the level-0 reward, the first Magic_damage upgrade
		/// cost.
		/// </summary>
		public static int WallGoldRequirements(int levelNumber)
		{
			int result = GetObjectiveRewardByLevelNumber(levelNumber - 1) * 15;

			return result;
		}

		/// <summary>
		/// Picks objectives by the level's position in its world (levelNumber %
		/// LevelsInWorldCount). Remainders 1 to 4 give Complete_level, a no-damage or
		/// perfect-aiming objective, and a spell objective. Remainder 5 gives Kill_boss plus two
		/// spell objectives. Other remainders leave all three slots at Complete_level. Level 0
		/// returns a one-element array, so callers must not assume length 3.
		/// </summary>
		public static Objective[] GetObjectivesByLevelNumber(int levelNumber)
		{
			Objective[] result = new Objective[3];

			if (levelNumber != 0)
			{
				int objectiveScheme = levelNumber % LevelMap.LevelsInWorldCount;

				if(objectiveScheme == 1)
				{
					result[0] = Objective.Complete_level;
					result[1] = Objective.Dont_receive_damage;
					// Shift -1 picks the spell from (actual level - 1) % 6, so consecutive levels
					// cycle through the spells.
					result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1); 
				}
				else if(objectiveScheme == 2)
				{
					result[0] = Objective.Complete_level;
					result[1] = Objective.Dont_receive_damage;
					result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if(objectiveScheme == 3)
				{
					result[0] = Objective.Complete_level;
					result[1] = Objective.Perfect_aiming;
					result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
                else if (objectiveScheme == 4)
				{
					result[0] = Objective.Complete_level;
					result[1] = Objective.Dont_receive_damage;
					result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if(objectiveScheme == 5)
				{
					result[0] = Objective.Kill_boss;
					result[1] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
					// Shift 1 is two slots ahead, but fallbacks can still map both to one spell.
					// At actual level 9, index 2 gives pyroblast and index 4 falls back to
					// pyroblast below level 41. The retry with shift 2 uses index 5, which falls
					// back to fireball.
					result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), 1);

				    if (result[1] == result[2])
				        result[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), 2);
				}
			}
			else
				result = new[] { Objective.Complete_tutorial };

			return result;
		}

		/// <summary>
		/// Maps (levelNumber + shift) % 6 to a spell objective. Windflaw, acid cloud and
		/// thunderstorm are used only once the unshifted level reaches their MinDifficultyLevel.
		/// Before that, slots 3, 4 and 5 fall back to ice crusher, pyroblast and fireball, so those
		/// spells repeat.
		/// </summary>
		private static Objective KillWithSpellObjective(int levelNumber, int shift)
		{
            switch ((levelNumber + shift) % 6)
            {
                case 0:
                    return Objective.Ice_crusher;
                case 1:
                    return Objective.Kill_with_fireball;
                case 2:
                    return Objective.Kill_with_pyroblast;
                case 3:
                    if (levelNumber >= ObjectiveKillWithWindflawMinDifficultyLevel)
                        return Objective.Kill_with_windflaw;
                    return Objective.Ice_crusher;
                case 4:
                    if (levelNumber >= ObjectiveKillWithAcidcloudMinDifficultyLevel)
                        return Objective.Kill_with_acidcloud;
                    return Objective.Kill_with_pyroblast;
                case 5:
                    if (levelNumber >= ObjectiveKillWithThunderstormMinDifficultyLevel)
                        return Objective.Kill_with_thunderstorm;
                    return Objective.Kill_with_fireball;
                default:
                    return Objective.Kill_with_fireball;

            }
		}

		/// <summary>
		/// Level 0 reuses the first Magic_damage upgrade cost as its reward; other levels use the
		/// reward constants above.
		/// </summary>
		public static int GetObjectiveRewardByLevelNumber(int levelNumber)
		{
			int result;

			if (levelNumber != 0)
				result = (ObjectiveRewardStartingLevel + ActualLevelNumber(levelNumber)) * ObjectiveRewardPerLevel;
			else
				result = Upgrades.Cost(Upgrades.UpgradeType.Magic_damage, 1);

			return result;
		}

		/// <summary>
		/// The wave count follows a fixed 12-level cycle of values from 4 to 8; actual level 13
		/// uses entry 1 and gets 4 waves. The initial 6 stays only for a remainder not listed,
		/// which only a negative input produces.
		/// </summary>
		public static int MaximumWaves(int actualLevelNumber)
		{
			int result = 6;

			switch(actualLevelNumber % 12)
            {
				case 0: result = 6; break;
				case 1: result = 4; break;
				case 2: result = 6; break;
				case 3: result = 8; break;
				case 4: result = 5; break;
				case 5: result = 7; break;
				case 6: result = 6; break;
				case 7: result = 8; break;
				case 8: result = 6; break;
				case 9: result = 4; break;
				case 10: result = 7; break;
				case 11: result = 5; break;

            }

			return result;
		}

		/// <summary>
		/// Random.Range with float arguments can return either bound, so lengths lie within 10 to
		/// 20 seconds.
		/// </summary>
		public static float RandomWaveLength()
		{
			float result = UnityEngine.Random.Range(WaveMinLength, WaveMaxLength);

			return result;
		}

		/// <summary>
		/// Order matters: Boss and New_monster go in first, then GenerateLevelFeatures results,
		/// each checked against the list built so far so it neither repeats nor opposes an earlier
		/// entry. One good and one bad feature are always added. Further bad features and element
		/// immunities come on certain level cycles, the later ones only while the list holds fewer
		/// than 4 entries. Level 0 returns New_monster twice.
		/// </summary>
		public static List<LevelFeature> GetLevelFeaturesByLevelNumber(int levelNumber)
		{
			List<LevelFeature> result = new List<LevelFeature>();

			if(levelNumber != 0)
			{
				int actualLevelNumber = ActualLevelNumber(levelNumber);

				if (levelNumber % LevelMap.LevelsInWorldCount == 5)
					result.Add(LevelFeature.Boss);

				// Adds New_monster when a new monster tier starts at this actual level.
				if (MonsterClassification.MonsterByTier(actualLevelNumber) != Monster.TypeOfMonster.None)
					result.Add(LevelFeature.New_monster);

				// With stepSize 1 and shift 2 the good feature follows (actual + 2) % 6, so actual
				// level 2 gives step 4, Decrease_health.
				result.Add(GenerateLevelFeatures(result, actualLevelNumber, 1, 2, true, false));
				// The bad feature follows actual % 7 and must not oppose the good one. At actual
				// level 2, step 2 is Increase_health, the opposite of Decrease_health, so the
				// shift moves on to step 3 and Increase_speed is taken.
				result.Add(GenerateLevelFeatures(result, actualLevelNumber, 1, 0, false, false));
				// Extra bad features come every 8 actual levels and step by actual / 8, so they
				// change more slowly.
				if (actualLevelNumber % 8 == 4)
					result.Add(GenerateLevelFeatures(result, actualLevelNumber, 8, 0, false, false));
                if (actualLevelNumber % 8 == 6)
				    result.Add(GenerateLevelFeatures(result, actualLevelNumber, 8, 4, false, false));

				// These three checks see the count grown by the earlier ones, so a level matching
				// several cycles may get only the first. The last two add element immunities, from
				// actual level 6 and 16 on.
				if (result.Count < 4 && actualLevelNumber % 6 == 3)
                    result.Add(GenerateLevelFeatures(result, actualLevelNumber, 6, 2, false, false));
                if (result.Count < 4 && actualLevelNumber > 5 && actualLevelNumber % 3 == 1)
                    result.Add(GenerateLevelFeatures(result, actualLevelNumber, 3, -1, false, true));
                if (result.Count < 4 && actualLevelNumber > 15 && actualLevelNumber % 2 == 1)
                    result.Add(GenerateLevelFeatures(result, actualLevelNumber, 2, 1, false, true));

				// Trims the list for specific actual levels. Each line removes by value the entry
				// now at the given index, so that level must have produced at least that many
				// entries. List.Remove drops the first equal entry.
				if (actualLevelNumber == 3)
					result.Remove(result[1]);
				if (actualLevelNumber == 4)
					result.Remove(result[3]);
				if (actualLevelNumber == 6)
					result.Remove(result[2]);
				if (actualLevelNumber == 7)
					result.Remove(result[1]);
				if (actualLevelNumber == 10)
					result.Remove(result[3]);
				if (actualLevelNumber == 19)
					result.Remove(result[3]);
				if (actualLevelNumber == 20)
					result.Remove(result[2]);
			}
			else
			{
				result.Add(LevelFeature.New_monster);
				result.Add(LevelFeature.New_monster);
			}

			return result;
		}

		/// <summary>
		/// Picks one feature by step = (actual / stepSize + shift) % MaxStep, using a table of 6
		/// entries for good features, 5 for immunities and 7 otherwise; immunity wins when both
		/// flags are set. If the candidate or its opposite is already in features, shift grows by
		/// one and the next entry is tried. After 1000 tries the last candidate is returned even if
		/// it clashes. The caller adds the result to the list.
		/// </summary>
		static LevelFeature GenerateLevelFeatures(List<LevelFeature> features, int actualLevelNumber, int stepSize, int stepShift, bool good, bool elementImmune)
		{
			LevelFeature result = LevelFeature.None;

			int MaxStep = 7;
			if (good)
				MaxStep = 6;
			if (elementImmune)
				MaxStep = 5;

			int shift = stepShift;

			for(int i = 0; i < 1000; i++)
			{
				// Because shift rises by one per attempt, step walks the table cyclically, and
				// after MaxStep attempts the same candidates come round again.
				int step = ((actualLevelNumber/stepSize) + shift) % MaxStep;

				if(good)
				{
					switch (step)
					{
						case 1: result = LevelFeature.Decrease_speed; break;
						case 2: result = LevelFeature.Decrease_damage; break;
						case 3: result = LevelFeature.Increase_gold; break;
						case 4: result = LevelFeature.Decrease_health; break;
						case 5: result = LevelFeature.Decrease_damage; break;
						case 0: result = LevelFeature.Increase_gold; break;
					}
				}
				else
				{
					if(!elementImmune)
					{
                        switch (step)
                        {
                            case 1: result = LevelFeature.Increase_damage; break;
                            case 2: result = LevelFeature.Increase_health; break;
                            case 3: result = LevelFeature.Increase_speed; break;
                            case 4: result = LevelFeature.Health_regen; break;
                            case 5: result = LevelFeature.Decrease_gold; break;
                            case 6: result = LevelFeature.Increase_health; break;
                            case 0: result = LevelFeature.Increase_speed; break;
                        }
					}
					else
					{
						switch(step)
						{
							case 1: result = LevelFeature.Immune_frost; break;
							case 2: result = LevelFeature.Immune_fire; break;
							case 3: result = LevelFeature.Immune_air; break;
							case 4: result = LevelFeature.Immune_acid; break;
							case 0: result = LevelFeature.Immune_lightning; break;
						}
					}
				}

				if (!LevelAntiFeatureOrCloneExists(result, features))
					break;

				shift++;

				if (i == 1000)
					DebugLogger.LogError("Can't create features for level, wrong algorythm");
			}


			if (result == LevelFeature.None)
				DebugLogger.LogError("Level features generation failed");
			
			return result;
		}

		/// <summary>
		/// Scans the list for the same feature or its opposite. Features with no opposite map to
		/// None, so for them only a duplicate, or a None already in the list, counts as a clash.
		/// </summary>
		static bool LevelAntiFeatureOrCloneExists(LevelFeature feature, List<LevelFeature> features)
		{
			bool result = false;

			for(int i = 0; i < features.Count; i++)
			{
				if(features[i] == feature || features[i] == LevelAntiFeature(feature))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Pairs each Increase_ feature with its Decrease_ counterpart in both directions; every
		/// other feature gives None.
		/// </summary>
		static LevelFeature LevelAntiFeature(LevelFeature feature)
		{
			LevelFeature levelAntiFeature = LevelFeature.None;

			switch(feature) 
			{
				case LevelFeature.Increase_damage: levelAntiFeature = LevelFeature.Decrease_damage; break;
				case LevelFeature.Increase_gold: levelAntiFeature = LevelFeature.Decrease_gold; break;
				case LevelFeature.Increase_health: levelAntiFeature = LevelFeature.Decrease_health; break;
				case LevelFeature.Increase_speed: levelAntiFeature = LevelFeature.Decrease_speed; break;
				case LevelFeature.Decrease_damage: levelAntiFeature = LevelFeature.Increase_damage; break;
				case LevelFeature.Decrease_gold: levelAntiFeature = LevelFeature.Increase_gold; break;
				case LevelFeature.Decrease_health: levelAntiFeature = LevelFeature.Increase_health; break;
				case LevelFeature.Decrease_speed: levelAntiFeature = LevelFeature.Increase_speed; break;
			}

			return levelAntiFeature;
		}

		/// <summary>
		/// Bad colour for Increase_damage, Increase_health, Increase_speed, Decrease_gold, all
		/// immunities and Health_regen. Good colour for the opposite pairs and Increase_gold. None,
		/// New_monster and Boss fall through to black.
		/// </summary>
		public static Color FeatureTextColor(LevelFeature feature)
		{
			switch(feature)
			{
				case LevelFeature.Increase_damage: return FeatureTextColorBad;
                case LevelFeature.Increase_gold: return FeatureTextColorGood;
                case LevelFeature.Increase_health: return FeatureTextColorBad;
                case LevelFeature.Increase_speed: return FeatureTextColorBad;
                case LevelFeature.Decrease_damage: return FeatureTextColorGood;
                case LevelFeature.Decrease_gold: return FeatureTextColorBad;
                case LevelFeature.Decrease_health: return FeatureTextColorGood;
                case LevelFeature.Decrease_speed: return FeatureTextColorGood;
                case LevelFeature.Immune_acid: return FeatureTextColorBad;
                case LevelFeature.Immune_fire: return FeatureTextColorBad;
                case LevelFeature.Immune_frost: return FeatureTextColorBad;
                case LevelFeature.Immune_air: return FeatureTextColorBad;
                case LevelFeature.Immune_lightning: return FeatureTextColorBad;
                case LevelFeature.Health_regen: return FeatureTextColorBad;
                default: return Color.black;
			}
		}

		/// <summary>
		/// Turns a feature's multiplier k into a label. Increases show (k - 1) as +%; decreases and
		/// immunities show (1 - k). Decrease_gold at 0.6667 gives -33%, and Immune_fire at 0.67
		/// gives 33% with no sign. Features without a case give an empty string.
		/// </summary>
		public static string LevelFeatureText(LevelFeature featureType)
		{
			string text;

			switch(featureType)
			{
				case LevelFeature.Increase_damage: text = "+" + Mathf.RoundToInt((LevelFeatureKoefIncreaseDamage - 1) * 100) + "%"; break;
				case LevelFeature.Increase_gold: text = "+" + Mathf.RoundToInt((LevelFeatureKoefIncreaseGold - 1) * 100) + "%"; break;
				case LevelFeature.Increase_health: text = "+" + Mathf.RoundToInt((LevelFeatureKoefIncreaseHealth - 1) * 100) + "%"; break;
				case LevelFeature.Increase_speed: text = "+" + Mathf.RoundToInt((LevelFeatureKoefIncreaseSpeed - 1) * 100) + "%"; break;
				case LevelFeature.Decrease_damage: text = "-" + Mathf.RoundToInt((1 - LevelFeatureKoefDecreaseDamage) * 100) + "%"; break;
				case LevelFeature.Decrease_gold: text = "-" + Mathf.RoundToInt((1 - LevelFeatureKoefDecreaseGold) * 100) + "%"; break;
				case LevelFeature.Decrease_health: text = "-" + Mathf.RoundToInt((1 - LevelFeatureKoefDecreaseHealth) * 100) + "%"; break;
				case LevelFeature.Decrease_speed: text = "-" + Mathf.RoundToInt((1 - LevelFeatureKoefDecreaseSpeed) * 100) + "%"; break;
				case LevelFeature.Immune_acid: text = Mathf.RoundToInt((1 - LevelFeatureKoefImmuneAcid) * 100) + "%"; break;
				case LevelFeature.Immune_fire: text = Mathf.RoundToInt((1 - LevelFeatureKoefImmuneFire) * 100) + "%"; break;
				case LevelFeature.Immune_frost: text = Mathf.RoundToInt((1 - LevelFeatureKoefImmuneFrost) * 100) + "%"; break;
				case LevelFeature.Immune_air: text = Mathf.RoundToInt((1 - LevelFeatureKoefImmuneAir) * 100) + "%"; break;
				case LevelFeature.Immune_lightning: text = Mathf.RoundToInt((1 - LevelFeatureKoefImmuneLightning) * 100) + "%"; break;
				case LevelFeature.Health_regen: text = Localization.GetLocalizedText("#level_feature_regeneration"); break;
				default: text = string.Empty; break;
			}

			return text;
		}

		/// <summary>
		/// The world index levelNumber / LevelsInWorldCount picks one of six bosses and wraps every
		/// six worlds. A negative index falls through to Boss_skull.
		/// </summary>
		public static Monster.TypeOfMonster BossOfLevel(int levelNumber)
		{
			int worldNumber = (levelNumber/LevelMap.LevelsInWorldCount) % 6;

			if (worldNumber == 0)
				return Monster.TypeOfMonster.Boss_skull;

			if (worldNumber == 1)
				return Monster.TypeOfMonster.Boss_skeleton_twin_warrior;

			if (worldNumber == 2)
				return Monster.TypeOfMonster.Boss_skeleton_twin_mage;

			if (worldNumber == 3)
				return Monster.TypeOfMonster.Boss_bone_wall;

			if (worldNumber == 4)
				return Monster.TypeOfMonster.Boss_vampire_antient;

			if (worldNumber == 5)
                return Monster.TypeOfMonster.Boss_bone_lord;

			return Monster.TypeOfMonster.Boss_skull;
		}

		/// <summary>
		/// Subtracts one for each full LevelsInWorldCount in the number, so multiples of
		/// LevelsInWorldCount are not counted; level 0 stays 0. If LevelsInWorldCount were 6,
		/// levels 5, 6 and 7 would map to 5, 5 and 6.
		/// </summary>
		public static int ActualLevelNumber(int levelNumber)
		{
			return levelNumber - levelNumber/LevelMap.LevelsInWorldCount;
		}
    }
}
