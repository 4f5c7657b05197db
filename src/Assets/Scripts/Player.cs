/*
 * Holds the player's fort state in static fields: health, armor, mana, gold and the spell held
 * under the finger. Reset rebuilds that state from the saved upgrades. Regen and CastingSpell are
 * meant to run every frame. Casting starts a spell with StartCastingSpell, steers it with
 * CastingSpell, and ends it with Throw_Spell, TryThrowSpell or CancelSpell, which share
 * CatchedSpell and the casting flags. Incoming damage goes through DamageWall, then armor, then
 * health, and each change refreshes the GUI TextMesh readouts.
 */
using UnityEngine;

namespace Assets.Scripts {
public class Player : MonoBehaviour {

	public const float MaxHealthStandard = 100f; // standard max health
	public static  float MaxHealth;
	public const float MaxManaStandard = 100f; // standard max mana
	public static  float MaxMana;
	public static  float Mana;          // current mana
	public static  float Health;        // current health
	public const float ArmorStandard = 0f; // standard armor
	public static  float Armor;
	public const float HealthRegenStandard = 0f;
	public static  float HealthRegen;
	/// <summary>
	/// Mana regained per second. With the standard 100 max mana, an empty pool refills in about
	/// 100/450 ≈ 0.22 s, which sets how often a fireball can be thrown.
	/// </summary>
	public const float ManaRegenStandart = 450f;
	public static float ManaRegen;
	public const int StartGold = 0; // standard gold amount
	public static long Gold;        // current gold
	public const int SpellLastPositionSteps = 4;
	public const float CatchedSpellMoveSpeed = 2000f;
	/// <summary>
	/// Scales the per-frame speed cap in CastingSpell; at 1 the held spell can at most reach the
	/// finger in one frame, never pass it.
	/// </summary>
	private const float CatchedSpellMaxSpeedCoef = 1f;
	public const int BreakWallEffectsCount = 5;
	public const float BreakWallEffectMinSpeed = 1f;
	public const float BreakWallEffectMaxSpeed = 2.5f;
	/// <summary>
	/// Minimum world distance between TapLastPositions[0] and [3] for a release to count as a throw
	/// rather than a cancel.
	/// </summary>
	private const float ThrowSpellRadius = 0.06f;
	
	/// <summary>
	/// World position where the current cast began, set by StartCastingSpell.
	/// </summary>
	public static Vector2 StartCastingTapPosition; // on screen fireball start casting position
	public static bool SpellIsBeingCasted;                    // if player is holding a spell
	/// <summary>
	/// The spell object currently held; Throw_Spell, CancelSpell and StartCastingUltimate
	/// dereference it, so they must only run after StartCastingSpell has set it.
	/// </summary>
	public static GameObject CatchedSpell;                    // catched spell

	public const float UltimateCastingTime = 0.375f;
	/// <summary>
	/// Counts down while a normal fireball is held; when it reaches zero, CastingSpell turns the
	/// held fireball into a Pyroblast.
	/// </summary>
	public static float UltimateCastingTimeLeft;
	public static bool UltimateIsBeingCasted;


// Инициализация по параметрам игрока
	public static void Reset() {

		// init values
		MaxHealth = MaximumHealthAfterUpgrade();
		// MaxHealth must be computed before Health, because Health starts full at that value.
		Health = MaxHealth;
		
		MaxMana = MaximumManaAfterUpgrade();
		Mana = MaxMana;
		
		Armor = ArmorAfterUpgrade();
		// Hides the armor readout when no armor upgrade was bought. Armor can only fall during a
		// run, so it would stay at zero anyway.
		if (Armor == 0) {
			Main.GuiGame.transform.Find("Armor").gameObject.SetActive(false);
		}
		
		Gold = StartGold;
		
		HealthRegen = HealthRegenAfterUpgrade();
		ManaRegen = ManaRegenStandart;
		UltimateCastingTimeLeft = UltimateCastingTimeAfterUpgrade();

		StartCastingTapPosition = new Vector2();
		SpellIsBeingCasted = false;

		UltimateSpells.ResetCooldowns(false);

		TextRefreshHealth();
		TextRefreshArmor();
		TextRefreshGold();

	}

