/*
 * Tracks charges and recharge timers for the four ultimate spells in static arrays indexed by slot
 * (SpellToNumber/NumberToSpell), and mirrors them onto the spell panel buttons. ResetCooldowns
 * must run first in a scene, because it looks up the button transforms that every redraw uses, and
 * then refills the charges. CooldownsUpdate is meant to run every frame: each slot below its
 * charge cap counts its timer down and gains one charge whenever the timer crosses zero. TryToCast
 * spends a charge and starts a timer only if none is running, while CurseCooldowns empties all
 * slots and restarts their timers from full.
 */
using UnityEngine;

namespace Assets.Scripts {
	public class UltimateSpells : MonoBehaviour {
		public const float ThunderstormDamage = 400f;
		public const float WindflawImmunePullKoef = 0.5f;
		public const float WindflawSpeed = 17.5f;
		/// <summary>
		/// Slot count; must match the cases in SpellToNumber and NumberToSpell, which map slots 0
		/// to 3.
		/// </summary>
		const int UltimateSpellsCount = 4;
		/// <summary>
		/// Seconds left until the slot gains its next charge; 0 means no recharge is running.
		/// </summary>
		static float[] _cooldown = new float[UltimateSpellsCount];
		/// <summary>
		/// Charges ready to cast. The count may exceed MaxCharges; RedrawSpellButton then shows the
		/// extra charges icon, and CooldownRefresh stops recharging.
		/// </summary>
		static int[] _charges = new int[UltimateSpellsCount];
		/// <summary>
		/// Filled by ResetCooldowns; RedrawSpellButton dereferences these, so a redraw before that
		/// call throws.
		/// </summary>
		static Transform[] _spellButtons = new Transform[UltimateSpellsCount];
		/// <summary>
		/// Weighted twice against the castle colour when tinting an unlocked button's locked bar.
		/// </summary>
		static Color ColorUnlockedLockedBar = new Color(0, 0, 0, 0.37f);

