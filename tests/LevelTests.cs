using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;
using Action = Assets.Scripts.GuiSprite.ButtonActions;

// Playing a level, pausing and leaving it, the tutorial and the monsters in them
public class LevelTests : GameTest
{
    private static readonly Vector2 FortZone = new Vector2(0.5f, 0.3f);
    private static readonly Vector2 FrostblastButton = new Vector2(0.08f, 0.22f);

    // A saved game with the levels before `level` completed, opened on the map, then that level started
    private static void StartLevel(int level, int magicDamage = 0)
    {
        // With level 3, Range(0, 4) gives {4, 4, 4, 0}: three levels done and level 3 open and
        // last.
        SavedGame(0, Enumerable.Range(0, level + 1).Select(i => i < level ? 4 : 0).ToArray());
        // Each magic damage step is +25% in the tests' reckoning: 1 gives +25%, 4 gives +100%.
        PlayerPrefs.SetInt(Save.PlayerPrefsUpgradeProgress + Upgrades.UpgradeType.Magic_damage, magicDamage);
        StartGameAndTap();
        GameHost.Press(Action.SelectLevelOnMap, level.ToString());
        GameHost.Press(Action.ChooseLevelYes);
    }

    // A swipe from `from` (screen fractions) along the line to where the monster will be when the spell gets there
    private static void ThrowAt(GameObject monsterObject, Vector2 from, float hold = 0f, float speed = 12f)
    {
        var monster = monsterObject.GetComponent<Monster>();
        Vector2 start = Camera.main.ScreenToWorldPoint(new Vector3(from.x * Screen.width, from.y * Screen.height));
        // Speed from the last two fixed-step positions, so the lead follows the monster's current
        // walk.
        Vector2 velocity = (monster.CurrentFixedPosition - monster.PreviousFixedPosition) / Time.fixedDeltaTime;
        Vector2 target = monster.transform.position;
        // Lead time is the hold, plus 0.25 s, plus the flight at `speed`: 3 units at 12 per second
        // with no hold gives 0.5 s.
        target += velocity * (hold + 0.25f + (target - start).magnitude / speed);
        // The swipe is always 1.5 world units long; only its direction follows the lead point.
        Vector3 end = Camera.main.WorldToScreenPoint(start + (target - start).normalized * 1.5f);
        GameHost.Swipe(from.x, from.y, end.x / Screen.width, end.y / Screen.height, hold);
    }

    /// <summary>
    /// The monster with the smallest y; null when the field is empty.
    /// </summary>
    private static GameObject Lowest() => Main.Monsters.OrderBy(monster => monster.transform.position.y).FirstOrDefault();

    private static string Title() => Main.GuiCompleteLevel.transform.Find("Title/Text").GetComponent<TextMesh>().text;