	public static void Regen() {

		UltimateSpells.CooldownsUpdate();

		// Mana Regeneration
		if (Mana < MaxMana && ManaRegen > 0) {
			// Mana gain scales with frame time. ChangeMana clamps at MaxMana, so a large frame
			// cannot overfill the pool.
			ChangeMana(ManaRegen*Time.deltaTime);
		}
		
		// Health Regeneration
		if (Health < MaxHealth) {
			// Outside level 0, or on level 0 above 15 health, only the upgrade regen applies, and
			// only if it is positive. On level 0 at 15 or below, regen is at least 10 per second,
			// for example a HealthRegen of 2 becomes 10.
			if ((Main.CurrentLevel != 0) || (Main.CurrentLevel == 0 && Player.Health > 15)) {
				if (HealthRegen > 0) {
					ChangeHealth(HealthRegen*Time.deltaTime);
				}
			}
			else {
				float regen = HealthRegen;
				if (regen < 10) {
					regen = 10;
				}
				ChangeHealth(regen*Time.deltaTime);
			}
		}

	}

	public static void TextRefreshHealth() {

		// Rounds up, so 0.2 remaining health still shows as 1.
		int hp = Mathf.CeilToInt(Health);
		
		string hpText = hp + "/" + ((int)Player.MaxHealth);
		string hpZeros = string.Empty;
		// Pads the number to three characters with leading spaces, and fills the gap in the
		// separate "Zeros" text. For example, 7 of 100 gives "  7/100" with "00", and 45 gives "
		// 45/100" with "0".
		if (hp < 100) {
			hpText = " " + hpText;
			hpZeros += "0";
			
			if (hp < 10) {
				hpText = " " + hpText;
				hpZeros += "0";
			}
		}

		Main.GuiGame.transform.Find("Health").Find("Text").GetComponent<TextMesh>().text = hpText;
		Main.GuiGame.transform.Find("Health").Find("Zeros").GetComponent<TextMesh>().text = hpZeros;
	}

	public static void TextRefreshArmor() {

		string armorText = Mathf.CeilToInt(Armor).ToString();

		Main.GuiGame.transform.Find("Armor").Find("Text").GetComponent<TextMesh>().text = armorText;
	}

	public static void TextRefreshGold() {

		string goldText = Localization.GetSeparatedNumberLong(Player.Gold, true);
		
		Main.GuiGame.transform.Find("Gold").Find("Text").GetComponent<TextMesh>().text = goldText;

	}

	// gold change
	public static void ChangeGameGold(int goldAmount) {
	
		Player.Gold += goldAmount;
		Main.ChangeGold(goldAmount, true, true);
	
		// refresh text
		TextRefreshGold();

	}

	// Player takes damage from enemies and neutral spells
	// Returns true if damage breaks (arbitr.) shield
	public static bool DamageArmorAndHealth(float damage) {

		// Armor absorbs first, and only the overflow reaches health. For example, with 5 armor, 12
		// damage leaves armor at 0 and takes 7 health. The method returns true exactly when some
		// damage got through to health.
		float dmgToHealth = ChangeArmor(-damage);
		ChangeHealth(-dmgToHealth);

		if (dmgToHealth > 0) {
			return true;
		}

		return false;
	}

	// border check and text refresh
	public static void ChangeHealth(float healthAmount) {
	
		// Keeps health within 0..MaxHealth. The fort sprite then receives the fraction, for
		// example 30/120 = 0.25.
		Health += healthAmount;
		if (Health > MaxHealth) {
			Health = MaxHealth;
		}
		else if (Health < 0 ){
			Health = 0;
		}

		//refresh text
		TextRefreshHealth();
		Main.SetFortSprite(Health/MaxHealth);
	}

	// else returns damage after armor
	public static float ChangeArmor(float armorAmount) {

		float dmgToCrashArmor = 0;

		// A positive amount just adds armor and returns 0. A negative amount that drives armor
		// below zero returns the excess and sets armor to 0.
		Armor += armorAmount;
		if (Armor < 0) {
			dmgToCrashArmor = -Armor;
			Armor = 0;
		}

		//refresh text
		TextRefreshArmor();

		return dmgToCrashArmor;

	}

