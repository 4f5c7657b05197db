/*
 * Defines every purchasable upgrade and the tables that turn a saved progress level into a cap, a
 * gold cost, a gameplay effect and display text. Progress lives in Save.UpgradeProgress indexed by
 * the enum value, so the values must stay 0 to 27 without gaps for the counting loop in
 * AtLeastOneUpgradeBuyable. A MaxProgress of -1 means no cap; the clamp in AddUpgradeProgress,
 * MaxUpgraded and IconText all honour this. Spell code such as UltimateSpells reads charge and
 * cooldown effects through UpgradeEffect, which ignores purchased progress on level 0 during play.
 */
using System;
using UnityEngine;

namespace Assets.Scripts{
	public struct Upgrades{
		/// <summary>
		/// The numeric values double as indices into Save.UpgradeProgress, so renumbering shifts
		/// saved progress between upgrades.
		/// </summary>
		public enum UpgradeType: int {
			None = 0,
			Magic_damage = 1,
			Max_health = 2,
			Penetration = 3,
			Fire_damage = 4,
			Pyroblast_radius = 5,
			Health_regeneration = 6,
			Armor = 7,
			Frostblast_charges = 8,
			Freeze_time = 9,
			Frostblast_radius = 10,
			Freeze_damage = 11,
			Fireball_cooldown = 12,
			Pyroblast_cast_time = 13,
			Frostblast_cooldown = 14,
			Decrease_damage = 15,
			Windflaw_charges = 16,
			Windflaw_cooldown_on_hit = 17,
			Windflaw_cooldown = 18,
			Air_damage = 19,
			Acidcloud_charges = 20,
			Acidcloud_cooldown = 21,
			Acidcloud_radius = 22,
			Acid_damage = 23,
			Thunderstorm_charges = 24,
			Thunderstorm_cooldown_on_hit = 25,
			Thunderstorm_cooldown = 26,
			Lightning_damage = 27,
		}

