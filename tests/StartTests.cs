using Assets.Scripts;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void IntroEndsInStartScreenAndFirstTapStartsTheTutorial()
    {
        StartGame();
        Assert.Equal(Main.GameStates.StartCinematic, Main.GameState);

        GameHost.Wait(3.5f);
        Assert.Equal(Main.GameStates.StartScreen, Main.GameState);
        Assert.True(Main.GuiGameName.activeSelf);
        foreach (var type in new[] {Monster.TypeOfMonster.Skeleton_heavy, Monster.TypeOfMonster.Skeleton_warrior, Monster.TypeOfMonster.Skeleton_runner})
        {
            Assert.Contains(Main.Monsters, monster => monster.GetComponent<Monster>().MonsterType == type);
        }

        GameHost.Tap(0.5f, 0.5f);
        Assert.Equal(Main.GameStates.Game, Main.GameState);
        Assert.Equal(0, Main.CurrentLevel);
    }
}