    [Fact]
    public void ALevelWonPaysGoldGivesStarsUnlocksTheNextLevelAndAnAdOnce()
    {
        StartLevel(1, 1); // level 1: 4 waves, gold +50%, the monsters' damage +100%; magic damage +25%
        long goldBefore = Save.Gold;
        Assert.Equal(1, Main.CurrentWaveNumber);
        Assert.Contains("Wave 1 of 4", GameHost.ScreenText());

        // its first monster, a warrior of 150 health, dies to a fireball (125 / 0.75) thrown at it, pays 10 x 1.25 x 1.5 gold
        GameHost.Frames(3);
        var warrior = Main.Monsters.Single();
        ThrowAt(warrior, FortZone);
        GameHost.Wait(0.6f);
        Assert.DoesNotContain(warrior, Main.Monsters);
        // 10 x 1.25 x 1.5 is 18.75, which the game pays as 19.
        Assert.Equal(19, Player.Gold);
        Assert.Equal(1, Main.ObjectiveFireballMonstersKilled);

        // the waves run out one after another; the last one ends the spawning
        var waves = new List<int>();
        while (!LevelGeneration.LevelOver)
        {
            // Set before every frame, so the wave running at that frame ends at once whatever time
            // it was given.
            LevelGeneration.LevelWaveTime = 0.001f;
            GameHost.Frames(1);
            if (!waves.Contains(Main.CurrentWaveNumber)) waves.Add(Main.CurrentWaveNumber);
        }
        // Wave 1 was current before the loop, so only the later waves are recorded, each once.
        Assert.Equal(new[] {2, 3, 4}, waves);
        Assert.Contains("Wave 4 of 4", GameHost.ScreenText());
        // At most 60 throws 0.15 s apart: 9 s of play.
        for (int i = 0; i < 60 && !Main.LevelCompleted(); i++)
        {
            if (Lowest() != null) ThrowAt(Lowest(), FortZone);
            GameHost.Wait(0.15f);
        }

        Assert.True(Main.GuiCompleteLevel.activeSelf);
        Assert.Equal("Victory!", Title());
        Assert.Equal(3, Save.UnlockedLevels);
        Assert.Equal(6, Save.LevelProgress[1]); // stars for "complete the level" and "take no damage"
        // The gold picked up in the level plus the objective reward for each of the two completed
        // objectives.
        long won = Player.Gold + 2 * Balance.GetObjectiveRewardByLevelNumber(1);
        Assert.Equal(goldBefore + won, Save.Gold);
        Assert.Equal(won, Ads.RewardForAd);
        GameHost.Press(Action.WatchAdDoubleGold);
        // The second press must not pay again: the ad doubles the reward only once.
        GameHost.Press(Action.WatchAdDoubleGold);
        Assert.Equal(goldBefore + 2 * won, Save.Gold);

        // the effects, the texts and the dead monsters have gone back to their pools or the trash
        GameHost.Wait(5f);
        Assert.Empty(Main.Effects);
        // A full pool means every effect has been handed back.
        Assert.Equal(Effect.MaxEffectsCount, Main.EffectsPool.transform.childCount);
        Assert.Empty(Main.TextEffects);
        Assert.Equal(TextEffect.MaxTextEffectsCount, Main.TextEffectsPool.transform.childCount);
        Assert.Equal(0, Main.Trash.transform.childCount);
    }

    [Fact]
    public void TheGiantSkullComesDownThrowsSkullsAndItsDeathWinsTheBossLevel()
    {
        PlayerPrefs.SetInt(Save.PlayerPrefsUpgradeProgress + Upgrades.UpgradeType.Max_health, 10); // the fort's health +100
        StartLevel(5, 4); // level 5: "Defeat the boss", who comes in its last wave; magic damage +100%
        GameObject boss = null;
        // At most 2000 frames for the boss wave to come.
        for (int i = 0; i < 2000 && boss == null; i++)
        {
            LevelGeneration.LevelWaveTime = 0.001f; // the waves before the boss run out at once
            GameHost.Frames(1);
            boss = Main.Monsters.FirstOrDefault(monster => monster.GetComponent<Monster>().MonsterType == Monster.TypeOfMonster.Boss_skull);
        }
        Assert.NotNull(boss);
        float top = boss.transform.position.y;
        GameHost.Wait(3f);
        Assert.True(boss.transform.position.y < top - 0.3f);
        Assert.Contains(Main.Monsters, monster => monster.GetComponent<Monster>().MonsterType == Monster.TypeOfMonster.Projectile_throwing_skull);

        // the fireballs go at the lowest monster: the skulls first, then the boss
        for (int i = 0; i < 600 && !Main.LevelCompleted(); i++)
        {
            if (Lowest() != null) ThrowAt(Lowest(), FortZone);
            GameHost.Wait(0.15f);
        }
        Assert.Equal("Victory!", Title());
        Assert.Contains("Defeat the boss", GameHost.ScreenText());
        Assert.True(Save.LevelProgress[5] >= 4); // its star: "Defeat the boss" completed
    }