		/// <summary>
		/// Максимально возможный прогресс улучшения.
		/// </summary>
		public static int MaxProgress(UpgradeType upgradeType) {
			// Types without a case (None), and Magic_damage by its explicit case, return -1,
			// meaning no cap.
			int result = -1;
			switch(upgradeType) {
				case UpgradeType.Magic_damage:
					result = -1;
				break;
				case UpgradeType.Penetration:
					result = 1;
				break;
				case UpgradeType.Fire_damage:
					result = 10;
				break;
				case UpgradeType.Pyroblast_radius:
					result = 3;
				break;
				case UpgradeType.Fireball_cooldown:
					result = 4;
				break;
				case UpgradeType.Pyroblast_cast_time:
					result = 3;
				break;
				case UpgradeType.Health_regeneration:
					result = 4;
				break;
				case UpgradeType.Armor:
					result = 5;
				break;
				case UpgradeType.Max_health:
					result = 10;
				break;
				case UpgradeType.Decrease_damage:
					result = 5;
				break;
				case UpgradeType.Frostblast_charges:
					result = 4;
				break;
				case UpgradeType.Freeze_time:
					result = 6;
				break;
				case UpgradeType.Frostblast_radius:
					result = 4;
				break;
				case UpgradeType.Freeze_damage:
					result = 10;
				break;
				case UpgradeType.Frostblast_cooldown:
					result = 6;
				break;
				case UpgradeType.Windflaw_charges:
					result = 3;
				break;
				case UpgradeType.Windflaw_cooldown_on_hit:
					result = 6;
				break;
				case UpgradeType.Windflaw_cooldown:
					result = 6;
				break;
				case UpgradeType.Air_damage:
					result = 10;
				break;
				case UpgradeType.Acidcloud_charges:
					result = 4;
				break;
				case UpgradeType.Acidcloud_cooldown:
					result = 6;
				break;
				case UpgradeType.Acidcloud_radius:
					result = 3;
				break;
				case UpgradeType.Acid_damage:
					result = 10;
				break;
				case UpgradeType.Thunderstorm_charges:
					result = 2;
				break;
				case UpgradeType.Thunderstorm_cooldown_on_hit:
					result = 10;
				break;
				case UpgradeType.Thunderstorm_cooldown:
					result = 10;
				break;
				case UpgradeType.Lightning_damage:
					result = 10;
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Цена улучшения.
		/// </summary>
		public static int Cost(UpgradeType upgradeType, int progress) {
			// Cost of buying the given progress level; Buyable passes the next level, progress +
			// 1. Unlisted types return -1.
			int result = -1;
			switch(upgradeType) {
				case UpgradeType.Magic_damage:
					// Magic_damage has its own curve: level 1 costs 1000, level 2 costs
					// floor(2^1.25) = floor(2.38) = 2, times 1000 = 2000, and level 4 costs
					// floor(5.66) * 1000 = 5000.
					result = Mathf.FloorToInt(Mathf.Pow(progress, 1.25f)) * 1000;
				break;
				case UpgradeType.Penetration:
					// All other listed upgrades share Balance.UpgradeCost, passing the level, the
					// cap and two per-upgrade constants.
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 5);
				break;
				case UpgradeType.Pyroblast_radius:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 400);
				break;
				case UpgradeType.Fire_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 500);
				break;
				case UpgradeType.Pyroblast_cast_time:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 20, 600);
				break;
				case UpgradeType.Fireball_cooldown:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 25, 700);
				break;
				// EARTH
				case UpgradeType.Armor:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 3, 400);
				break;
				case UpgradeType.Decrease_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 500);
				break;
				case UpgradeType.Health_regeneration:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 600);
				break;
				case UpgradeType.Max_health:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 700);
				break;
				// ICE
				case UpgradeType.Frostblast_charges:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 400);
				break;
				case UpgradeType.Frostblast_cooldown:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 500);
				break;
				case UpgradeType.Frostblast_radius:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 600);
				break;
				case UpgradeType.Freeze_time:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 20, 700);
				break;
				case UpgradeType.Freeze_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 25, 800);
				break;
				// AIR
				case UpgradeType.Windflaw_charges:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 30, 600);
				break;
				case UpgradeType.Windflaw_cooldown:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 40, 700);
				break;
				
				case UpgradeType.Windflaw_cooldown_on_hit:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 35, 800);
				break;
				case UpgradeType.Air_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 45, 900);
				break;
				// ACID
				case UpgradeType.Acidcloud_charges:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 75, 800);
				break;
				case UpgradeType.Acidcloud_cooldown:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 80, 900);
				break;
				case UpgradeType.Acidcloud_radius:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 85, 1000);
				break;
				case UpgradeType.Acid_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 90, 1100);
				break;
				// THUNDER
				case UpgradeType.Thunderstorm_charges:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 150, 1000);
				break;
				case UpgradeType.Thunderstorm_cooldown:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 155, 1100);
				break;
				case UpgradeType.Thunderstorm_cooldown_on_hit:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 160, 1200);
				break;
				case UpgradeType.Lightning_damage:
					result = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 165, 1300);
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Эффект улучшения.
		/// </summary>
		public static double UpgradeEffect(UpgradeType upgradeType, int progress) {
			// Effects grow linearly with progress: multipliers as fractions, times in seconds,
			// counts as whole numbers. Types without a case give 0.
			double effect = 0;
			// During play on level 0 every upgrade acts as unbought, so the tutorial behaves the
			// same for every save. Outside the Game state, real progress is used.
			if(Main.GameState == Main.GameStates.Game  &&  Main.CurrentLevel == 0) {
				progress = 0;
			}

			switch(upgradeType) {
				case UpgradeType.Magic_damage:
					effect = progress * 0.25;
					break;
				case UpgradeType.Penetration:
					effect = progress;
					break;
				case UpgradeType.Pyroblast_radius:
					effect = progress * 0.10;
					break;
				case UpgradeType.Fire_damage:
					effect = progress * 0.10;
					break;
				case UpgradeType.Pyroblast_cast_time:
					effect = progress * 0.10;
					break;
				case UpgradeType.Fireball_cooldown:
					effect = progress * 0.20;
					break;
				// EARTH
				case UpgradeType.Armor:
					effect = progress * 20;
					break;
				case UpgradeType.Decrease_damage:
					effect = progress;
					break;
				case UpgradeType.Health_regeneration:
					effect = progress * 0.25;
					break;
				case UpgradeType.Max_health:
					effect = progress * 10;
					break;
				// ICE
				case UpgradeType.Frostblast_charges:
					// Frostblast starts with one charge at progress 0. The other spells' charge
					// effects equal progress, so they start at 0.
					effect = progress + 1;
					break;
				case UpgradeType.Frostblast_cooldown:
					// Cooldowns fall by half a second per level from a base: Frostblast at its cap
					// of 6 gives 9 - 3 = 6 seconds, and Thunderstorm at 10 gives 25 - 5 = 20.
					effect = 9f - progress*0.5f;
					break;
				case UpgradeType.Frostblast_radius:
					effect = progress * 0.10;
					break;
				case UpgradeType.Freeze_time:
					effect = progress * 0.5;
					break;
				case UpgradeType.Freeze_damage:
					effect = progress * 0.1;
					break;
				// AIR
				case UpgradeType.Windflaw_charges:
					effect = progress;
					break;
				case UpgradeType.Windflaw_cooldown_on_hit:
					// The float literal makes the product inexact once widened to double, e.g.
					// level 3 gives about 0.15000000596; UpgradeEffectText truncates this to
					// hundredths.
					effect = progress*0.05f;
					break;
				case UpgradeType.Windflaw_cooldown:
					effect = 18f - progress*0.5f;
					break;
				case UpgradeType.Air_damage:
					effect = progress * 0.1;
					break;
				// ACID
				case UpgradeType.Acidcloud_charges:
					effect = progress;
					break;
				case UpgradeType.Acidcloud_cooldown:
					effect = 12f - progress*0.5f;
					break;
				case UpgradeType.Acidcloud_radius:
					effect = progress * 0.10;
					break;
				case UpgradeType.Acid_damage:
					effect = progress * 0.10;
					break;
				// THUNDER
				case UpgradeType.Thunderstorm_charges:
					effect = progress;
					break;
				case UpgradeType.Thunderstorm_cooldown_on_hit:
					effect = progress*0.05f;
					break;
				case UpgradeType.Thunderstorm_cooldown:
					effect = 25f - progress*0.5f;
					break;
				case UpgradeType.Lightning_damage:
					effect = progress * 0.10;
					break;
			}
			return effect;
		}

		/// <summary>
		/// Получить UI представление эффекта улучшения.
		/// </summary>
		public static string UpgradeEffectText(UpgradeType upgradeType, int progress) {
			// Types without a case, such as Penetration and None, yield an empty string.
			string toReturn = string.Empty;
			switch(upgradeType) {
				case UpgradeType.Magic_damage:
					// Percent texts scale the fraction by 100 and truncate it: Magic_damage at
					// level 2 is 0.5, shown as +50%.
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Pyroblast_radius:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Fire_damage:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Pyroblast_cast_time:
					toReturn = "-" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Fireball_cooldown:
					toReturn = "-" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				// EARTH
				case UpgradeType.Armor:
					// The localized template carries the placeholder [0], which is replaced by the
					// whole-number effect, e.g. 40 for Armor level 2.
					toReturn = Localization.GetLocalizedText("#upgrades_postfix_armor").Replace("[0]", ((int)UpgradeEffect(upgradeType, progress)).ToString());
					break;
				case UpgradeType.Decrease_damage:
					toReturn = Localization.GetLocalizedText("#upgrades_postfix_decrease_damage").Replace("[0]", ((int)UpgradeEffect(upgradeType, progress)).ToString());
					break;
				case UpgradeType.Health_regeneration:
					// Truncating to hundredths keeps two decimals, so level 3 shows +0.75 per
					// second. Double.ToString uses the current culture's decimal separator.
					toReturn = "+" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_per_second");
					break;
				case UpgradeType.Max_health:
					toReturn = "+" + ((int)UpgradeEffect(upgradeType, progress)).ToString();
					break;
				// ICE
				case UpgradeType.Frostblast_charges:
					toReturn = ((int)UpgradeEffect(upgradeType, progress)).ToString();
					break;
				case UpgradeType.Frostblast_cooldown:					
					// Cooldowns are whole or half seconds and print exactly, e.g. level 3 shows
					// 7.5 followed by the seconds postfix.
					toReturn = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Frostblast_radius:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Freeze_time:
					toReturn = "+" + UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Freeze_damage:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				// AIR
				case UpgradeType.Windflaw_charges:
					toReturn = ((int)UpgradeEffect(upgradeType, progress)).ToString();
					break;
				case UpgradeType.Windflaw_cooldown_on_hit:
					// Dividing by 100d after truncation strips the float noise, so level 3 shows
					// -0.15.
					toReturn = "-" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Windflaw_cooldown:
					toReturn = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Air_damage:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				// ACID
				case UpgradeType.Acidcloud_charges:
					toReturn = ((int)UpgradeEffect(upgradeType, progress)).ToString();
					break;
				case UpgradeType.Acidcloud_cooldown:
					toReturn = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Acidcloud_radius:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				case UpgradeType.Acid_damage:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
				// THUNDER
				case UpgradeType.Thunderstorm_charges:
					toReturn = ((int)UpgradeEffect(upgradeType, progress)).ToString();
					break;
				case UpgradeType.Thunderstorm_cooldown_on_hit:
					toReturn = "-" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Thunderstorm_cooldown:
					toReturn = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
					break;
				case UpgradeType.Lightning_damage:
					toReturn = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
					break;
			}
			return toReturn;
		}
		
		/// <summary>
		/// Добавить прогресс улучшению.
		/// </summary>
		public static void AddUpgradeProgress(UpgradeType upgradeType, int addProgress){
			// Progress is clamped only from above, and only for capped upgrades: Penetration at 1
			// plus 1 stays 1. Negative additions are not clamped at zero.
			Save.UpgradeProgress[(int)upgradeType] += addProgress;
			if(Save.UpgradeProgress[(int)upgradeType] > MaxProgress(upgradeType) && MaxProgress(upgradeType) != -1) {
				Save.UpgradeProgress[(int)upgradeType] = MaxProgress(upgradeType);
			}
		}

		/// <summary>
		/// Можно ли на данный момент купить улучшение?
		/// </summary>
		public static bool Buyable(UpgradeType upgradeType){
			bool result = false;
			// Compares gold with the cost of the next level. The cap is not checked here, so
			// callers test MaxUpgraded first, as AtLeastOneUpgradeBuyable does.
			if(Save.Gold >= Cost(upgradeType, 1 + Save.UpgradeProgress[(int)upgradeType])) {
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Улучшено ли на данный момент улучшение до максимального прогресса?
		/// </summary>
		public static bool MaxUpgraded(UpgradeType upgradeType){
			bool result = false;
			// Uncapped upgrades never count as maxed.
			if(MaxProgress(upgradeType) != -1 && Save.UpgradeProgress[(int)upgradeType] >= MaxProgress(upgradeType)) {
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Текст для иконки.
		/// </summary>
		public static string IconText(UpgradeType upgradeType){
			string toReturn = string.Empty;
			string numerator = string.Empty, separator = "/", denominator = string.Empty;
			// Capped upgrades read like 3/6; uncapped ones show just the level.
			numerator = Save.UpgradeProgress[(int)upgradeType].ToString();
			if(MaxProgress(upgradeType) != -1) {
				denominator = MaxProgress(upgradeType).ToString();
				toReturn = numerator + separator + denominator;
			}else{
				toReturn = numerator;
			}
			return toReturn;
		}
		
		/// <summary>
		/// Есть ли хоть одно улучшение, доступное для покупки?
		/// </summary>
		public static bool AtLeastOneUpgradeBuyable(){
			bool result = false;
			// Walks every enum value by integer, relying on contiguous values from 0. None is
			// skipped, since its cost of -1 would pass Buyable for any gold of -1 or more.
			for(int i = 0; i < Main.CountEnum<UpgradeType>(); i++) {
				if(i != (int)UpgradeType.None) {
					if(!MaxUpgraded((UpgradeType)i)) {
						// The first affordable upgrade below its cap ends the search.
						if(Buyable((UpgradeType)i)) {
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}
	}
}
