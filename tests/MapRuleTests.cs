// The board rules the walking job rests on: the path and its cost, refused tiles, stops at
// events, fog of war, turns, taverns.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapRuleTests : Game
{
    [Fact]
    public void ThePathIsPaidTileByTileAndStopsAtAnEvent()
    {
        StartLevel("Boar", "FT");
        // The path toward 2,6 stops at the trap on 2,5, and only the steps taken are paid.
        Walk("2,6");
        Assert.Same(Tile(2, 5), Player.currentBoardTile);
        Assert.Equal(4, Player.ActionPoints);
        Press("Trigger");

        Walk("5,5", "5,9");
        int points = Player.ActionPoints;
        // Pathfind lists the steps without the start tile. Each step costs one point, so the walk
        // costs 3.
        Assert.Equal(new[] { "3,9", "4,9" }, Player.Pathfind(Tile(3, 9)).Select(t => t.name));
        Walk("3,9");
        Assert.Equal(points - 3, Player.ActionPoints);
    }

    [Fact]
    public void BlockedAndUnrevealedTilesAreRefused()
    {
        StartLevel("Boar", "FT");
        Walk("3,3");
        // The blocked tile 3,4 and the unrevealed tile 3,9 are both refused, and no points are
        // spent.
        Tap("3,4");
        Assert.Same(Tile(3, 3), Player.currentBoardTile);
        Assert.False(Tile(3, 9).wasRevealed);
        Tap("3,9");
        Assert.Same(Tile(3, 3), Player.currentBoardTile);
        Assert.Equal(6, Player.ActionPoints);
    }

    [Fact]
    public void SpottingRevealsFurther()
    {
        StartLevel("Hawk", "FT");
        Walk("3,2");
        // From 3,2 Hawk's spotting reveals up to 3,8 but not 3,9, and the drawn map row shows the
        // same.
        Assert.True(Tile(3, 8).wasRevealed);
        Assert.False(Tile(3, 9).wasRevealed);
        Assert.Contains("    3    @.#....?", Screen);
    }

    [Fact]
    public void ANewTurnRestoresPointsAndHealsWithTheHealingSkill()
    {
        StartLevel("Goat", "BT", "Boar", "FT");
        Hero("Boar").HP = 5;
        Walk("5,2", "5,4");
        Assert.Equal(2, TurnController.instance.CurrentTurn);
        // The healer's new turn adds 1 HP to Boar, and the action points are refilled to 10.
        Assert.Equal(6, Hero("Boar").HP);
        Assert.Equal(10, Player.ActionPoints);
    }

    [Fact]
    public void ReachingTheTurnLimitLosesTheLevel()
    {
        // Level2 won unlocks Level3, whose turn limit is 3.
        PlayerPrefs.SetInt("Level2Won", 1);
        Restart();
        Press("Level3");
        Press("Boar");
        Press("FT");
        Press("CloseTavern");
        Walk("3,6", "3,10");
        Assert.DoesNotContain("title: Lost", Screen);
        // The step that reaches turn 3 of 3 loses the level.
        Walk("3,12");
        Assert.Contains("title: Lost", Screen);
        Assert.Contains("Turn: 3 / 3", Screen);
    }

    [Fact]
    public void AnyTavernHealsThePartyAndOpensThePanel()
    {
        StartLevel("Hawk", "FT");
        Hero("Hawk").HP = 3;
        Walk("5,2", "5,8", "5,14", "5,20", "2,20");
        // The tavern restores Hawk to its full 10 HP.
        Assert.Equal(10, Hero("Hawk").HP);
        Assert.Contains("== Tavern ==", Screen);
        Press("Boar");
        Press("BT");
        Press("CloseTavern");
        // A hero picked in a later tavern joins the party in that tavern's slot.
        Assert.Equal(new[] { "Boar", "Hawk" }, Party.partyUnits.Where(u => u != null).Select(u => u.unitName));
    }
}
