// One test a job of ../shared/JOBS.md, played through the host's scene by presses and taps.
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Game
{
    [Fact]
    public void MainMenuOpensLevelsOnceTheOneBeforeIsWon()
    {
        // A fresh start opens on the main menu with map music playing and Level2 locked.
        Assert.Contains("== Main menu ==", Screen);
        Assert.True(MainMenuManager.instance.mapMusicSource.isPlaying);
        Assert.Equal("Level2 is disabled", Refused("Level2"));

        // PlayerPrefs outlives Restart, which is how a won Level1 unlocks Level2 while Level3
        // stays locked.
        PlayerPrefs.SetInt("Level1Won", 1);
        Restart();
        // The carriage returns are stripped so the check for the enabled Level2 line holds
        // whatever line ending the host writes.
        Assert.Contains("[Level2]\n", Screen.Replace("\r", ""));
        Assert.Equal("Level3 is disabled", Refused("Level3"));
    }

    [Fact]
    public void MusicAndSoundSwitchesSurviveARestart()
    {
        // Music and sound are switched off, and both settings must outlast the restart below.
        Press("Music");
        Press("Sound");
        Assert.False(MainMenuManager.instance.mapMusicSource.isPlaying);

        Restart();
        Assert.Contains("[Music: music off]", Screen);
        Assert.Contains("[Sound: sound off]", Screen);
        Assert.False(MainMenuManager.instance.mapMusicSource.isPlaying);
        Assert.False(SoundController.soundEnabled);

        // One more press turns the music back on at once.
        Press("Music");
        Assert.True(MainMenuManager.instance.mapMusicSource.isPlaying);
    }

    [Fact]
    public void ALevelStartsContinuesAndRestarts()
    {
        StartLevel("Fox", "BT");
        Walk("5,2");
        // Going back to the menu empties the party slots in memory and restores the lockpick count
        // to 10.
        Press("Menu");
        Assert.All(Party.partyUnits, u => Assert.Null(u));
        Assert.Equal(10, InventoyPanelController.lockpicks);

        Press("Level1");
        // Continue restores the saved tile and puts Fox back in the first party slot.
        Press("Continue1");
        Assert.Same(Tile(5, 2), Player.currentBoardTile);
        Assert.Same(Hero("Fox"), Party.partyUnits[0]);

        Press("Menu");
        Press("Level1");
        // Restart instead opens the tavern again and sets the party on the start tile at 2,2.
        Press("Restart1");
        Assert.Contains("== Tavern ==", Screen);
        Assert.Same(Tile(2, 2), Player.currentBoardTile);
    }

    [Fact]
    public void TheTavernPicksSwapsAndSendsBackHeroes()
    {
        Press("Level1");
        // Closing the tavern with nobody picked leaves it open.
        Press("CloseTavern");
        Assert.Contains("== Tavern ==", Screen);

        // Pressing a hero shows its sheet. Pressing a slot then places that hero there.
        Press("Boar");
        Assert.Contains("unitName: Boar", Screen);
        Assert.Contains("skillImage=Smash", Screen);
        Press("FT");
        Press("Owl");
        Press("BT");
        // Pressing two filled slots one after the other swaps their heroes.
        Press("FT");
        Press("BT");
        Assert.Contains("[BT: Boar portrait]", Screen);
        Assert.Contains("[FT: Owl portrait]", Screen);
        // Pressing the same slot twice sends its hero back to the list, and the slot shows as
        // empty.
        Press("FT");
        Press("FT");
        Assert.Contains("[Owl: Owl portrait]", Screen);
        // The Owl is placed and sent back again, leaving FT empty.
        Press("Owl");
        Press("FT");
        Press("FT");
        Press("Owl");
        Assert.Contains("[Owl: Owl portrait]", Screen);
        Assert.Contains("[FT: empty]", Screen);
        Press("CloseTavern");

        // Only Boar stays, in slot 0. The battle team and the map sprite follow the party.
        Assert.Equal(new[] { Hero("Boar"), null, null, null }, Party.partyUnits);
        Assert.Same(Hero("Boar"), BattleLogicController.Instance.teams[0].units[0]);
        Assert.Equal("Boar", Player.GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain("== Tavern ==", Screen);
    }

    [Fact]
    public void WalkingPaysActionPointsAndEndsTheTurn()
    {
        StartLevel("Boar", "FT");
        // The step to 5,2 leaves 4 action points.
        Walk("5,2");
        Assert.Same(Tile(5, 2), Player.currentBoardTile);
        Assert.Equal(4, Player.ActionPoints);

        // When the points run out, the turn moves to 2 with 6 new points. Revealing then reaches
        // 5,10 but not 5,11.
        Walk("5,6");
        Assert.Equal(2, TurnController.instance.CurrentTurn);
        Assert.Equal(6, Player.ActionPoints);
        Assert.True(Tile(5, 10).wasRevealed);
        Assert.False(Tile(5, 11).wasRevealed);
    }

    [Fact]
    public void ATrapIsTriggeredRetreatedFromAndDodged()
    {
        StartLevel("Deer", "FT", "Boar", "FB");
        Walk("2,5");
        // Retreating from the trap puts the party back on 2,4.
        Press("Retreat");
        Assert.Same(Tile(2, 4), Player.currentBoardTile);

        Walk("2,5");
        Press("Disarm");
        // A won disarm clears the trap and costs no HP.
        PickCard(true);
        Assert.False(Tile(2, 5).hasEvent);
        Assert.Equal(10, Hero("Deer").HP);

        Walk("5,5", "4,6");
        // Disarm is shown as off on this trap, so Trigger is the only way through. It takes 2 from
        // Deer and 2 from Boar.
        Assert.Contains("[Disarm] (off)", Screen);
        Press("Trigger");
        Assert.Equal(8, Hero("Deer").HP);
        Assert.Equal(12, Hero("Boar").HP);
        Assert.False(Tile(4, 6).hasEvent);
    }

    [Fact]
    public void AChestIsLockpickedAndItsRewardsTaken()
    {
        StartLevel("Fox", "FT");
        // The added copy of reward 1 makes two HealthPotions, so one can be taken while the other
        // stays behind.
        DoubleReward(Tile(2, 9), 1);
        Walk("5,2", "5,6", "5,9", "2,9");
        Assert.Contains("Count: Lockpicks: 10", Screen);
        Press("Lockpick");
        Assert.Equal(9, InventoyPanelController.lockpicks);
        PickCard(true);

        // Taking rewards 1 and 3 yields the Tusks and, from the count, two lockpicks: 9 + 2 = 11.
        Press("Take1");
        Press("Take3");
        Assert.Equal(11, InventoyPanelController.lockpicks);
        Assert.Equal("Tusks", Inventory.instance.invetorySlots[0].ownedItem.itemName);
        Press("Done");

        BoardTile chest = Tile(2, 9);
        // A looted chest turns into loot that holds the untaken potions.
        Assert.Equal(EventType.Loot, chest.eventType);
        Assert.Equal(new[] { "HealthPotion", "HealthPotion" }, chest.itemRewards.Select(i => i.itemName));
    }

    [Fact]
    public void LootIsTakenAndTheRestLeftOnTheTile()
    {
        StartLevel("Fox", "FT");
        // The doubled Bow proves that untaken items stay on the tile.
        DoubleReward(Tile(4, 12), 2);
        Walk("5,2", "5,6", "5,10", "4,12");
        Assert.Contains("<ResurrectionScroll>", Screen);
        Press("Take2");
        Press("CloseLoot");

        Assert.Equal("KnowledgeTome", Inventory.instance.invetorySlots[0].ownedItem.itemName);
        // Taking slot 2 moved the tome to the bag. The scroll and both Bows remain, and the tile
        // still carries a LootEvent.
        Assert.Equal(new[] { "ResurrectionScroll", "Bow", "Bow" }, Tile(4, 12).itemRewards.Select(i => i.itemName));
        Assert.IsType<LootEvent>(Tile(4, 12).boardEvent);
    }

    [Fact]
    public void ABattleIsFoughtAndWon()
    {
        StartLevel("Boar", "FT", "Fox", "BT", "Hawk", "FB");
        // The doubled HealthPotion reward stays on the tile as loot after the Cloak is taken.
        DoubleReward(Tile(2, 14), 1);
        Walk("5,2", "5,6", "5,10", "5,13", "3,13", "2,14");
        Assert.Contains("unitPortrait=Wolf portrait", Screen);
        Press("Fight");
        Assert.Contains("== Battle ==  (tap a target for Hawk)", Screen);

        // FightUntilOver taps targets until the results panel shows, with Hawk acting first.
        FightUntilOver();
        Assert.True(Event.hasWon);
        Assert.Contains("<Cloak>", Screen);
        Press("Take1");
        Press("CloseResults");
        Assert.True(MapMovement.Instance.IsOnMapScreen);
        // A won battle tile turns into loot holding what was left.
        Assert.Equal(EventType.Loot, Tile(2, 14).eventType);
        Assert.Equal(new[] { "HealthPotion", "HealthPotion" }, Tile(2, 14).itemRewards.Select(i => i.itemName));
    }

    [Fact]
    public void TheInventoryEquipsAndUsesItems()
    {
        StartLevel("Boar", "FT", "Fox", "BT");
        Walk("5,2", "5,6", "5,9", "2,9");
        Press("Lockpick");
        PickCard(true);
        Press("Take1");
        Press("Take2");
        Press("Done");
        // Boar goes from 14 to 8 so that the potion's heal can be seen.
        Hero("Boar").HP -= 6;

        Press("Party3");
        Assert.Contains("unitName: Boar", Screen);
        Press("Slot1");
        // The sheet previews the weapon's +2 damage before it is equipped.
        Assert.Contains("unitDamage: 3 +2 (green)", Screen);
        Press("Weapon");
        Assert.Contains("unitDamage: 5 (green)", Screen);
        // Two presses unequip the weapon, so damage is back at 3.
        Press("Weapon");
        Press("Weapon");
        Assert.Equal(3, Hero("Boar").Damage);

        UseFromSheet("Slot2");
        // The potion heals Boar from 8 to 13 and is used up.
        Assert.Equal(13, Hero("Boar").HP);
        Assert.False(Hero("Boar").HasConsumable);

        Press("Slot1");
        // Previous steps the sheet to the other hero and back here. The weapon is then unequipped,
        // and the Tusks return to slot 0.
        Press("Previous");
        Press("Weapon");
        Assert.Equal("Tusks", Inventory.instance.invetorySlots[0].ownedItem.itemName);
        Press("InfoTab");
        // The info tab hides the bag slots. Closing the inventory then removes its panel.
        Assert.DoesNotContain("[Slot1]", Screen);
        Press("CloseInventory");
        Assert.DoesNotContain("== Inventory ==", Screen);
    }

    [Fact]
    public void ASavedLevelResumesWhereItWasLeft()
    {
        StartLevel("Boar", "FT", "Fox", "BT");
        // The trap, chest, loot and equipped weapon all change state that the save must bring
        // back.
        Walk("2,5");
        Press("Trigger");
        Walk("5,5", "5,9", "2,9");
        Press("Lockpick");
        PickCard(true);
        Press("Take1");
        Press("Take2");
        Press("Done");
        Press("Party3");
        Press("Slot1");
        Press("Weapon");
        Press("CloseInventory");
        Press("Menu");
        // Going to the menu writes Board.gd into the test's own data folder.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Board.gd")));

        // Restart clears the in-memory state, so everything checked below comes from the saved
        // file.
        Restart();
        Press("Level1");
        Press("Continue1");
        Assert.Same(Tile(2, 9), Player.currentBoardTile);
        Assert.False(Tile(2, 5).hasEvent);
        Assert.True(Tile(5, 9).wasRevealed);
        Assert.Equal(13, Hero("Boar").HP);
        Assert.Equal(5, Hero("Boar").Damage);
        Assert.Equal("HealthPotion", Inventory.instance.invetorySlots[1].ownedItem.itemName);
        Assert.Equal(9, InventoyPanelController.lockpicks);
        Assert.Equal(3, TurnController.instance.CurrentTurn);
        Assert.Contains("[Party3]  portrait=Boar portrait  healthLabel: 13", Screen);
        // Resuming reopens the chest's loot panel, and it must be closed first.
        Press("CloseLoot");
        Press("Party3");
        // The restored weapon can still be unequipped, bringing damage back from 5 to 3.
        Press("Weapon");
        Press("Weapon");
        Assert.Equal(3, Hero("Boar").Damage);
    }

    [Fact]
    public void TheEndTileWinsTheLevelAndOpensTheNext()
    {
        StartLevel("Hawk", "FT");
        // The end tile's ground sprite is on the Default sorting layer.
        Assert.Equal("Default", Tile(2, 23).transform.Find("Ground").GetComponent<SpriteRenderer>().sortingLayerName);
        Walk("5,2", "5,8", "5,14", "5,20", "5,23", "2,23");
        // Stepping on 2,23 shows the won panel and unlocks Level2. It also clears the level's save
        // flag.
        Assert.Contains("title: Won", Screen);
        Press("CloseEnd");
        Assert.Contains("[Level2]\n", Screen.Replace("\r", ""));
        Assert.False(SerializationInfoManager.Instance.boardInfo[0].hasSave);
    }

    [Fact]
    public void TheMapShowsThePartyCardsAndTheInfoPanel()
    {
        StartLevel("Boar", "FT", "Fox", "BT");
        // Fox at back top has card Party1 and Boar at front top has Party3. The card for the empty
        // slot, Party2, is not shown.
        Assert.Contains("[Party1]  portrait=Fox portrait  healthLabel: 9", Screen);
        Assert.Contains("[Party3]  portrait=Boar portrait  healthLabel: 14", Screen);
        Assert.Equal("no button Party2 on screen", Refused("Party2"));

        Press("Info");
        Assert.Contains("== InfoPanel ==", Screen);
        // While the info panel is open, the party cards cannot be pressed.
        Assert.Equal("Party1 is behind a panel", Refused("Party1"));
        Press("CloseInfo");
        Assert.DoesNotContain("== InfoPanel ==", Screen);
    }
}