		/// <summary>
		/// Максимальный кулдаун заклинания.
		/// </summary>
		public static float MaxCooldown(Spell.TypesOfSpell typeOfSpell){
			// The cooldown comes from the upgrade curve at the saved progress, e.g. Frostblast at
			// progress 2 gives 9 - 2*0.5 = 8 seconds. Types other than the four ultimates return
			// 0.
			float result = 0f;
			switch(typeOfSpell) {
				case Spell.TypesOfSpell.Frostblast:
					result = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Frostblast_cooldown]);
					// On level 0 the Frostblast cooldown is capped at Tutorial.FrostblastCooldown;
					// a shorter value from the curve is kept.
					if(Main.CurrentLevel == 0 && result > Tutorial.FrostblastCooldown){
						result = Tutorial.FrostblastCooldown;
					}
					break;
				case Spell.TypesOfSpell.Thunderstorm:
					result = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Thunderstorm_cooldown]);
					break;
				case Spell.TypesOfSpell.Windflaw:
					result = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_cooldown]);
					break;
				case Spell.TypesOfSpell.Acidcloud:
					result = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acidcloud_cooldown]);
					break;
				default:
					return 0f;
			}
			return result;
		}

		/// <summary>
		/// Максимальные заряды заклинания.
		/// </summary>
		public static int MaxCharges(Spell.TypesOfSpell typeOfSpell, bool hardMax = false){
			// hardMax evaluates the charge upgrade at its maximum progress instead of the saved
			// one, e.g. Frostblast with MaxProgress 4 gives 4 + 1 = 5 charges. Types not listed
			// return 0.
			int result = 0;
			switch(typeOfSpell) {
				case Spell.TypesOfSpell.Frostblast:
					if(!hardMax) {
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Frostblast_charges]);
					} else{
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_charges, Upgrades.MaxProgress(Upgrades.UpgradeType.Frostblast_charges));
					}
					if(Main.CurrentLevel == 0) {
						// On level 0 Frostblast has no charges during the fireball and pyroblast
						// tutorial steps, and the other three spells have none at all.
						if(Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice || Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice) {
							result = 0;
						}
					}
					break;
				case Spell.TypesOfSpell.Thunderstorm:
					if(!hardMax) {
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Thunderstorm_charges]);
					} else{
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_charges, Upgrades.MaxProgress(Upgrades.UpgradeType.Thunderstorm_charges));
					}
					if(Main.CurrentLevel == 0) {
						result = 0;
					}
					break;
				case Spell.TypesOfSpell.Windflaw:
					if(!hardMax) {
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_charges]);
					} else{
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_charges, Upgrades.MaxProgress(Upgrades.UpgradeType.Windflaw_charges));
					}
					if(Main.CurrentLevel == 0) {
						result = 0;
					}
					break;
				case Spell.TypesOfSpell.Acidcloud:
					if(!hardMax) {
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acidcloud_charges]);
					} else{
						result = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_charges, Upgrades.MaxProgress(Upgrades.UpgradeType.Acidcloud_charges));
					}
					if(Main.CurrentLevel == 0) {
						result = 0;
					}
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Сброс кулдаунов всех заклинаний до max значения (~отмена заклинаний локации).
		/// </summary>
		public static void ResetCooldowns(bool resetToHardMax = false){
			// Buttons are looked up by slot name under Spell_Panel on the game GUI, so the child
			// objects must be named like the TypesOfSpell values.
			for(int i = 0; i < UltimateSpellsCount; i++) {
				_spellButtons[i] = Main.GuiGame.transform.Find("Spell_Panel").Find(NumberToSpell(i).ToString());
			}
			// Refilling all slots also redraws every button with the transforms just found.
			FullyRefreshCooldowns(resetToHardMax);
		}

		/// <summary>
		/// Сбросить кулдауны до максимального значения (с учетом вместимости доп. зарядов, но без уч. доп. зарядов)
		/// </summary>
		public static void CurseCooldowns(){
			// Every slot drops to zero charges, extra ones included, and must wait one full
			// MaxCooldown before its first charge returns. A slot whose MaxCharges is 0 never
			// recharges, because CooldownRefresh skips it.
			for(int i = 0; i < UltimateSpellsCount; i++) {
				_cooldown[i] = MaxCooldown(NumberToSpell(i));
				_charges[i] = 0;
				RedrawSpellButton(NumberToSpell(i));
			}
		}

		/// <summary>
		/// Полное обновление кулдаунов заклинаний.
		/// </summary>
		public static void FullyRefreshCooldowns(bool resetToHardMax = false){
			for(int i = 0; i < UltimateSpellsCount; i++) {
				// A zero timer marks the slot as idle, since it starts at its cap (or hard cap)
				// and needs no recharge.
				_cooldown[i] = 0;
				_charges[i] = MaxCharges(NumberToSpell(i), resetToHardMax);
				RedrawSpellButton(NumberToSpell(i));
			}
		}

		/// <summary>
		/// Обновление кулдаунов.
		/// </summary>
		public static void CooldownsUpdate(){
			for(int i = 0; i < UltimateSpellsCount; i++) {
				// Time.deltaTime makes the timers count real frame time, so this call belongs in a
				// per-frame update.
				CooldownRefresh(NumberToSpell(i), Time.deltaTime);
			}
		}

		/// <summary>
		/// Обновить кулдаун конкретного заклинания.
		/// </summary>
		public static void CooldownRefresh(Spell.TypesOfSpell typeOfSpell, float decreaseTime){ // decreaseTime - собственно время обновления
			int spell = SpellToNumber(typeOfSpell);
			// Only slots below their cap with a running timer count down; a slot holding charges
			// above the cap is left as is.
			if(_charges[spell] < MaxCharges(typeOfSpell)  &&  _cooldown[spell] > 0f) { // Если кулдаун актуален.
				_cooldown[spell] -= decreaseTime;
				// Дополнительное обновление зарядов.
				if(_cooldown[spell] <= 0f) {
					_charges[spell]++;
					if(_charges[spell] < MaxCharges(typeOfSpell)) {
						// The overshoot below zero carries into the next cycle: with an 8 s
						// cooldown, a timer at 0.01 and a 0.02 s frame becomes -0.01 and then
						// 7.99.
						_cooldown[spell] += MaxCooldown(typeOfSpell);
					}else{
						// Reaching the cap stops the timer, so the slot stays idle until the next
						// cast.
						_cooldown[spell] = 0f;
					}
				}
				RedrawSpellButton(typeOfSpell);
			}
		}

		/// <summary>
		/// Попытаться сходить с кулдауна необходимое заклинание.
		/// </summary>
		public static bool TryToCast(Spell.TypesOfSpell typeOfSpell){
			bool result = false;
			int spell = SpellToNumber(typeOfSpell);
			if(CanBeCasted(typeOfSpell)) { // Если заряд актуален.
				result = true;
				_charges[spell]--;
				// A running timer keeps its progress; only an idle slot starts a fresh full
				// cooldown. For example, casting from 2 of 2 charges leaves 1 and starts an 8 s
				// timer.
				if(_cooldown[spell] <= 0f) {
					_cooldown[spell] = MaxCooldown(typeOfSpell);
				}
				RedrawSpellButton(typeOfSpell);
			}
			return result;
		}

		public static bool CanBeCasted(Spell.TypesOfSpell typeOfSpell){
			bool result = false;
			int spell = SpellToNumber(typeOfSpell);
			// Only the charge count matters; a running timer does not block casting.
			if(_charges[spell] > 0) {
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Перерисовка кнопки заклинаний.
		/// </summary>
		static void RedrawSpellButton(Spell.TypesOfSpell typeOfSpell){
			int spell = SpellToNumber(typeOfSpell);
			_spellButtons[spell].Find("Charges").GetComponent<TextMesh>().text = _charges[SpellToNumber(typeOfSpell)].ToString();
			// A slot counts as unlocked when it can hold charges or currently holds some, such as
			// extra charges on a level where its cap is 0.
			if(MaxCharges(typeOfSpell) > 0 || _charges[spell] > 0) {
				// The locked bar tint is a 2:1 weighted average of the fixed translucent colour
				// and the castle colour, e.g. alpha becomes (2*0.37 + a)/3.
				_spellButtons[spell].Find("Cooldowns/Locked").GetComponent<tk2dTiledSprite>().color = (2f * ColorUnlockedLockedBar + Castle.CurrentLockedSpellButtonsColor()) / 3f;
				// Fraction of the cooldown still remaining, used to scale the bars against the
				// button width.
				float cooldown = _cooldown[spell] / MaxCooldown(typeOfSpell);
				// With no charges, the hard bar shows the remaining time over a full-width locked
				// bar. With charges left, the soft bar shows recharge progress, but only while the
				// slot is below its cap.
				if(_charges[spell] == 0) {
					_spellButtons[spell].Find("Cooldowns").Find("Hard").GetComponent<GuiSprite>().XSizeByWidth = cooldown * _spellButtons[spell].Find("Button").GetComponent<GuiSprite>().XSizeByWidth;
					_spellButtons[spell].Find("Cooldowns").Find("Locked").GetComponent<GuiSprite>().XSizeByWidth = _spellButtons[spell].Find("Button").GetComponent<GuiSprite>().XSizeByWidth;
					_spellButtons[spell].Find("Cooldowns").Find("Soft").GetComponent<GuiSprite>().XSizeByWidth = 0f;
				} else {
					_spellButtons[spell].Find("Cooldowns").Find("Hard").GetComponent<GuiSprite>().XSizeByWidth = 0;
					_spellButtons[spell].Find("Cooldowns").Find("Locked").GetComponent<GuiSprite>().XSizeByWidth = 0;
					if(_charges[spell] < MaxCharges(typeOfSpell)) {
						_spellButtons[spell].Find("Cooldowns").Find("Soft").GetComponent<GuiSprite>().XSizeByWidth = cooldown * _spellButtons[spell].Find("Button").GetComponent<GuiSprite>().XSizeByWidth;
					}else{
						_spellButtons[spell].Find("Cooldowns").Find("Soft").GetComponent<GuiSprite>().XSizeByWidth = 0;
					}
				}
				_spellButtons[spell].Find("Charges").gameObject.SetActive(true);
			} else {
				// A locked slot is drawn fully covered in the plain castle colour, with its charge
				// count hidden.
				_spellButtons[spell].Find("Cooldowns/Locked").GetComponent<tk2dTiledSprite>().color = Castle.CurrentLockedSpellButtonsColor();
				_spellButtons[spell].Find("Cooldowns").Find("Hard").GetComponent<GuiSprite>().XSizeByWidth = _spellButtons[spell].Find("Button").GetComponent<GuiSprite>().XSizeByWidth;
				_spellButtons[spell].Find("Cooldowns").Find("Locked").GetComponent<GuiSprite>().XSizeByWidth = _spellButtons[spell].Find("Button").GetComponent<GuiSprite>().XSizeByWidth;
				_spellButtons[spell].Find("Cooldowns").Find("Soft").GetComponent<GuiSprite>().XSizeByWidth = 0f;
				_spellButtons[spell].Find("Charges").gameObject.SetActive(false);
			}
			// Иконка дополнительных зарядов.
			if(_charges[spell] > MaxCharges(typeOfSpell)) {
				_spellButtons[spell].Find("Extra_Charges").gameObject.SetActive(true);
			}else{
				_spellButtons[spell].Find("Extra_Charges").gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Unlisted types give -1, which is not a valid index into the slot arrays.
		/// </summary>
		static int SpellToNumber(Spell.TypesOfSpell typeOfSpell){
			switch(typeOfSpell) {
				case Spell.TypesOfSpell.Frostblast:
					return 0;
				case Spell.TypesOfSpell.Thunderstorm:
					return 1;
				case Spell.TypesOfSpell.Windflaw:
					return 2;
				case Spell.TypesOfSpell.Acidcloud:
					return 3;
			}
			return -1;
		}

		/// <summary>
		/// Inverse of SpellToNumber; indices outside 0 to 3 give TypesOfSpell.None.
		/// </summary>
		static Spell.TypesOfSpell NumberToSpell(int numOfSpell) {
			switch(numOfSpell) {
				case 0:
					return Spell.TypesOfSpell.Frostblast;
				case 1:
					return Spell.TypesOfSpell.Thunderstorm;
				case 2:
					return Spell.TypesOfSpell.Windflaw;
				case 3:
					return Spell.TypesOfSpell.Acidcloud;
			}
			return Spell.TypesOfSpell.None;
		}
	}
}
