// The battle rules the battle job rests on: order by speed, reach, targets, damage, the enemy's
// choice, and how a battle ends.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test here begins from a fresh host start made by the Game base constructor. Team 0 holds
/// the heroes and team 1 the enemies, as the indexing below relies on.
/// </summary>
public class BattleRuleTests : Game
{
    /// <summary>
    /// The property reads the instance on every use, so after a restart it follows whatever
    /// controller the new start made instead of a stale one.
    /// </summary>
    static BattleLogicController Battle { get { return BattleLogicController.Instance; } }

    // The party from the tavern, and enemies put in the enemy team as a battle tile does.
    BaseUnit Enemy(string name, UnitPosition position)
    {
        // The unit is added to team 1, the enemy side. It is returned so the test can set its HP,
        // make it act, or compare it with targets.
        return Battle.teams[1].AddNewUnit(Scene.enemies[name].gameObject, position, true);
    }

    [Fact]
    public void UnitsActByTheirSpeedAndTheDeadLeaveTheOrder()
    {
        StartLevel("Boar", "FT", "Fox", "BT", "Hawk", "FB");
        Enemy("Wolf", UnitPosition.FrontTop);
        BaseUnit rat = Enemy("Rat", UnitPosition.BackTop);

        Battle.SetActiveUnitOrder();
        // The Where drops empty entries, so only the living units are compared. The expected order
        // puts the quickest unit first.
        Assert.Equal(new[] { "Hawk", "Fox", "Rat", "Wolf", "Boar" }, Battle.activeUnitsOrder.Where(u => u != null).Select(u => u.unitName));

        // Zero HP makes the rat dead. The order is rebuilt, not reread, because the old list was
        // built while the rat was alive.
        rat.HP = 0;
        Battle.SetActiveUnitOrder();
        Assert.Equal(new[] { "Hawk", "Fox", "Wolf", "Boar" }, Battle.activeUnitsOrder.Where(u => u != null).Select(u => u.unitName));
    }

    [Fact]
    public void MeleeReachesTheFrontRowAndTheBackOnlyOnceTheFrontIsDown()
    {
        // The layout puts Boar at front top, Hawk at back bottom and Fox at back top.
        StartLevel("Boar", "FT", "Hawk", "BB", "Fox", "BT");
        BaseUnit wolf = Enemy("Wolf", UnitPosition.FrontTop);
        BaseUnit rat = Enemy("Rat", UnitPosition.BackTop);

        // Boar in the front row reaches the front-row wolf, but not the back-row rat or its own
        // ally. Hawk is refused the wolf, while Fox at the back reaches the rat.
        Assert.True(Hero("Boar").CanAttackUnit(wolf));
        Assert.False(Hero("Boar").CanAttackUnit(rat));
        Assert.False(Hero("Boar").CanAttackUnit(Hero("Fox")));
        Assert.False(Hero("Hawk").CanAttackUnit(wolf));
        Assert.True(Hero("Fox").CanAttackUnit(rat));

        // Once the wolf is dead, the back row opens to Boar's melee, and the dead wolf stops being
        // a target at all.
        wolf.HP = 0;
        Assert.True(Hero("Boar").CanAttackUnit(rat));
        Assert.False(Hero("Boar").CanAttackUnit(wolf));
    }

    [Fact]
    public void SpellcastersHitTheWholeSideAndTheHealerHealsItsOwn()
    {
        StartLevel("Owl", "BT", "Goat", "BB", "Boar", "FT");
        BaseUnit wolf = Enemy("Wolf", UnitPosition.FrontTop);
        BaseUnit rat = Enemy("Rat", UnitPosition.BackTop);
        BaseUnit bat = Enemy("Bat", UnitPosition.BackBottom);
        // The bat is killed before targeting so that the area list is seen to leave the dead out.
        bat.HP = 0;

        // Aiming at one enemy expands to every living unit on that side. The result is sorted by
        // name so the check does not depend on list order.
        Assert.Equal(new[] { rat, wolf }, Hero("Owl").TryAndGetAllTargets(wolf).OrderBy(u => u.unitName));
        Assert.False(Hero("Goat").CanAttackUnit(wolf));
        // Aimed at an ally, the healer's targets are the three living heroes.
        Assert.Equal(3, Hero("Goat").TryAndGetAllTargets(Hero("Boar")).Count);

        // Boar starts at 14, the health its map card shows in JobTests. So 14 - 5 = 9, and the
        // healer's one action must bring it to 11.
        Hero("Boar").HP -= 5;
        Hero("Owl").HP -= 1;
        Hero("Goat").TryAttackUnits(Hero("Goat").TryAndGetAllTargets(Hero("Boar")));
        Assert.Equal(11, Hero("Boar").HP);
        Assert.Equal(8, Hero("Owl").HP);
    }

