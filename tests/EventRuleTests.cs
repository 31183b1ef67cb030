// The rules the trap, chest and loot jobs rest on: the card deal, the rewards dealt, a sprung
// trap, and a lost smash against a lost lockpick.
using System.Linq;
using UnityEngine;
using Xunit;

public class EventRuleTests : Game
{
    /// <summary>
    /// PickCard reads the same controller for lockpick and smash deals, so one deal serves traps
    /// and chests alike.
    /// </summary>
    static CardsController Cards { get { return TrapPanelController.instance.cardsController; } }

    static int[] Dealt()
    {
        // Only cards whose button image is enabled are on show. The result is the pair {winning,
        // losing}.
        var shown = Cards.cards.Where(c => c.button.image.enabled).ToList();
        return new[] { shown.Count(c => c.isVictoryCard), shown.Count(c => !c.isVictoryCard) };
    }

    [Fact]
    public void TheDealHasOneToThreeWinningAndOneOrTwoLosingCards()
    {
        // The asked-for counts are held to a range. 5 winning becomes 3, 0 winning becomes 1, 0
        // losing becomes 1, 3 losing becomes 2, and 2 and 2 pass unchanged.
        Cards.SetCards(5, 0);
        Assert.Equal(new[] { 3, 1 }, Dealt());
        Cards.SetCards(0, 3);
        Assert.Equal(new[] { 1, 2 }, Dealt());
        Cards.SetCards(2, 2);
        Assert.Equal(new[] { 2, 2 }, Dealt());
    }

    [Fact]
    public void ChestAndTrapDealsFollowSkillAndDifficulty()
    {
        StartLevel("Boar", "FT");
        Walk("5,2", "5,6", "5,10", "5,14", "5,18", "4,18");
        // Boar smashing the chest at 4,18 is dealt two winning cards and two losing ones.
        Press("Smash");
        Assert.Equal(new[] { 2, 2 }, Dealt());
    }

    [Fact]
    public void RandomRewardsDealAsManyAsTheTileGives()
    {
        Rewards rewards = LootPanelController.instance.rewards;
        rewards.possibleRewards = new[] { "Tusks", "Bow", "Shell", "Cloak" }.Select(n => Scene.items[n]).ToList();
        // Twenty seeds try the random draw over different sequences. RemoveItems empties the slots
        // before each next round, and the flag and count are set again each time.
        for (int seed = 1; seed <= 20; seed++)
        {
            Random.InitState(seed);
            rewards.random = true;
            rewards.numRewards = 2;
            rewards.SetRewards();
            // A slot counts only when it holds an item, so a round must fill exactly two of them.
            Assert.Equal(2, rewards.rewardItems.Count(s => s.rewardItem != null));
            rewards.RemoveItems();
        }
    }

    [Fact]
    public void ALosingCardSpringsTheTrapOnTheLivingHeroesEvenAfterARetreat()
    {
        StartLevel("Deer", "FT", "Boar", "FB");
        // The dead Boar is there to show that the sprung trap hurts only the living.
        Hero("Boar").HP = 0;
        Walk("2,5");
        Press("Retreat");
        Walk("2,5");
        Press("Disarm");
        PickCard(false);
        // Deer loses 1 from its 10. Boar stays at 0, the party stays on the trap tile, and the
        // trap is gone.
        Assert.Equal(9, Hero("Deer").HP);
        Assert.Equal(0, Hero("Boar").HP);
        Assert.Same(Tile(2, 5), Player.currentBoardTile);
        Assert.False(Tile(2, 5).hasEvent);
    }

    [Fact]
    public void ALostSmashBreaksTheChestAndALostLockpickSendsThePartyBack()
    {
        StartLevel("Fox", "BT", "Boar", "FT");
        Walk("5,2", "5,6", "5,9", "3,9", "2,9");
        // Each lockpick attempt spends one pick, whether it is won or lost.
        Press("Lockpick");
        PickCard(false);
        // A lost lockpick sends the party back to 3,9, and the chest stays.
        Assert.Same(Tile(3, 9), Player.currentBoardTile);
        Assert.Equal(9, InventoyPanelController.lockpicks);
        Assert.True(Tile(2, 9).hasEvent);

        Walk("2,9");
        Press("Smash");
        // A lost smash keeps the party on the tile but clears the event. The tile's type stays
        // Chest, and no chest panel is shown.
        PickCard(false);
        Assert.Same(Tile(2, 9), Player.currentBoardTile);
        Assert.False(Tile(2, 9).hasEvent);
        Assert.Equal(EventType.Chest, Tile(2, 9).eventType);
        Assert.DoesNotContain("== Chest ==", Screen);
    }

    [Fact]
    public void LeavingAChestSendsThePartyBackAndAnEmptyChestCannotBeLockpicked()
    {
        StartLevel("Fox", "BT");
        // With no picks left, Lockpick is refused. Smash is refused as well for this party, whose
        // only hero is Fox.
        InventoyPanelController.lockpicks = 0;
        Walk("5,2", "5,6", "5,9", "3,9", "2,9");
        // Refused returns the host's message and asserts that there is one.
        Assert.Equal("Lockpick is disabled", Refused("Lockpick"));
        Assert.Equal("Smash is disabled", Refused("Smash"));
        Press("Leave");
        Assert.Same(Tile(3, 9), Player.currentBoardTile);
    }
}
