/*
 * Runs the in-level tutorial as a fixed sequence of steps: fireball, pyroblast and frostblast
 * lessons, each a stationary "show" wave followed by a moving "practice" wave, and then a final
 * free practice. SetTutorialStep records the step in Main, spawns that step's monsters, places
 * hint prefabs and sets the objective counters kept on Main. ChangeObjectiveProgress and
 * ChangeTutorialObjective then update the progress, the on-screen objective text and its complete
 * or normal look. TutorialNewStepCheck advances the sequence whenever Main.Monsters is empty: a
 * show step always moves to its practice step, but a practice step moves on only after reaching
 * the objective has cleared the shared SpawningMonsters flag. HighlightObjective starts a pulse of
 * the objective panel, and HighlightingObjective must be called each frame to play it.
 */
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Tutorial management class.
	/// </summary>
	public class Tutorial : MonoBehaviour
	{
		#region Data members

		// Objective constants:
		/// <summary>
		/// The objective to kill monsters with fireball times count.
		/// </summary>
		public const int ObjectiveKillWithFireballCount = 12;
		/// <summary>
		/// The objective to cast pyroblast times count.
		/// </summary>
		public const int ObjectiveCastPyroblastCount = 8;
		/// <summary>
		/// The objective to cast frostblast times count.
		/// </summary>
		public const int ObjectiveCastFrostblastCount = 3;

		//Constants to hide hints while player practices objectives:

		/// <summary>
		/// Hides the hint after killing with fireball N monsters.
		/// </summary>
		public const int HideHintKillWithFireballCount = 3;
		/// <summary>
		/// Hides the hint after casting pyroblast N times.
		/// </summary>
		public const int HideHintCastPyroblastCount = 5;
		/// <summary>
		/// Hides the hint after casting frostblast N times.
		/// </summary>
		public const int HideHintCastFrostblastCount = 3;

		/// <summary>
		/// The frostblast cooldown on tutorial level... Monsters react quite slow to frost, so cast rate should be low.
		/// </summary>
		public const float FrostblastCooldown = 1.5f;

		/// <summary>
		/// The tutorial practice time.
		/// </summary>
		public const float TutorialPracticeTime = 20f;
		/// <summary>
		/// The tutorial minimal health.
		/// </summary>
		public const float TutorialMinHealth = 1f;
		/// <summary>
		/// The tutorial extreme regeneration health threshold.
		/// </summary>
		public const float TutorialExtremeRegenHealth = 15f;
		/// <summary>
		/// The tutorial extreme regeneration.
		/// </summary>
		public const float TutorialExtremeRegeneration = 10f;

		/// <summary>
		/// Tutorial steps.
		/// </summary>
		public enum TutorialSteps { FireballShow, FireballPractice, PyroblastShow, PyroblastPractice, FrostblastShow, FrostblastPractice, Practice };

		/// <summary>
		/// The spawning monsters toggle.
		/// </summary>
		public static bool SpawningMonsters = false;

		/// <summary>
		/// The color of tutorial objective text when complete.
		/// </summary>
		private static readonly Color _colorObjectiveTextComplete = new Color(0f, 0.65f, 0f, 1f);
		/// <summary>
		/// The color of tutorial objective text when not complete.
		/// </summary>
		private static readonly Color _colorObjectiveTextNormal = new Color(0.85f, 0.8f, 0.75f, 1f);

		/// <summary>
		/// The objective highlighting times count.
		/// </summary>
		private const int HighlightTutorialTimesOnChangeStep = 5;
		/// <summary>
		/// The size of highlighted objective at minimum scale..
		/// </summary>
		private const float HighlightedObjectiveMinSize = 1f;
		/// <summary>
		/// The size of highlighted objective at maximum scale.
		/// </summary>
		private const float HighlightedObjectiveMaxSizeX = 1.05f;
		/// <summary>
		/// The size of highlighted objective at maximum scale.
		/// </summary>
		private const float HighlightedObjectiveMaxSizeY = 1.15f;
		/// <summary>
		/// The objective highlighting speed.
		/// </summary>
		private const float ObjectiveHighlightingSpeed = 12f;
		/// <summary>
		/// The current animation length for flashing animation (highlighting).
		/// </summary>
		private static float _highlightObjectiveCurrentAnimation = 0f;
		/// <summary>
		/// The maximum animation length for flashing animation (highlighting).
		/// </summary>
		private static float _highlightObjectiveMaxAnimation = 0f;

		// Tutorial hints' transform names:
		/// <summary>
		/// The hint transform's name for hint placed over tutorial's objective .
		/// </summary>
		private const string TutorialHintTransformName = "Tutorial_Hint";

		#endregion

		#region Methods

		#region Public methods

		/// <summary>
		/// Sets the tutorial step.
		/// </summary>
		/// <param name="step">Step.</param>
		public static void SetTutorialStep(TutorialSteps step)
		{
			// Stored before anything else because ChangeTutorialObjective, called from the show
			// cases, reads Main.CurrentTutorialStep to choose the objective text; setting it
			// afterwards would show the previous step's text.
			Main.CurrentTutorialStep = step;
			// Each show case resets the objective counters and spawns stationary monsters with
			// SpawningMonsters false. Each practice case keeps the progress gathered in its show
			// step and spawns moving monsters with SpawningMonsters true, which holds
			// TutorialNewStepCheck on that step until ChangeObjectiveProgress reaches the maximum.
			switch (step)
			{
				//Fireball show:
				case TutorialSteps.FireballShow:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						// Steps are reported only while exactly one level is unlocked, so playing
						// the tutorial again later sends no step events.
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FireballShow);
					}

					// The hint prefab is loaded from Resources and parented under the game GUI;
					// the cast to GameObject assumes the asset at this path is a GameObject
					// prefab.
					GameObject hintFireball = Instantiate(Resources.Load("GUI/Hints/Hint_Throw_Fireball")) as GameObject;
					hintFireball.transform.parent = Main.GuiGame.transform;
					// The shared name is how HideTutorialHint later finds this instance under
					// Main.GuiGame; the Find it uses returns just one direct child with that name.
					hintFireball.name = TutorialHintTransformName;

					// Objective for fireball show:
					Main.CurrentTutorialObjectiveMaxProgress = ObjectiveKillWithFireballCount;
					// With a maximum of 12 and a hint threshold of 3, the hint is destroyed when
					// the third fireball kill is counted, while the objective stays open until the
					// twelfth.
					Main.CurrentTutorialObjectiveHideHintProgress = HideHintKillWithFireballCount;
					// Reset before ChangeTutorialObjective so the text reads 0 of 12 and the panel
					// starts in its normal look rather than its complete look.
					Main.CurrentTutorialObjectiveProgress = 0;
					// Five pulses of the objective panel mark the new objective; the pulses only
					// play while HighlightingObjective is being called each frame.
					ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);
					// The objective panel stays active through the following steps until the final
					// Practice step hides it.
					Main.GuiGame.transform.Find("Tutorial_Objective").gameObject.SetActive(true);

					// Monsters spawning for fireball show:
					SpawningMonsters = false;
					// Positions are screen fractions turned into world points: x is a share of the
					// screen width and y is ShiftY plus a share of the height. Here 0.22 and 0.65
					// put this runner at 22% of the width and 65% of the height above ShiftY.
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(0.22f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.65f)),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.7f)),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(0.8f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.63f)),
						false
					);
					break;

				//Fireball practice:
				case TutorialSteps.FireballPractice:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FireballPractice);
					}

					// Monsters spawning for fireball practice:
					SpawningMonsters = true;
					// Practice monsters are moving types spawned at 90% and 100% of the height
					// above ShiftY, higher than the show monsters, which stand at 63% to 70%.
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.9f)),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(0.9f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 1f)),
						false
					);
					break;

				//Pyroblast show:
				case TutorialSteps.PyroblastShow:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.PyroblastShow);
					}

					GameObject hintPyroblast = Instantiate(Resources.Load("GUI/Hints/Hint_Cast_Pyroblast")) as GameObject;
					hintPyroblast.transform.parent = Main.GuiGame.transform;
					hintPyroblast.name = TutorialHintTransformName;

					// Monsters spawning for pyroblast show:
					SpawningMonsters = false;
					// Pyroblast has a target of 8 casts, with the hint removed after 5. Progress
					// is reset so that fireball kills do not carry over.
					Main.CurrentTutorialObjectiveMaxProgress = ObjectiveCastPyroblastCount;
					Main.CurrentTutorialObjectiveHideHintProgress = HideHintCastPyroblastCount;
					Main.CurrentTutorialObjectiveProgress = 0;
					ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);

					// These locals are declared in this section but assigned again in later
					// sections. C# gives a switch-section variable scope across the whole switch
					// while leaving it unassigned in the other sections, so the later cases rely
					// on these declarations and must assign the values before use.
					float monsterFormX = 0.425f;
					float monsterFormY = 0.3f;
					float monsterCamX = 0.15f;
					float monsterCamY = 0.6f;
					// Each group of four surrounds one anchor point with offsets in world units.
					// With the anchor at 15% of the width and 60% of the height, this runner sits
					// 0.525 to the left, the next warrior 0.425 to the right and 0.1 up, then one
					// warrior 0.3 below and a runner 0.35 above.
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX - 0.1f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, 0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, -monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, monsterFormY + 0.05f, 0.0f),
						false
					);

					// Second anchor, on the right of the screen; together with the third anchor,
					// this step places twelve monsters in three clusters of four.
					monsterCamX = 0.85f;
					monsterCamY = 0.6f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX, 0.05f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, -0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.1f, -monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.05f, monsterFormY - 0.05f, 0.0f),
						false
					);

					monsterCamX = 0.5f;
					monsterCamY = 0.7f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX - 0.15f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, -0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, -monsterFormY + 0.05f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-0.05f, monsterFormY, 0.0f),
						false
					);
					break;

				//Pyroblast practice:
				case TutorialSteps.PyroblastPractice:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.PyroblastPractice);
					}

					// Monsters spawning for pyroblast practice:
					SpawningMonsters = true;
					// The practice wave reuses the same locals: three moving warriors around an
					// anchor at 70% of the width and 80% of the height, one on the anchor and two
					// offset upward and to each side.
					monsterFormX = 0.5f;
					monsterFormY = 0.3f;
					monsterCamX = 0.7f;
					monsterCamY = 0.8f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX + 0.1f, monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, monsterFormY + 0.1f, 0.0f),
						false
					);
					break;

				//Frostblast show:
				case TutorialSteps.FrostblastShow:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FrostblastShow);
					}

					GameObject hintFrostblast = Instantiate(Resources.Load("GUI/Hints/Hint_Cast_Frostblast")) as GameObject;
					hintFrostblast.transform.parent = Main.GuiGame.transform;
					hintFrostblast.name = TutorialHintTransformName;

					// Monsters spawning for frostblast show:
					SpawningMonsters = false;
					UltimateSpells.FullyRefreshCooldowns(false);
					// The frostblast target and hint threshold are both 3, so the hint disappears
					// on the same cast that completes the objective.
					Main.CurrentTutorialObjectiveMaxProgress = ObjectiveCastFrostblastCount;
					Main.CurrentTutorialObjectiveHideHintProgress = HideHintCastFrostblastCount;
					Main.CurrentTutorialObjectiveProgress = 0;
					ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);
					// The Highlight child under Spell_Panel/Frostblast marks the spell button
					// during this step and is switched off again when FrostblastPractice starts.
					Main.GuiGame.transform.Find("Spell_Panel").Find("Frostblast").Find("Highlight").gameObject.SetActive(true);

					// Same three four-monster clusters as the pyroblast show, with more warriors
					// in place of runners.
					monsterFormX = 0.425f;
					monsterFormY = 0.3f;
					monsterCamX = 0.15f;
					monsterCamY = 0.6f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX - 0.1f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, 0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, -monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, monsterFormY + 0.05f, 0.0f),
						false
					);

					monsterCamX = 0.85f;
					monsterCamY = 0.6f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX, 0.05f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, -0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.1f, -monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.05f, monsterFormY - 0.05f, 0.0f),
						false
					);

					monsterCamX = 0.5f;
					monsterCamY = 0.7f;
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX - 0.15f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, -0.1f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, -monsterFormY + 0.05f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-0.05f, monsterFormY, 0.0f),
						false
					);
					break;

				//Frostblast practice:
				case TutorialSteps.FrostblastPractice:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FrostblastPractice);
					}

					// Monsters spawning for frostblast practice:
					SpawningMonsters = true;
					// Turns off the spell-button highlight that FrostblastShow switched on.
					Main.GuiGame.transform.Find("Spell_Panel").Find("Frostblast").Find("Highlight").gameObject.SetActive(false);
					monsterFormX = 0.5f;
					monsterFormY = 0.3f;
					monsterCamX = 0.3f;
					monsterCamY = 0.8f;

					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(0.0f, 0.0f, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(-monsterFormX + 0.1f, monsterFormY, 0.0f),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(monsterCamX * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * monsterCamY)) + new Vector3(monsterFormX, monsterFormY + 0.1f, 0.0f),
						false
					);
					// Adds a group of regular, non-tutorial skeleton warriors alongside the three
					// individually placed moving ones; the three vectors are passed as the group's
					// layout.
					MonstersGroups.FormMonsterGroup(
						Monster.TypeOfMonster.Skeleton_warrior,
						new Vector2[] { new Vector2(0.0f, 1f), new Vector2(-0.5f, 0.0f), new Vector2(0.5f, 0.0f) },
						0.1f, 0.075f, 0.035f
					);
					break;

				//Tutorial practice (on own):
				case TutorialSteps.Practice:
					// Analytics: tutorial steps
					if (Save.UnlockedLevels == 1)
					{
						GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.Practice);
					}

					// Monsters spawning for tutorial practice:
					SpawningMonsters = false;
					// Hiding the objective panel ends the objective display; no objective counter
					// is set for this step.
					Main.GuiGame.transform.Find("Tutorial_Objective").gameObject.SetActive(false);
					// SpawningMonsters stays false here, and TutorialNewStepCheck has no branch
					// that leaves Practice, so this is the last tutorial step.
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(0.25f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.85f)),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_runner_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(0.45f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.95f)),
						false
					);
					LevelGeneration.CreateMonster(
						Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
						Camera.main.ScreenToWorldPoint(new Vector3(0.8f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.9f)),
						false
					);
					// This group layout differs from the frostblast practice one: one vector sits
					// at the origin and two sit at ±0.75 sideways, raised by 1.
					MonstersGroups.FormMonsterGroup(
						Monster.TypeOfMonster.Skeleton_warrior,
						new Vector2[] { new Vector2(0.0f, 0.0f), new Vector2(-0.75f, 1f), new Vector2(0.75f, 1f) },
						0.1f, 0.075f, 0.035f
					);

					// Set new level wave timer:
					LevelGeneration.LevelOver = true;
					// Zeroes the wave timer right after raising LevelOver; these are the two
					// LevelGeneration fields this class assigns.
					LevelGeneration.LevelWaveTime = 0f;
					break;
			}
		}

		/// <summary>
		/// Changes the objective text and progress and colors.
		/// </summary>
		public static void ChangeTutorialObjective(int highlightObjectiveTimes)
		{
			// Starts empty; the Practice step matches none of the branches below, so the key stays
			// empty in that case.
			string getKeyText = System.String.Empty;
			if (Main.CurrentTutorialStep == TutorialSteps.FireballShow || Main.CurrentTutorialStep == TutorialSteps.FireballPractice)
			{
				getKeyText = "#tutorial_objective_kill_with_fireball";
			}
			else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastShow || Main.CurrentTutorialStep == TutorialSteps.PyroblastPractice)
			{
				getKeyText = "#tutorial_objective_cast_pyroblast";
			}
			else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastShow || Main.CurrentTutorialStep == TutorialSteps.FrostblastPractice)
			{
				getKeyText = "#tutorial_objective_cast_frostblast";
			}
			// The localized template gets "[0]" replaced with the current progress and "[1]" with
			// the maximum, so progress 4 of a 12 target puts 4 and 12 in those places.
			Main.GuiGame.transform.Find("Tutorial_Objective").Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText(getKeyText).Replace("[0]", Main.CurrentTutorialObjectiveProgress.ToString()).Replace("[1]", Main.CurrentTutorialObjectiveMaxProgress.ToString());
			// Checked on every refresh, so the hint goes once progress reaches the threshold, and
			// later calls find nothing left to destroy.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveHideHintProgress)
			{
				HideTutorialHint();
			}
			// ChangeObjectiveProgress clamps progress to the maximum, so equality is the usual
			// complete case. The Complete and Normal children are toggled as a pair so just one of
			// them shows.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
			{
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Text").GetComponent<TextMesh>().color = _colorObjectiveTextComplete;
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Complete").gameObject.SetActive(true);
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Normal").gameObject.SetActive(false);
			}
			else
			{
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Text").GetComponent<TextMesh>().color = _colorObjectiveTextNormal;
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Normal").gameObject.SetActive(true);
				Main.GuiGame.transform.Find("Tutorial_Objective").Find("Complete").gameObject.SetActive(false);
			}
			// Zero skips the pulse; ChangeObjectiveProgress passes zero for refreshes that should
			// not draw attention.
			if (highlightObjectiveTimes > 0)
				HighlightObjective(highlightObjectiveTimes);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Hides the tutorial hint.
		/// </summary>
		private static void HideTutorialHint()
		{
			// Transform.Find with a plain name looks only at direct children of the GUI root, so
			// the hint must stay parented there, as SetTutorialStep places it.
			if (Main.GuiGame.transform.Find(TutorialHintTransformName) != null)
			{
				// Unity defers Destroy until after the current frame's update, so the object can
				// still be found by name until then.
				Destroy(Main.GuiGame.transform.Find(TutorialHintTransformName).gameObject);
			}
		}

		#endregion

		#region Main methods

		/// <summary>
		/// Changes the objective progress.
		/// </summary>
		/// <param name="changeProgress">Change progress.</param>
		public static void ChangeObjectiveProgress(int changeProgress)
		{
			// Completion is recorded before the change so that a change arriving after the
			// objective was already met does not highlight again.
			bool wasCompleted = false;
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
			{
				wasCompleted = true;
			}

			Main.CurrentTutorialObjectiveProgress += changeProgress;
			// Reaching the maximum clamps progress and clears SpawningMonsters, which is the
			// signal TutorialNewStepCheck waits for to leave a practice step. For example, with a
			// target of 8, progress 7 and a change of 1 gives 8, stays at 8, and spawning is
			// switched off.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
			{
				Main.CurrentTutorialObjectiveProgress = Main.CurrentTutorialObjectiveMaxProgress;
				SpawningMonsters = false;
			}

			// Only a positive change while the objective is still incomplete pulses the panel
			// once. In the example above, 7 to 8 pulses, but a further +1 from 8 is clamped back
			// to 8 and only refreshes the text; a negative change also refreshes without a pulse.
			if (changeProgress > 0 && !wasCompleted)
			{
				ChangeTutorialObjective(1);
			}
			else
			{
				ChangeTutorialObjective(0);
			}
		}

		/// <summary>
		/// Acts only once Main.Monsters is empty. The show-to-practice branch runs first, so a
		/// cleared show wave always leads into its practice step.
		/// </summary>
		public static void TutorialNewStepCheck()
		{
			// Test if need to change step (change objective):
			if (Main.Monsters.Count == 0)
			{
				if (Main.CurrentTutorialStep == TutorialSteps.FireballShow)
				{
					SetTutorialStep(TutorialSteps.FireballPractice);
				}
				else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastShow)
				{
					SetTutorialStep(TutorialSteps.PyroblastPractice);
				}
				else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastShow)
				{
					SetTutorialStep(TutorialSteps.FrostblastPractice);
				}

				// After a show step has just moved to its practice, SpawningMonsters is true
				// again, so this block cannot skip past the practice in the same call. A practice
				// step moves on only after the target is met and the field is empty; for example,
				// fireball practice needs 12 counted kills and then no monsters left before
				// PyroblastShow starts.
				if (!SpawningMonsters)
				{
					if (Main.CurrentTutorialStep == TutorialSteps.FireballPractice)
					{
						SetTutorialStep(TutorialSteps.PyroblastShow);
					}
					else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastPractice)
					{
						SetTutorialStep(TutorialSteps.FrostblastShow);
					}
					else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastPractice)
					{
						// This is the last transition; Practice itself matches no branch in either
						// block.
						SetTutorialStep(TutorialSteps.Practice);
					}
				}
			}
		}

		/// <summary>
		/// Updates objective highlighting.
		/// </summary>
		public static void HighlightingObjective()
		{
			// A maximum of zero means no pulse is running, and the panel keeps whatever scale it
			// last had.
			if (_highlightObjectiveMaxAnimation > 0f)
			{
				// The phase grows at 12 radians per second, and each pulse is half a sine period,
				// π radians, so five pulses last 5π/12 seconds, about 1.3 seconds.
				_highlightObjectiveCurrentAnimation += ObjectiveHighlightingSpeed * Time.deltaTime;
				if (_highlightObjectiveCurrentAnimation >= _highlightObjectiveMaxAnimation)
				{
					// Resetting before the scale is computed makes the last frame use sin(0) = 0,
					// which returns the panel to scale 1 exactly instead of leaving it partly
					// enlarged.
					_highlightObjectiveMaxAnimation = 0f;
					_highlightObjectiveCurrentAnimation = 0f;
				}
				// |sin| runs from 0 to 1 and back in each pulse, so X swells from 1 to 1.05 and Y
				// from 1 to 1.15, peaking at phase π/2 of each pulse.
				float scaleX = HighlightedObjectiveMinSize + (HighlightedObjectiveMaxSizeX - HighlightedObjectiveMinSize) * Mathf.Abs(Mathf.Sin(_highlightObjectiveCurrentAnimation));
				float scaleY = HighlightedObjectiveMinSize + (HighlightedObjectiveMaxSizeY - HighlightedObjectiveMinSize) * Mathf.Abs(Mathf.Sin(_highlightObjectiveCurrentAnimation));
				Main.GuiGame.transform.Find("Tutorial_Objective").localScale = new Vector3(scaleX, scaleY, 1f);
			}
		}

		/// <summary>
		/// Highlights the objective.
		/// </summary>
		public static void HighlightObjective(int times)
		{
			// Restarts from zero, so a new highlight during a running one replaces it rather than
			// adding to it; times of 1 gives a maximum of π, a single pulse of about a quarter
			// second.
			_highlightObjectiveCurrentAnimation = 0f;
			_highlightObjectiveMaxAnimation = Mathf.PI * times;
		}

		#endregion

		#endregion
	}
}
