// Starts each test from a fresh scene (the host's, with its button wiring) and a data folder of
// its own; the game keeps static state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for every test. Tests share static state, so parallel runs are disabled.
/// </summary>
public abstract class Game : IDisposable
{
    /// <summary>
    /// A unique folder per test, so one test's save is never read by another.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    protected Game()
    {
        // Set before Restart so the started game writes its saves here;
        // ASavedLevelResumesWhereItWasLeft finds Board.gd in this folder.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Restart();
    }

    // A new start of the game, as quitting and running it again would be.
    protected void Restart(int seed = 1)
    {
        // Statics survive a scene reset, so each one is set back before Host.Start runs.
        Engine.Reset();
        StaticsKeeper.somethingIsShowing = false;
        StaticsKeeper.activeEvent = null;
        StaticsKeeper.trapEvent = StaticsKeeper.chestEvent = StaticsKeeper.lootEvent = StaticsKeeper.battleEvent = StaticsKeeper.tavernEvent = false;
        Event.hasWon = false;
        CardsController.cardChosen = false;
        TeamLogicController.isWaitingForTargetSelection = false;
        SoundController.soundEnabled = true;
        BoardInfo.currentBoard = null;
        // A fixed seed makes card deals and rolls repeat from run to run.
        UnityEngine.Random.InitState(seed);
        Host.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }

    /// <summary>
    /// Host.Press returns null when the press goes through, and a message when it is refused.
    /// </summary>
    protected void Press(string name) { Assert.Null(Host.Press(name)); }
    protected string Refused(string name) { string message = Host.Press(name); Assert.NotNull(message); return message; }
    protected void Tap(string name) { Assert.Null(Host.Tap(name)); }
    protected string Screen { get { return Host.Look(); } }

    protected static PlayerBattleParty Party { get { return PlayerBattleParty.Instance; } }
    protected static PlayerController Player { get { return PlayerController.instance; } }
    /// <summary>
    /// Indexed [row, col], matching the "row,col" tile names given to Walk.
    /// </summary>
    protected static BoardTile Tile(int row, int col) { return Board.Instance.boardTiles[row, col]; }
    // Gives the tile a second reward of the same name as the one at index.
    protected static void DoubleReward(BoardTile tile, int index) { tile.itemRewards.Add(tile.itemRewards[index]); tile.numRewards++; }
    protected static BaseUnit Hero(string name) { return Party.heroes.Find(h => h.unitName == name); }

    // Level 1, with a party picked in the start tavern: hero name, then position (BT, BB, FT, FB).
    protected void StartLevel(params string[] picks)
    {
        Press("Level1");
        // Picks come in pairs; an odd count throws on picks[i + 1].
        for (int i = 0; i < picks.Length; i += 2)
        {
            Press(picks[i]);
            Press(picks[i + 1]);
        }
        Press("CloseTavern");
    }

    // Picks a winning or a losing card of the dealt ones.
    protected void PickCard(bool win)
    {
        CardsController cards = TrapPanelController.instance.cardsController;
        // The first shown card of the wanted kind. Button names count from 1.
        int index = cards.cards.FindIndex(c => c.isVictoryCard == win && c.button.image.enabled);
        Press("Card" + (index + 1));
    }

    // Equips the bag slot's consumable on the shown hero and uses it from the sheet.
    protected void UseFromSheet(string slot)
    {
        Press(slot);
        Press("Consumable");
        Press("Consumable");
        Press("Consumable");
    }

    protected static string NameOf(BaseUnit unit)
    {
        // Builds tap names such as "H-BT" or "E-FT".
        return (unit.team == Team.Player ? "H-" : "E-") + Scene.positionNames[(int)unit.unitPosition];
    }

    // Taps the first unit the acting hero can reach, until the battle is over.
    protected void FightUntilOver()
    {
        BattleLogicController battle = BattleLogicController.Instance;
        // Capped at 50 rounds, so a battle that never ends stops the loop instead of hanging the
        // run.
        for (int i = 0; i < 50 && !PostcombatPanelController.instance.isShowing; i++)
        {
            if (battle.BattleLogicState != BattleState.WaitingForPlayerInput)
            {
                Host.Wait(1);
                continue;
            }
            // Searches both teams, so a healer taps an ally and a fighter taps an enemy.
            Tap(NameOf(battle.teams.SelectMany(t => t.units).First(u => battle.activeUnit.CanAttackUnit(u))));
        }
    }

    // Walks to a tile through the tiles given, tapping each.
    protected void Walk(params string[] tiles)
    {
        foreach (string tile in tiles) Tap(tile);
    }
}
