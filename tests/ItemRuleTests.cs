// The rules the inventory job rests on: bonuses when equipping and unequipping, BonusHP at its
// edges, and what each consumable does when used from the hero's sheet.
using UnityEngine;
using Xunit;

public class ItemRuleTests : Game
{
    /// <summary>
    /// An instantiated copy goes into the bag, so using or equipping it does not touch the scene's
    /// own item.
    /// </summary>
    void Bag(string item)
    {
        Inventory.instance.TakeItem(Object.Instantiate(Scene.items[item]), false);
    }

    [Fact]
    public void EquippingAddsTheBonusesAndUnequippingTakesThemBack()
    {
        StartLevel("Boar", "FT");
        Bag("Shell");
        // Boar goes from 14 to 10, so the sheet's preview shows the armor's +4 HP and -1 speed
        // against the current values.
        Hero("Boar").HP -= 4;
        Press("Party3");
        Press("Slot1");
        Assert.Contains("unitHP: 10 +4 (green)", Screen);
        Assert.Contains("unitSpeed: 2-1 (red)", Screen);
        Press("Armor");
        // Equipping brings 10 + 4 = 14 HP, raises defense from 3 to 5, and lowers speed from 2 to
        // 1.
        Assert.Equal(14, Hero("Boar").HP);
        Assert.Equal(5, Hero("Boar").Defense);
        Assert.Contains("unitSpeed: 1 (red)", Screen);

        // Two presses unequip the armor. Afterwards the bonuses are taken back and the Shell
        // returns to the first bag slot.
        Press("Armor");
        Press("Armor");
        Assert.Equal(10, Hero("Boar").HP);
        Assert.Equal(3, Hero("Boar").Defense);
        Assert.Equal(2, Hero("Boar").Speed);
        Assert.Equal("Shell", Inventory.instance.invetorySlots[0].ownedItem.itemName);
    }

    [Fact]
    public void BonusHPKeepsAWoundedHeroAliveAndADeadOneDead()
    {
        StartLevel("Boar", "FT");
        BaseUnit boar = Hero("Boar");
        boar.HP = 3;
        // A living hero at 3 HP with -3 BonusHP keeps 1 HP, so losing the bonus never kills.
        boar.BonusHP = -3;
        Assert.Equal(1, boar.HP);
        Assert.False(boar.IsDead);

        boar.BonusHP = 0;
        boar.HP = 0;
        // A dead hero stays at 0 when bonus HP is added. SetToFullHealth then gives 14 + 4 = 18.
        boar.BonusHP = 4;
        Assert.Equal(0, boar.HP);
        Assert.True(boar.IsDead);
        boar.SetToFullHealth();
        Assert.Equal(18, boar.HP);
    }

    [Fact]
    public void ACombatPotionBuffsUntilTheNextBattleEnds()
    {
        StartLevel("Boar", "FT");
        Bag("CombatPotion");
        Press("Party3");
        UseFromSheet("Slot1");
        Press("CloseInventory");
        // The potion raises Boar's damage and defense from 3 to 4 each.
        Assert.Equal(4, Hero("Boar").Damage);
        Assert.Equal(4, Hero("Boar").Defense);

        Walk("5,2", "5,6", "5,10", "5,13", "3,13", "2,14");
        // Retreating counts as the battle ending, so the buff is gone and both values are back at
        // 3.
        Press("Retreat");
        Assert.Equal(3, Hero("Boar").Damage);
        Assert.Equal(3, Hero("Boar").Defense);
    }

    [Fact]
    public void AScrollRevivesAndATomeRaisesTheSkill()
    {
        StartLevel("Boar", "FT");
        Bag("ResurrectionScroll");
        Bag("KnowledgeTome");
        Press("Party3");
        UseFromSheet("Slot1");
        // Used on a living hero, the scroll is not spent, so Boar still holds it.
        Assert.True(Hero("Boar").HasConsumable);

        Hero("Boar").HP = 0;
        // Once Boar is dead, the two presses use the scroll, and it brings Boar back at 7 HP.
        Press("Consumable");
        Press("Consumable");
        Assert.False(Hero("Boar").IsDead);
        Assert.Equal(7, Hero("Boar").HP);

        UseFromSheet("Slot2");
        // The tome raises the skill by one through BonusSkill, giving 3.
        Assert.Equal(3, Hero("Boar").Skill);
        Assert.Equal(1, Hero("Boar").BonusSkill);
    }
}