    [Fact]
    public void AGhostDodgesAFireballThrownAtItUntilItsSpellRecharges()
    {
        StartLevel(1);
        var ghost = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Ghost_wight, new Vector2(0f, 2.6f), true);
        var monster = ghost.GetComponent<Monster>();
        // Layer 12 while immortal, 9 once past the dispel border; at most 300 frames.
        for (int i = 0; i < 300 && ghost.layer != 9; i++) GameHost.Frames(1); // spells pass through it until the dispel border
        float x = ghost.transform.position.x;
        ThrowAt(ghost, FortZone);
        GameHost.Wait(0.6f);
        Assert.Equal(monster.MaxHealth, monster.Health);
        Assert.True(Mathf.Abs(ghost.transform.position.x - x) > 0.4f); // a 0.6 step aside, beside its sway

        ThrowAt(ghost, FortZone); // its dodge is not ready again for 3 s
        GameHost.Wait(0.6f);
        Assert.True(monster.Health < monster.MaxHealth);
    }

    [Fact]
    public void MonstersReachingTheWallHurtItUntilTheFortFalls()
    {
        StartLevel(1);
        var warrior = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, new Vector2(0f, 0f), true);
        var ghost = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Ghost_wight, new Vector2(0f, 2.6f), true);
        // The doubled damage of level 1, which the fort's health must lose exactly below.
        Assert.Equal(20f, warrior.GetComponent<Monster>().AttackDamage);
        Assert.Equal(12, ghost.layer); // immortal until the dispel border
        GameHost.Wait(2f);
        Assert.DoesNotContain(warrior, Main.Monsters);
        Assert.Equal(Player.MaxHealth - 20f, Player.Health);
        Assert.Equal(0, Player.Gold);
        Assert.Equal(-1, Main.ObjectivesCompleted[1]); // "take no damage" failed
        Assert.Equal(9, ghost.layer);
        GameHost.Wait(5f);
        Assert.DoesNotContain(ghost, Main.Monsters);
        Assert.Equal(Player.MaxHealth - 20f - 24f, Player.Health);

        // At most 120 s for the monsters to wear the wall down.
        for (int i = 0; i < 120 && !Main.LevelCompleted(); i++) GameHost.Wait(1f);
        Assert.Equal(0f, Player.Health);
        Assert.True(Main.GuiCompleteLevel.activeSelf);
        Assert.Equal("The fort has fallen", Title());
        Assert.Equal(2, Save.UnlockedLevels);
        // A lost level earns no progress.
        Assert.Equal(0, Save.LevelProgress[1]);

        // the monsters walk past the fallen wall and leave the field
        for (int i = 0; i < 40 && Main.Monsters.Count > 0; i++) GameHost.Wait(1f);
        Assert.Empty(Main.Monsters);
    }

    [Fact]
    public void PauseStopsTheLevelUntilContinueAndEscapeDoesBoth()
    {
        StartLevel(1);
        GameHost.Wait(1f);
        var monster = Main.Monsters[0].transform;
        GameHost.Press(Action.PauseGame);
        Assert.True(Main.GamePaused);
        Assert.True(Main.GuiPause.activeSelf);
        Assert.Contains("Take no damage", GameHost.ScreenText());
        var position = monster.position;
        GameHost.Wait(1f);
        // Assert.Equal goes through Vector3.Equals, which is exact: a paused monster must not move
        // at all.
        Assert.Equal(position, monster.position);

        GameHost.Press(Action.ContinueGame);
        Assert.False(Main.GamePaused);
        Assert.False(Main.GuiPause.activeSelf);
        GameHost.Wait(0.5f);
        Assert.True(monster.position.y < position.y);

        GameHost.Key(KeyCode.Escape);
        Assert.True(Main.GamePaused);
        Assert.Equal(0f, Time.timeScale);
        GameHost.Key(KeyCode.Escape);
        Assert.False(Main.GamePaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartAndQuitGoThroughTheirDialogs()
    {
        StartLevel(1);
        GameHost.Wait(3f);
        Assert.True(Main.Monsters.Count >= 2);
        GameHost.Press(Action.PauseGame);
        GameHost.Press(Action.RestartGame);
        Assert.Contains("Restart the level?", GameHost.ScreenText());
        GameHost.Press(Action.DialogNo);
        Assert.False(Main.DialogWindowActive);
        Assert.True(Main.GamePaused);

        GameHost.Press(Action.RestartGame);
        GameHost.Press(Action.DialogRestartGameYes);
        Assert.Equal(Main.GameStates.Game, Main.GameState);
        Assert.False(Main.GamePaused);
        Assert.Equal(1, Main.CurrentWaveNumber);
        // The monster may still be spawning or already on the field, so both lists are counted.
        Assert.True(Main.Monsters.Count + Main.SpawningMonsters.Count <= 1); // the first monster of a new start

        GameHost.Press(Action.PauseGame);
        GameHost.Press(Action.QuitGame);
        // Escape only closes the quit dialog; the game stays in the level.
        GameHost.Key(KeyCode.Escape);
        Assert.False(Main.DialogWindowActive);
        GameHost.Press(Action.QuitGame);
        GameHost.Press(Action.DialogQuitGameYes);
        Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
        Assert.True(Main.GuiLevelMap.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Save.UnlockedLevels);
    }

    [Fact]
    public void TheTutorialWalksItsStepsFromFireballToPracticeAndCompletes()
    {
        StartGameAndTap();
        Assert.Equal(0, Main.CurrentLevel);
        Assert.Contains("Kill monsters with fireballs: 0/12", GameHost.ScreenText());

        var steps = new List<Tutorial.TutorialSteps>();
        var hints = new List<AnimatedHint.HintType>();
        // At most 500 rounds; each one throws or waits.
        for (int i = 0; i < 500 && !Main.LevelCompleted(); i++)
        {
            var step = Main.CurrentTutorialStep;
            if (!steps.Contains(step)) steps.Add(step);
            foreach (var hint in Object.FindObjectsOfType<AnimatedHint>())
                if (!hints.Contains(hint.TypeOfHint)) hints.Add(hint.TypeOfHint);
            if (Lowest() == null) GameHost.Frames(10);
            else if (step == Tutorial.TutorialSteps.PyroblastShow || step == Tutorial.TutorialSteps.PyroblastPractice)
                ThrowAt(Lowest(), FortZone, 0.5f, 10f);
            else if (step == Tutorial.TutorialSteps.FrostblastShow || step == Tutorial.TutorialSteps.FrostblastPractice)
            {
                // The frostblast swipe starts on the spell button and only when a charge is ready,
                // else the loop waits.
                if (UltimateSpells.CanBeCasted(Spell.TypesOfSpell.Frostblast)) ThrowAt(Lowest(), FrostblastButton, 0f, 10f);
                else GameHost.Frames(10);
            }
            else ThrowAt(Lowest(), FortZone);
            GameHost.Frames(5);
        }

        // Enum.GetValues lists the steps by value, so every step must be seen, each once, in that
        // order.
        Assert.Equal(System.Enum.GetValues(typeof(Tutorial.TutorialSteps)), steps.ToArray());
        // The hints in the order they first appeared.
        Assert.Equal(new[] {AnimatedHint.HintType.ThrowFireball, AnimatedHint.HintType.CastPyroblast, AnimatedHint.HintType.CastFrostblast}, hints);
        GameHost.Wait(1f);
        Assert.Equal("Victory!", Title());
        Assert.Contains("Complete the tutorial", GameHost.ScreenText());
        Assert.Equal(2, Save.UnlockedLevels);
    }

    [Fact]
    public void FrostblastDamagesAndSlowsAndAMissedSpellFailsPerfectAiming()
    {
        // level 3: monsters' health +50% and strength 1.25, "perfect aim"; magic damage +25%: frostblast and its splash 50 each
        StartLevel(3, 1);
        var weak = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, new Vector2(1.6f, 0.2f), true);
        var target = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, new Vector2(1.6f, 0.5f), true);
        var other = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, new Vector2(-1.6f, 2f), true);
        // 150 health +50%: 225.
        Assert.Equal(225f, target.GetComponent<Monster>().Health);
        weak.GetComponent<Monster>().Health = 1f;
        GameHost.Press(Action.SpellFrostblast); // thrown from the middle of the screen to the right
        GameHost.Wait(0.3f);
        // the hit kills the weak one before it could freeze, so it was no frozen monster shattered; the splash freezes the target
        Assert.DoesNotContain(weak, Main.Monsters);
        Assert.Equal(0, Main.ObjectiveFrozenMonstersKilled);
        // 225 - 50 from the splash gives 175, compared to 3 decimal places.
        Assert.Equal(175f, target.GetComponent<Monster>().Health, 3);

        Vector3 targetFrom = target.transform.position, otherFrom = other.transform.position;
        GameHost.Wait(1f);
        // Over the same second the frozen target walks 0.3 of the distance the free one does.
        Assert.Equal(0.3f * (otherFrom.y - other.transform.position.y), targetFrom.y - target.transform.position.y, 3);

        // the fireballs (100 each) finish it: 10 x 1.75 gold for each warrior; no spell has missed yet
        for (int i = 0; i < 4 && Main.Monsters.Contains(target); i++)
        {
            ThrowAt(target, FortZone);
            GameHost.Wait(0.6f);
        }
        Assert.DoesNotContain(target, Main.Monsters);
        // 10 x 1.75 is 17.5 per warrior, paid as 18: 36 for the two.
        Assert.Equal(36, Player.Gold);
        Assert.Equal(0, Main.ObjectivesCompleted[1]);

        // a fireball thrown back down leaves the field, is removed and fails "perfect aim"
        GameHost.Swipe(0.5f, 0.3f, 0.5f, 0.2f);
        GameHost.Wait(1f);
        Assert.Empty(Main.Spells);
        Assert.Equal(-1, Main.ObjectivesCompleted[1]);
        Assert.Contains("Objective failed: Perfect aim: no wasted fireballs", GameHost.ScreenText());
    }

    [Fact]
    public void ACollectedSpellbookFillsTheSpellPanelWhoseUltimatesHitTheMonsters()
    {
        StartLevel(1);
        GameHost.Press(Action.SpellFrostblast);
        var charges = Main.GuiGame.transform.Find("Spell_Panel/Frostblast/Charges").GetComponent<TextMesh>();
        Assert.Equal("0", charges.text);
        Assert.False(UltimateSpells.CanBeCasted(Spell.TypesOfSpell.Thunderstorm));

        Item.DropItem(Item.ItemType.Spellbook, new Vector2(0f, 2f));
        // At most 10 s for the spellbook to be collected.
        for (int i = 0; i < 10 && Main.Items.Count > 0; i++) GameHost.Wait(1f);
        Assert.Empty(Main.Items);
        Assert.Equal(UltimateSpells.MaxCharges(Spell.TypesOfSpell.Frostblast, true).ToString(), charges.text);

        // windflaw sweeps up from the fort and throws a monster back (50 / 0.75 damage); thunderstorm strikes every monster
        var warrior = LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, new Vector2(0f, 0.5f), true);
        GameHost.Press(Action.SpellWindflaw);
        GameHost.Wait(0.2f);
        Assert.True(warrior.transform.position.y > 0.5f);
        // 150 - 66.67 = 83.33 left.
        Assert.Equal(150f - 50f / 0.75f, warrior.GetComponent<Monster>().Health, 3);
        int monsters = Main.Monsters.Count;
        GameHost.Press(Action.SpellThunderstorm);
        Assert.DoesNotContain(warrior, Main.Monsters);
        // At least every monster on the field when it was cast.
        Assert.True(Main.ObjectiveThunderstormMonstersKilled >= monsters);
        // Any monster still listed after the strike is at full health.
        Assert.All(Main.Monsters, monster => Assert.Equal(monster.GetComponent<Monster>().MaxHealth, monster.GetComponent<Monster>().Health));
    }
}