	// border check
	public static void ChangeMana(float manaAmount) {
	
		// Only the upper bound is enforced here; Throw_Spell only subtracts MaxMana once mana has
		// reached it.
		Mana += manaAmount;
		if (Mana > MaxMana) {
			Mana = MaxMana;
		}

	}

	private static float UltimateCastingTimeAfterUpgrade() {
		// The upgrade effect shortens the hold time proportionally. For example, an effect of 0.2
		// gives 0.375 × 0.8 = 0.3 s.
		return UltimateCastingTime*(1-(float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Pyroblast_cast_time, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Pyroblast_cast_time]));
	}

	public static void DamageWall(float damage, float positionX) {

		// Outside the Game state the hit only produces debris effects, with no damage, objective,
		// text or sound.
		if (Main.GameState == Main.GameStates.Game) {
			bool broken = DamageArmorAndHealth(damage);

			// The flag makes the objective check run only on the first hit of a run.
			if (!Main.ObjectiveDamageReceived) {
				Main.ObjectiveDamageReceived = true;
				Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Dont_receive_damage);
			}
			
			// On level 0 the fort cannot fall: when health reaches 0 it is set back to 1 instead
			// of ending the game.
			if (Player.Health <= 0) {
				if (Main.CurrentLevel != 0) {
					Kill();
				}
				else {
					Player.ChangeHealth(1);
				}
			}

			// The damage text appears at the screen height 41% above ShiftY, placed at the X where
			// the hit landed.
			Vector3 textPosition = Camera.main.ScreenToWorldPoint(new Vector3(0,(GameScreen.ShiftY() + GameScreen.Height()*0.41f),0));
			textPosition = new Vector3(positionX, textPosition.y, 0);

			// Blood border and health sound when damage reached health, block border and armor
			// sound when armor absorbed it all.
			if (broken) {
				TextEffect.AddTextEffect(textPosition, TextEffect.TypeOfEffect.WallDamagedHealth, "-" + ((int)damage), new Vector2(0,0), -120, -115, 1f);

				Main.ShowDamageBorders(Main.ColorDamageBordersBlood);
				Sound.PlaySound(Sound.SoundType.Wall_damaged_health);
			}
			else {
				TextEffect.AddTextEffect(textPosition, TextEffect.TypeOfEffect.WallDamagedArmor, "-" + ((int)damage), new Vector2(0,0), -120, -115, 1f);

				Main.ShowDamageBorders(Main.ColorDamageBordersBlock);
				Sound.PlaySound(Sound.SoundType.Wall_damaged_armor);
			}

			DamageWallEffects(positionX);
		}
		else {
			DamageWallEffects(positionX);
		}
	}

	private static void DamageWallEffects(float positionX) {
		Effect.TypeOfEffect typeOfEffect = Effect.TypeOfEffect.Part_wall_shard;
		Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(0,(GameScreen.ShiftY() + GameScreen.Height()*0.41f),0));
		position = new Vector3(positionX, position.y, 0);
		for (int i = 0; i < BreakWallEffectsCount; i++) {
			
			// The integer Random.Range excludes its upper bound, so each piece is a shard or a
			// stone with equal chance.
			switch (Random.Range(0,2)) {
			case 0:
				typeOfEffect = Effect.TypeOfEffect.Part_wall_shard;
				break;
			case 1:
				typeOfEffect = Effect.TypeOfEffect.Part_wall_stone;
				break;
			}
			
			float speed = Random.Range(BreakWallEffectMinSpeed, BreakWallEffectMaxSpeed);
			// Each piece flies in a random direction at a speed between 1 and 2.5.
			float angle = Random.Range(0, Mathf.PI*2);
			Vector2 velocity = new Vector2(speed*Mathf.Cos(angle), speed*Mathf.Sin(angle));
			Effect.AddEffect(position, Vector3.one, typeOfEffect, false, velocity, -90, -90, 1f);
		}
	}

	public static void StartCastingSpell(Spell.TypesOfSpell typeOfSpell, bool ultimate) { // from panel or side of screen

		// A Pyroblast may start even while a spell is held, which is how a held fireball is
		// replaced by one. Any other spell needs nothing held.
		if ((typeOfSpell == Spell.TypesOfSpell.Pyroblast) || ((typeOfSpell != Spell.TypesOfSpell.Pyroblast) && !SpellIsBeingCasted)) {
	
			StartCastingTapPosition = Camera.main.ScreenToWorldPoint(Main.MainTapPosition());
			SpellIsBeingCasted = true;
			
			// The prefab path is built from the enum name, so each spell type needs a matching
			// prefab under Resources/Spells.
			GameObject spell = Instantiate(Resources.Load("Spells/Spell_" + typeOfSpell)) as GameObject;
			Vector3 tempStartCastingSpellPosition = new Vector3(StartCastingTapPosition.x, StartCastingTapPosition.y, -100);
			spell.transform.position = tempStartCastingSpellPosition;
			Main.Spells.Add(spell);
			
			CatchedSpell = spell;

			PlaySound(spell.GetComponent<Spell>().CastStartSound);
			CatchedSpell.GetComponent<AudioSource>().enabled = true;
			CatchedSpell.GetComponent<AudioSource>().volume = Save.SoundVolume;

			// A normal cast restarts the hold timer. An ultimate fills mana, so Throw_Spell's mana
			// check passes, and clears the timer so it cannot convert again.
			if (!ultimate) {
				UltimateCastingTimeLeft = UltimateCastingTimeAfterUpgrade();
			}
			else {
				Mana = MaxMana;
				UltimateCastingTimeLeft = 0;
				UltimateIsBeingCasted = true;
				CatchedSpell.GetComponent<Spell>().CreateCastEffects();
			}
		}
	}

	public static void CastingSpell() { // while he is casting
		if (SpellIsBeingCasted) {

			Vector2 targetPosition = Camera.main.ScreenToWorldPoint(Main.MainTapPosition());
			// Velocity is proportional to the gap between finger and spell times 2000·deltaTime.
			// For example, at deltaTime 0.0167 and gap 0.3, that is about 10 units per second.
			Vector2 targetSpeed = CatchedSpellMoveSpeed*(
				new Vector3(targetPosition.x, targetPosition.y, -100) - 
				CatchedSpell.transform.position)*Time.deltaTime;

			float distance = (targetPosition - (Vector2)CatchedSpell.transform.position).magnitude;
			// Caps speed at gap/deltaTime, so the spell covers at most the remaining gap in one
			// frame and does not oscillate around the finger.
			if (targetSpeed.magnitude > (distance/Time.deltaTime)*CatchedSpellMaxSpeedCoef) {
				targetSpeed = targetSpeed.normalized * distance/Time.deltaTime*CatchedSpellMaxSpeedCoef;
			}
			
			CatchedSpell.GetComponent<Rigidbody2D>().velocity = targetSpeed;

			float dialogButtonYByHeight = 0.05f*GameScreen.Height();
			float arrowHeight = 0.03f*GameScreen.Width();
			// Dragging above this screen line, 45% of height above ShiftY plus 3% of width, throws
			// the spell without waiting for release.
			if (Main.MainTapPosition().y >= GameScreen.ShiftY() + 0.4f*GameScreen.Height() + dialogButtonYByHeight + arrowHeight) {
				Throw_Spell();
			}

			// simple cooldown (for constant regen) version
			if (!UltimateIsBeingCasted && UltimateCastingTimeLeft > 0) {
				// The countdown is paused on level 0 during the FireballShow and FireballPractice
				// tutorial steps.
				if (
					(Main.CurrentLevel != 0) || 
					(
						!(Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow)
						&& !(Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice)
					)
				) {
				UltimateCastingTimeLeft -= Time.deltaTime;
				if (UltimateCastingTimeLeft <= 0) {
					UltimateCastingTimeLeft = 0;
					// Removes the held fireball and starts a Pyroblast in its place via
					// StartCastingUltimate.
					StartCastingUltimate(Spell.TypesOfSpell.Pyroblast, true);
				}
				}
			}
		}
	}

	// after Upgrade, без учета текущего состояния
	private static float HealthRegenAfterUpgrade() {
		return (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Health_regeneration, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Health_regeneration]);
	}

	private static float MaximumManaAfterUpgrade() {
		// The upgrade lowers max mana rather than raising regen. For example, an effect of 0.2
		// gives 80 max mana, refilled in 80/450 ≈ 0.18 s.
		return MaxManaStandard*(1f-(float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Fireball_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Fireball_cooldown]));
	}

	private static float MaximumHealthAfterUpgrade() {
		// The health upgrade effect is added as a flat amount on top of 100.
		return MaxHealthStandard + (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Max_health, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Max_health]);
	}

	private static float ArmorAfterUpgrade() {
		return (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Armor, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Armor]);
	}

	public static void TryCastFromSpellPanel(Spell.TypesOfSpell typeOfSpell) {
		if (!Main.GamePaused && (!SpellIsBeingCasted) && (UltimateSpells.CanBeCasted(typeOfSpell))) {
			StartCastingUltimate(typeOfSpell, false);
		}
	}
	
	public static void StartCastingUltimate(Spell.TypesOfSpell typeOfSpell, bool fromFireball) {
		if (fromFireball) {
			// The held fireball is removed before the Pyroblast is created, so only one spell
			// stays in hand.
			CatchedSpell.GetComponent<Spell>().RemoveFromGame();
			StartCastingSpell(typeOfSpell, true);
		}
		else if ((typeOfSpell == Spell.TypesOfSpell.Windflaw)
		         || (typeOfSpell == Spell.TypesOfSpell.Thunderstorm)
		         ) {
			
			// Windflaw and Thunderstorm skip the drag phase and take effect at once.
			CastUltimateImmediately(typeOfSpell);
		}
		else {
			StartCastingSpell(typeOfSpell, true);
		}
	}

	public static void CastUltimateImmediately(Spell.TypesOfSpell typeOfSpell, bool castByEnvironment = false) {

		// Casts triggered by the environment skip the cooldown charge and the objective flag.
		if (!castByEnvironment) {
			UltimateSpells.TryToCast(typeOfSpell);
			if (!Main.ObjectiveUsedNotFireSpell) {
				Main.ObjectiveUsedNotFireSpell = true;
				Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Use_fire_spells);
			}
		}

		if (typeOfSpell == Spell.TypesOfSpell.Windflaw) {
			GameObject spell = Instantiate(Resources.Load("Spells/Spell_" +typeOfSpell.ToString())) as GameObject;
			// Windflaw spawns 0.5 below the top edge of the fort's collider, then is launched
			// straight up at 17.5.
			Vector3 position = new Vector3(0f,
			                       (Main.PlayerFort.GetComponent<BoxCollider2D>().offset.y +   // BoxCollider
			                                Main.PlayerFort.GetComponent<BoxCollider2D>().size.y / 2)-0.5f, 47);
			                       
			spell.transform.position = position;
			Main.Spells.Add(spell);
			
			spell.GetComponent<Rigidbody2D>().velocity = new Vector2(0,17.5f);

			PlaySound(spell.GetComponent<Spell>().CastStartSound);
		}
		else if (typeOfSpell == Spell.TypesOfSpell.Thunderstorm) {

			// Counts each monster whose health dropped or that was killed; this count drives the
			// cooldown refund below.
			int killTotal = 0;
			for (int i = 0; i < Main.Monsters.Count; i++) {
				Monster.StateAfterDamage state = Monster.StateAfterDamage.Ignored;
				// Monsters with a ready MagicShield spell raise their shield before the lightning
				// damage is applied.
				if ((Main.Monsters[i].GetComponent<Monster>().SpellType == MonsterSpell.SpellType.MagicShield)
				    && Main.Monsters[i].GetComponent<Monster>().CanCastSpell()) {
					Main.Monsters[i].GetComponent<Monster>().CreateMagicShield();
				}

				state = Main.Monsters[i].GetComponent<Monster>().DealDamage(
					Spell.DamageAfterUpgrades(400, Spell.Elements.Lightning), Spell.TypesOfSpell.Thunderstorm);
				// Stepping back re-reads this index, matching a Monsters list that shrinks when a
				// monster is killed.
				if (state == Monster.StateAfterDamage.Killed) {
					i--;
				}
				if (state == Monster.StateAfterDamage.HealthDown || state == Monster.StateAfterDamage.Killed) {
					killTotal++;
				}
			}

			// Refund equals hits times the upgrade effect. For example, 3 hits with effect 0.5
			// refund 1.5.
			UltimateSpells.CooldownRefresh(Spell.TypesOfSpell.Thunderstorm, killTotal*(float)Upgrades.UpgradeEffect(
				Upgrades.UpgradeType.Thunderstorm_cooldown_on_hit, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Thunderstorm_cooldown_on_hit]));
			Effect.AddEffect(Vector3.zero, Vector3.one, Effect.TypeOfEffect.Thunderstorm, false, Vector2.zero, 0, 0, 1f);
			Sound.PlaySound(Sound.SoundType.Spell_thunderstorm_cast_start);
		}
	}

	public static void TryThrowSpell() {
		// Compares the two ends of the recorded tap history: a short movement cancels the spell, a
		// long enough swipe throws it.
		if ((Main.TapLastPositions[0] - Main.TapLastPositions[3]).magnitude >=
			    ThrowSpellRadius) {
			Throw_Spell();
		}
		else {
			CancelSpell();
		}
	}

	public static void Throw_Spell() {

		Spell.TypesOfSpell type = CatchedSpell.GetComponent<Spell>().TypeOfSpell;

		bool throwSpell = false;

		// Spells other than fire ones are charged through UltimateSpells. Fireball and Pyroblast
		// instead need a full mana pool and spend all of it.
		if (type != Spell.TypesOfSpell.Fireball && type != Spell.TypesOfSpell.Pyroblast) {
			UltimateSpells.TryToCast(type);
			throwSpell = true;
			if (!Main.ObjectiveUsedNotFireSpell) {
				Main.ObjectiveUsedNotFireSpell = true;
				Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Use_fire_spells);
			}
		}
		else if (Player.Mana >= Player.MaxMana) {
			ChangeMana(-Player.MaxMana);
			throwSpell = true;
		}
		else {
			throwSpell = false;
		}

		// Both flags are cleared before Throw, so CastingSpell stops steering the spell.
		if (throwSpell) {
			SpellIsBeingCasted = false;
			UltimateIsBeingCasted = false;
			float angle = GetAimAngle();

			CatchedSpell.GetComponent<Spell>().Throw(angle);
		}
		else {
			CancelSpell();
		}

	}

	public static void CancelSpell() {
		
		SpellIsBeingCasted = false;
		UltimateIsBeingCasted = false;
		CatchedSpell.GetComponent<Spell>().RemoveFromGame();
	}


	private static float GetAimAngle() {

		// Aim is the direction from TapLastPositions[3] to TapLastPositions[0], in radians.
		return Mathf.Atan2(Main.TapLastPositions[0].y - Main.TapLastPositions[3].y, 
		                   Main.TapLastPositions[0].x - Main.TapLastPositions[3].x);

	}

	private static void Cast_Ultimate(Spell.TypesOfSpell typeOfUltimate) {
		if (Mana >= MaxMana) {
			Mana -= MaxMana;
			CastSpell(typeOfUltimate, StartCastingTapPosition, Mathf.PI/2);
		}
		else {
			DebugLogger.Log("No mana!");
		}
	}

	// Не спелл, а вообще звук
	private static void PlaySound(AudioClip[] sound) {
		// An empty clip array plays nothing. Otherwise one clip is picked at random.
		if (sound.Length > 0) {
			int index = Random.Range(0,sound.Length);
			Sound.PlaySound(sound[index]);
		}
	}

	/// <summary>
	/// Creates a spell at the given position on the -100 layer and throws it at once at the given
	/// angle, with no holding phase.
	/// </summary>
	public static void CastSpell(Spell.TypesOfSpell typeOfSpell, Vector3 position, float angle) {
		
		GameObject spell = Instantiate(Resources.Load("Spells/Spell_" + typeOfSpell.ToString())) as GameObject;
		Vector3 spellPosition = new Vector3(position.x, position.y, -100);
		spell.transform.position = spellPosition;
		Main.Spells.Add(spell);

		PlaySound(spell.GetComponent<Spell>().CastStartSound);

		spell.GetComponent<Spell>().Throw(angle);

	}

	// Летально
	public static void Kill() {

		Main.GameOver();
	}
}
}