    [Fact]
    public void AHitDoesDamageOnlyWhenAttackReachesDefenseAndEnemiesPickTheQuickestKill()
    {
        StartLevel("Boar", "FT", "Fox", "BT", "Hawk", "FB");
        BaseUnit wolf = Enemy("Wolf", UnitPosition.FrontTop);
        BaseUnit rat = Enemy("Rat", UnitPosition.BackTop);

        // Each hit is checked on its own, with fresh units. The expected values are the HP left
        // after exactly one attack.
        Hero("Fox").TryAttackUnits(new[] { wolf }.ToList());
        Assert.Equal(4, wolf.HP);
        // Boar drops only from 14 to 13 here.
        rat.TryAttackUnits(new[] { Hero("Boar") }.ToList());
        Assert.Equal(13, Hero("Boar").HP);
        // Fox starts at 9 by its map card, so the wolf's hit takes 2.
        wolf.TryAttackUnits(new[] { Hero("Fox") }.ToList());
        Assert.Equal(7, Hero("Fox").HP);

        // AutoSelectTarget works from the team's active unit, so one is set before it is asked.
        Battle.teams[1].activeUnit = rat;
        Assert.Same(Hero("Fox"), Battle.teams[1].AutoSelectTarget());
        Hero("Fox").HP = 0;
        // With Fox dead, the choice moves to another living hero and never lands on the dead one.
        Assert.Same(Hero("Hawk"), Battle.teams[1].AutoSelectTarget());
    }

    [Fact]
    public void ABattleRetreatedFromSendsThePartyBackAndADeadPartyLosesTheLevel()
    {
        StartLevel("Owl", "FT");
        // These tiles are the path to the battle tile at 2,14. Retreating puts the party on a
        // neighbouring tile rather than the one it left.
        Walk("5,2", "5,6", "5,10", "5,13", "3,13", "2,14");
        Press("Retreat");
        BoardTile back = Player.currentBoardTile;
        Assert.True(back.IsNeighborWith(Tile(2, 14)));

        Walk("2,14");
        Press("Fight");
        Press("Retreat");
        // A battle left by retreat shows no reward in its results.
        Assert.DoesNotContain("<Cloak>", Screen);
        Press("CloseResults");
        Assert.Same(back, Player.currentBoardTile);
        // After the retreat the enemy team is emptied, but the tile keeps its event so the battle
        // can be fought again.
        Assert.All(Battle.teams[1].units, u => Assert.Null(u));
        Assert.True(Tile(2, 14).hasEvent);

        // With the only hero at 1 HP, the enemy's turns, run by waiting on the host, end the
        // battle as a loss.
        Hero("Owl").HP = 1;
        Walk("2,14");
        Press("Fight");
        Host.Wait(5);
        Assert.True(Battle.CheckForLose());
        Press("CloseResults");
        Assert.Contains("title: Lost", Screen);
        Press("CloseEnd");
        Assert.Contains("== Main menu ==", Screen);
        // A lost level leaves the menu, and the level's save flag is cleared.
        Assert.False(SerializationInfoManager.Instance.boardInfo[0].hasSave);
    }

    [Fact]
    public void TheHerosConsumableIsUsedOnAUnitInBattle()
    {
        StartLevel("Hawk", "FT", "Fox", "BT");
        Inventory.instance.TakeItem(Object.Instantiate(Scene.items["HealthPotion"]), false);
        // Party3 is the card for the front-top hero, Hawk here. Selecting the bag slot and
        // pressing Consumable equips the potion on Hawk.
        Press("Party3");
        Press("Slot1");
        Press("Consumable");
        Press("CloseInventory");
        Hero("Fox").HP = 2;
        Walk("5,2", "5,8", "5,13", "3,13", "2,14");
        Press("Fight");

        Assert.Contains("[Consumable: HealthPotion]", Screen);
        Press("Consumable");
        // H-BT names Fox at back top. Fox goes from 2 to 7 HP, and the use spends Hawk's
        // consumable and its turn.
        Tap("H-BT");
        Assert.Equal(7, Hero("Fox").HP);
        Assert.False(Hero("Hawk").HasConsumable);
        Assert.NotSame(Hero("Hawk"), Battle.activeUnit);
    }
}
