// The host's scene: what the Unity scene and prefabs held, built in code. Art is a blank
// placeholder: a Sprite is a name. Buttons call the first commit's methods, as the scene wired them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills every public field; Host reads the UI groups and positionNames, while the
/// dictionaries let the level and item builders look templates up by name.
/// </summary>
public static class Scene
{
    public static GameObject root, prefabs, mainMenu, map, battle, panels, transparent;

    /// <summary>
    /// Slot p is named positionNames[p] everywhere slots are built: team position transforms,
    /// tavern party slots, combat panel slots and Host's battle names such as H-FT.
    /// </summary>
    public static readonly string[] positionNames = { "BT", "BB", "FT", "FB" };

    /// <summary>
    /// Cache keyed by art name, so every request for one name returns the same Sprite object.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// heroes must be filled before items, since Item looks up each equip target here, and items
    /// and enemies before the levels, which look up rewards and enemies by name.
    /// </summary>
    public static readonly Dictionary<string, BaseUnit> heroes = new Dictionary<string, BaseUnit>();
    public static readonly Dictionary<string, BaseUnit> enemies = new Dictionary<string, BaseUnit>();
    public static readonly Dictionary<string, BaseItem> items = new Dictionary<string, BaseItem>();

    static Sprite Art(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite)) sprites[name] = sprite = new Sprite(name);
        return sprite;
    }

    /// <summary>
    /// Pass active false for objects that start hidden, such as the map group, the Continue and
    /// Restart holders or a unit's Death visual.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The component goes on a new child called name, not on parent itself.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// Without art the sprite stays null, and Host's Describe then lists nothing for this image.
    /// </summary>
    static Image Picture(GameObject parent, string name, string art = null)
    {
        Image image = Add<Image>(parent, name);
        image.sprite = art == null ? null : Art(art);
        return image;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    // A button on its own object, with its image, calling what the scene wired to it.
    static Button Press(GameObject go, Action onClick)
    {
        Button button = go.AddComponent<Button>();
        // The image sits on the button's own object, which is what Host checks when it treats a
        // button with its image off as absent.
        button.image = go.AddComponent<Image>();
        // onClick may be null: Fill makes buttons this way, with no listener.
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    static Button Press(GameObject parent, string name, Action onClick) { return Press(Child(parent, name), onClick); }

    /// <summary>
    /// onClick receives the new script and returns the action to wire, so s =&gt; s.ChooseCard
    /// binds the button to that very instance.
    /// </summary>
    static T Script<T>(GameObject parent, string name, Func<T, Action> onClick = null) where T : Component
    {
        T script = Add<T>(parent, name);
        // The Button goes on the script's own object, so Host presses it by the script's name.
        if (onClick != null) Press(script.gameObject, onClick(script));
        return script;
    }

    // Fills a script's unset public Text, Image, Button, AudioSource, GameObject and Transform
    // fields with new child objects, the way the scene's references would be.
    static T Fill<T>(T script, GameObject under = null) where T : Component
    {
        under = under ?? script.gameObject;
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(script);
            // A field already holding a live object is kept; PrecombatUnitDetails.stats, for
            // instance, is assigned inside the call's arguments, so it survives and serves as
            // under.
            if (value is UnityEngine.Object set && set) continue;
            Type type = field.FieldType;
            if (type == typeof(GameObject)) value = Child(under, field.Name);
            else if (type == typeof(Transform)) value = Child(under, field.Name).transform;
            else if (type == typeof(Text) || type == typeof(Image) || type == typeof(AudioSource)) value = Child(under, field.Name).AddComponent(type);
            else if (type == typeof(Button)) value = Press(under, field.Name, null);
            else continue;
            field.SetValue(script, value);
        }
        return script;
    }

    /// <summary>
    /// make receives each index from 0 to count - 1 in order.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make) { return Enumerable.Range(0, count).Select(make).ToArray(); }

    static GameObject Visual(string name)
    {
        // Made under the inactive prefabs object, with a child SpriteRenderer whose art shares the
        // object's name.
        GameObject go = Child(prefabs, name);
        Add<SpriteRenderer>(go, "Sprite").sprite = Art(name);
        return go;
    }

    // name, class, hp, damage, attack, defense, speed, skill level, skill
    static BaseUnit Unit(Type type, string name, int hp, int damage, int attack, int defense, int speed, int skill, SkillName skillName, Team team, int index)
    {
        GameObject go = Child(prefabs, name);
        // type has to derive from BaseUnit or the cast throws.
        var unit = (BaseUnit)go.AddComponent(type);
        go.AddComponent<Collider>();
        Add<SpriteRenderer>(go, "Model").sprite = Art(name);
        unit.hpLabel = Add<TextMesh>(Child(go, "HPBar"), "HPLabel");
        unit.deathVisual = Child(go, "Death", false);
        unit.unitName = name;
        unit.unitPortrait = Art(name + " portrait");
        unit.unitDeadPortrait = Art("rip");
        unit.defaultHP = hp;
        unit.defaultDamage = damage;
        unit.defaultAttack = attack;
        unit.defaultDefense = defense;
        unit.defaultSpeed = speed;
        unit.defaultSkill = skill;
        unit.skillName = skillName;
        unit.team = team;
        unit.unitIndex = index;
        // The class decides the kind: a unit that is a Melee is melee, one that is an Archer is
        // ranged, and any other is a spellcaster.
        unit.unitType = unit is Melee ? UnitType.Melee : unit is Archer ? UnitType.Range : UnitType.Spellcaster;
        // Goat and Turtle are the only healers, one hero and one enemy.
        unit.isHealer = unit is Goat || unit is Turtle;
        return unit;
    }

    static T Item<T>(string name, EquipType type, int index, string target, string description, int hp = 0, int damage = 0, int attack = 0, int defense = 0, int speed = 0, int skill = 0) where T : BaseItem
    {
        GameObject go = Child(prefabs, name);
        T item = go.AddComponent<T>();
        item.visual = go.AddComponent<SpriteRenderer>();
        item.visual.sprite = Art(name);
        item.itemName = name;
        item.itemDescription = description;
        item.type = type;
        item.itemIndex = index;
        // A null target leaves the item tied to no hero; a name missing from heroes throws.
        item.equipTarget = target == null ? null : heroes[target];
        item.bonusHP = hp;
        item.bonusDamage = damage;
        item.bonusAttack = attack;
        item.bonusDefense = defense;
        item.bonusSpeed = speed;
        item.bonusSkill = skill;
        // Registered by name for Level's reward lookups and Build's inventory lists; a repeated
        // name replaces the earlier entry.
        items[name] = item;
        return item;
    }

    static void MakeUnitsAndItems()
    {
        // Each unit is one template under prefabs; tile enemy lists and party.heroesPrefabs hold
        // these very objects.
        heroes["Boar"] = Unit(typeof(Boar), "Boar", 14, 3, 3, 3, 2, 2, SkillName.Smash, Team.Player, 1);
        heroes["Deer"] = Unit(typeof(Deer), "Deer", 10, 2, 3, 2, 4, 2, SkillName.Acrobatics, Team.Player, 2);
        heroes["Fox"] = Unit(typeof(Fox), "Fox", 9, 2, 3, 2, 5, 3, SkillName.Lockpicking, Team.Player, 3);
        heroes["Goat"] = Unit(typeof(Goat), "Goat", 10, 2, 2, 2, 3, 1, SkillName.Healing, Team.Player, 4);
        heroes["Hawk"] = Unit(typeof(Hawk), "Hawk", 10, 3, 4, 2, 6, 2, SkillName.Spotting, Team.Player, 5);
        heroes["Owl"] = Unit(typeof(Owl), "Owl", 8, 2, 3, 1, 3, 2, SkillName.ArcaneLore, Team.Player, 6);

        enemies["Wolf"] = Unit(typeof(Wolf), "Wolf", 6, 2, 2, 2, 3, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Rat"] = Unit(typeof(Rat), "Rat", 4, 1, 2, 1, 4, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Bear"] = Unit(typeof(Bear), "Bear", 12, 3, 3, 3, 1, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Bat"] = Unit(typeof(Bat), "Bat", 5, 1, 3, 1, 5, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Turtle"] = Unit(typeof(Turtle), "Turtle", 8, 1, 1, 4, 1, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Crocodile"] = Unit(typeof(Crocodile), "Crocodile", 9, 2, 3, 3, 2, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Hyena"] = Unit(typeof(Hyena), "Hyena", 6, 2, 3, 1, 4, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Lion"] = Unit(typeof(Lion), "Lion", 12, 4, 4, 2, 4, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Lizard"] = Unit(typeof(Lizard), "Lizard", 5, 2, 2, 2, 3, 0, SkillName.Count, Team.Enemy, 0);
        enemies["Rabbit"] = Unit(typeof(Rabbit), "Rabbit", 4, 1, 2, 1, 6, 0, SkillName.Count, Team.Enemy, 0);

        Item<Weapon>("Tusks", EquipType.Weapon, 1, "Boar", "Sharpened tusks. Damage +2, Attack +1", damage: 2, attack: 1);
        Item<Weapon>("Bow", EquipType.Weapon, 2, "Fox", "A light bow. Damage +1, Attack +2, Speed -1", damage: 1, attack: 2, speed: -1);
        Item<Weapon>("Talons", EquipType.Weapon, 3, "Hawk", "Steel talons. Damage +2", damage: 2);
        Item<Armor>("Shell", EquipType.Armor, 1, "Boar", "A thick shell. HP +4, Defense +2, Speed -1", hp: 4, defense: 2, speed: -1);
        Item<Armor>("Cloak", EquipType.Armor, 2, "Deer", "A forest cloak. Defense +1, Skill +1", defense: 1, skill: 1);
        Item<Armor>("Robe", EquipType.Armor, 3, "Owl", "A star robe. HP +2, Skill +1", hp: 2, skill: 1);
        Item<HealthPotion>("HealthPotion", EquipType.Consumable, 1, null, "Heals 5 HP");
        CombatPotion combat = Item<CombatPotion>("CombatPotion", EquipType.Consumable, 2, null, "Damage, Attack and Defense +1 until the next battle ends", damage: 1, attack: 1, defense: 1);
        // The combat potion also gets a StatsBuff template under prefabs carrying a
        // StatsBuffController.
        combat.statsBuffPrefab = Child(prefabs, "StatsBuff");
        combat.statsBuffPrefab.AddComponent<StatsBuffController>();
        Item<RessurectionScroll>("ResurrectionScroll", EquipType.Consumable, 3, null, "Brings a fallen hero back with half HP");
        Item<KnowledgeTome>("KnowledgeTome", EquipType.Consumable, 4, null, "Skill +1").canBeUsedInBattle = false;
        // Lockpicks is typed EquipType.Count, so it falls into none of the three inventory lists
        // Build sorts by type.
        Item<Lockpick>("Lockpicks", EquipType.Count, 0, null, "Two lockpicks").numLockpikcs = 2;
    }

    // One level: a character map put at row 2, column 2 of the 50 x 25 board.
    //   .  ground (cost 2)   1-9 ground of that cost   #  rock   space  nothing
    //   S  start (tavern)  H  tavern  E  end  T/M  normal/magical trap  C/D  chests  L  loot  B  battle
    class Spot
    {
        /// <summary>
        /// The defaults give a difficulty-1 spot with no rewards and no enemies, which is all a
        /// plain T needs.
        /// </summary>
        public int difficulty = 1;
        public string[] rewards = new string[0];
        public string[] enemies = new string[0];
        public UnitPosition[] positions = new UnitPosition[0];
    }

    static GameObject Level(int boardNum, int numTurns, string[] rows, Dictionary<char, Spot> spots)
    {
        // Levels are named from 1: boardNum 0 builds Level1.
        GameObject go = Child(prefabs, "Level" + (boardNum + 1));
        Board board = go.AddComponent<Board>();
        board.boardNum = boardNum;
        // Every board is 50 by 25 whatever the map's size; cells the map does not reach are blank.
        board.numRows = 50;
        board.numColumns = 25;
        board.numTurns = numTurns;
        var tiles = new BoardTile[50, 25];
        for (int r = 0; r < 50; r++)
        {
            for (int c = 0; c < 25; c++)
            {
                // Tile objects are named "row,col", the names Host.Tap finds on the map.
                GameObject tileObject = Child(go, r + "," + c);
                // Each row steps down-left and each column down-right on screen; tile 2,5 sits at
                // (192, -224).
                tileObject.transform.localPosition = new Vector3((c - r) * 64, -(c + r) * 32, 0);
                BoardTile tile = tiles[r, c] = tileObject.AddComponent<BoardTile>();
                tile.row = r;
                tile.col = c;
                SpriteRenderer ground = Add<SpriteRenderer>(tileObject, "Ground");
                // Map row 0 lands on board row 2, and any board row the map does not reach reads
                // as empty.
                string line = r - 2 >= 0 && r - 2 < rows.Length ? rows[r - 2] : "";
                // The same two-cell offset applies to columns, and a cell past the end of its map
                // row is a space.
                char mark = c - 2 >= 0 && c - 2 < line.Length ? line[c - 2] : ' ';
                // Only spaces and rock block movement; S, E, H, digits and every event letter can
                // be walked on.
                tile.canMoveOn = mark != ' ' && mark != '#';
                ground.sprite = mark == ' ' ? null : Art(mark == '#' ? "rock" : "ground");
                // Only digits set a cost; other marks keep whatever cost BoardTile starts with.
                if (char.IsDigit(mark)) tile.actionPointsCost = mark - '0';
                tile.isStartPoint = mark == 'S';
                tile.isEndPoint = mark == 'E';
                tile.hasTavern = mark == 'H';
                // Marks without a Spot entry, such as S, E, H, digits and '.', get no event and
                // stop here.
                if (!spots.TryGetValue(mark, out Spot spot)) continue;
                // Any Spot mark other than T, M, L or B becomes a chest, which is how C and D both
                // make chests.
                tile.eventType = mark == 'T' || mark == 'M' ? EventType.Trap : mark == 'L' ? EventType.Loot : mark == 'B' ? EventType.BattleEncounter : EventType.Chest;
                // trapType and both difficulties are set on every event tile, not only on traps
                // and chests.
                tile.trapType = mark == 'M' ? TrapType.Magical : TrapType.Normal;
                tile.trapDifficulty = spot.difficulty;
                tile.chestDifficulty = spot.difficulty;
                // Rewards and enemies are the shared templates looked up by name; an unknown name
                // throws.
                tile.itemRewards = spot.rewards.Select(n => items[n]).ToList();
                tile.numRewards = spot.rewards.Length;
                tile.enemyUnits = spot.enemies.Select(n => enemies[n]).ToList();
                tile.enemyUnitsPosition = spot.positions.ToList();
            }
        }
        for (int r = 0; r < 50; r++)
        {
            for (int c = 0; c < 25; c++)
            {
                // Neighbours in order: previous row, next column, next row, previous column, null
                // past the edge; tile 0,0 gets null, 0,1, 1,0, null.
                tiles[r, c].neighbors = new[] { r > 0 ? tiles[r - 1, c] : null, c < 24 ? tiles[r, c + 1] : null, r < 49 ? tiles[r + 1, c] : null, c > 0 ? tiles[r, c - 1] : null };
            }
        }
        board.minBounds = Child(go, "MinBounds").transform;
        board.maxBounds = Child(go, "MaxBounds").transform;
        // Bounds follow the map's size, not the board's: for Level3's 2 rows of 22 marks, min is
        // (-128, -896) and max (1536, -128).
        board.minBounds.localPosition = new Vector3(-rows.Length * 64, -(rows.Max(l => l.Length) + rows.Length + 4) * 32, 0);
        board.maxBounds.localPosition = new Vector3((rows.Max(l => l.Length) + 2) * 64, -4 * 32, 0);
        return go;
    }

    static GameObject[] MakeLevels()
    {
        // Array order matters: the main menu's Level buttons load these by index, so index 0 is
        // Level1.
        return new[]
        {
            Level(0, 100, new[]
            {
                "S..T...C....B.....H..E",
                "..#...........#.......",
                "..#.M..11.L...#.D..33.",
                "......................",
            }, new Dictionary<char, Spot>
            {
                ['T'] = new Spot(),
                ['M'] = new Spot { difficulty = 2 },
                ['C'] = new Spot { rewards = new[] { "Tusks", "HealthPotion", "Lockpicks" } },
                ['D'] = new Spot { difficulty = 2, rewards = new[] { "Shell", "CombatPotion" } },
                ['L'] = new Spot { rewards = new[] { "ResurrectionScroll", "KnowledgeTome", "Bow" } },
                ['B'] = new Spot { rewards = new[] { "Cloak", "HealthPotion" }, enemies = new[] { "Wolf", "Rat" }, positions = new[] { UnitPosition.FrontTop, UnitPosition.BackTop } },
            }),
            Level(1, 30, new[]
            {
                "S..C..T..E",
                "...#......",
                "....B.....",
            }, new Dictionary<char, Spot>
            {
                ['T'] = new Spot { difficulty = 2 },
                ['C'] = new Spot { difficulty = 3, rewards = new[] { "Talons", "Robe" } },
                ['B'] = new Spot { rewards = new[] { "Talons" }, enemies = new[] { "Bear", "Turtle", "Bat" }, positions = new[] { UnitPosition.FrontTop, UnitPosition.BackTop, UnitPosition.BackBottom } },
            }),
            Level(2, 3, new[]
            {
                "S.........M..........E",
                "...........#..........",
            }, new Dictionary<char, Spot>
            {
                ['M'] = new Spot { difficulty = 3 },
            }),
        };
    }

    static Rewards MakeRewards(GameObject panel, Action done = null)
    {
        // Four reward slots, Take1 to Take4, each a button wired to its own slot's
        // OnButtonClicked.
        Rewards rewards = Add<Rewards>(panel, "Rewards");
        rewards.rewardItems = Many(4, i => Script<RewardItemSlot>(rewards.gameObject, "Take" + (i + 1), s => s.OnButtonClicked)).ToList();
        // Only the chest passes done, so only its rewards get a Done button.
        if (done != null) Press(rewards.gameObject, "Done", done);
        // Built inactive, so Host lists it only once the game switches it on.
        rewards.gameObject.SetActive(false);
        return rewards;
    }

    static GameObject Panel(string name)
    {
        GameObject go = Child(panels, name);
        // x 5000 is the offset Host.Shown treats as off screen, so each panel made here is hidden
        // until moved back.
        go.transform.localPosition = new Vector3(5000, 0, 0);
        return go;
    }

    // Builds the whole scene under an inactive root, then wakes it.
    public static void Build()
    {
        prefabs = new GameObject("Prefabs");
        // The template holder is inactive, so units, items, levels and visuals parked under it
        // stay out of the running scene.
        prefabs.SetActive(false);
        root = new GameObject("Scene");
        root.SetActive(false);
        MakeUnitsAndItems();

        MapMovement camera = Script<MapMovement>(root, "Camera");
        camera.mainScreen = Child(root, "MainScreen").transform;
        // The main screen is placed at y 10000 and the battle screen at x 10000, with the camera
        // starting over the main screen at z -100.
        camera.mainScreen.position = new Vector3(0, 10000, 0);
        camera.battleScreen = Child(root, "BattleScreen").transform;
        camera.battleScreen.position = new Vector3(10000, 0, 0);
        camera.transform.position = new Vector3(0, 10000, -100);

        BattleEffectsController effects = Script<BattleEffectsController>(root, "Effects");
        effects.meleeEffectPrefab = Visual("MeleeHit");
        effects.rangeEffectPrefab = Visual("Arrow");
        effects.magicEffectPrefab = Visual("Spell");
        effects.healingEffectPrefab = Visual("Heal");
        effects.deathPuffEffectPrefab = Visual("Puff");

        GameObject ui = Child(root, "UI");
        mainMenu = Child(ui, "MainMenu");
        // Map starts inactive while battle starts active; Host.Shown relies on the screen flags,
        // not activity alone, to hide the battle group.
        map = Child(ui, "Map", false);
        battle = Child(ui, "Battle");
        transparent = Child(ui, "Transparent", false);
        panels = Child(ui, "Panels");

        BattleLogicController battleLogic = Script<BattleLogicController>(root, "BattleLogic");
        battleLogic.teams = Many(2, t =>
        {
            // Team 0 is the player, matching Host's H- prefix for team 0; each team's four
            // position transforms sit under it in slot order.
            TeamLogicController team = Script<TeamLogicController>(camera.battleScreen.gameObject, t == 0 ? "Heroes" : "Enemies");
            team.team = t == 0 ? Team.Player : Team.Enemy;
            team.positions = Many(4, p => Child(team.gameObject, positionNames[p]).transform).ToList();
            return team;
        });
        battleLogic.unitOrder = Many(8, i => Picture(battle, "Order" + (i + 1)));
        Fill(battleLogic);
        Press(battle, "Retreat", battleLogic.Retreat);
        InBattleConsumableSlot consumableSlot = Script<InBattleConsumableSlot>(battle, "Consumable", s => s.ClickedConsumable);
        // The consumable slot's picture is the Image that Press added with its button.
        consumableSlot.consumableImage = consumableSlot.GetComponent<Image>();
        Fill(Script<ActiveUnitDetailsController>(battle, "ActiveUnit"));
        Fill(Script<SelectedUnitDetailsController>(battle, "SelectedUnit"));

        PlayerController player = Script<PlayerController>(root, "Player");
        SpriteRenderer token = player.gameObject.AddComponent<SpriteRenderer>();
        PlayerBattleParty party = Script<PlayerBattleParty>(root, "Party");
        party.heroesPrefabs = heroes.Values.Select(h => h.gameObject).ToList();
        // Four empty party slots, their positions in the same BT, BB, FT, FB order as
        // positionNames.
        party.partyUnits = new List<BaseUnit> { null, null, null, null };
        party.partyUnitsPositions = new List<UnitPosition> { UnitPosition.BackTop, UnitPosition.BackBottom, UnitPosition.FrontTop, UnitPosition.FrontBottom };
        // The SpriteRenderer on the Player object doubles as the party's model.
        party.model = token;

        GameObject game = Child(root, "Game");
        TurnController turns = game.AddComponent<TurnController>();
        // Turn and AP labels sit in the map group, so Host prints them only in the Map section.
        turns.turnText = Label(map, "Turn");
        player.actionPointsText = Label(map, "AP");
        game.AddComponent<FogOfWar>();
        game.AddComponent<SkillsManager>();
        game.AddComponent<MapBackgroundTile>().tilePrefab = Visual("Background");
        EventsVisualsContainer visuals = game.AddComponent<EventsVisualsContainer>();
        visuals.chestVisuals = Many(3, i => Visual("Chest" + (i + 1)));
        visuals.normalTrapsVisuals = Many(3, i => Visual("Trap" + (i + 1)));
        visuals.magicalTrapsVisuals = Many(3, i => Visual("MagicTrap" + (i + 1)));
        visuals.lootVisuals = new[] { Visual("Loot") };
        visuals.tavernVisuals = new[] { Visual("Tavern") };
        visuals.endGameVisuals = new[] { Visual("End") };
        visuals.acrobaticsVisual = Art("acrobatics");
        visuals.arcaneVisual = Art("arcane lore");
        visuals.transparentPanel = transparent;
        Fill(game.AddComponent<SFXController>(), Child(game, "Sounds"));
        Inventory inventory = game.AddComponent<Inventory>();
        // Items are sorted by type; each list holds the templates themselves.
        inventory.weaponPrefabs = items.Values.Where(i => i.type == EquipType.Weapon).ToList();
        inventory.armorPrefabs = items.Values.Where(i => i.type == EquipType.Armor).ToList();
        inventory.consumablePrefabs = items.Values.Where(i => i.type == EquipType.Consumable).ToList();
        UnitCardsController cards = game.AddComponent<UnitCardsController>();

        MainMenuManager menu = game.AddComponent<MainMenuManager>();
        menu.levels = MakeLevels();
        menu.levelNumbers = menu.levels.Length;
        menu.isInMainMenu = true;
        menu.mainMenuSpecificGUI = new[] { mainMenu };
        // i is the lambda's own parameter, so each button keeps its own index: Level2 calls
        // TryLoadBoardLevel(1).
        menu.levelButtons = Many(3, i => Press(mainMenu, "Level" + (i + 1), () => MainMenuManager.instance.TryLoadBoardLevel(i)));
        // Continue and Restart buttons sit on inactive holders and start non-interactable, so Host
        // cannot press them until the game turns them on.
        menu.continueButtons = Many(3, i => Press(Child(mainMenu, "Continue" + (i + 1), false), () => MainMenuManager.instance.ContinueBoardLevel(i)));
        menu.restartButtons = Many(3, i => Press(Child(mainMenu, "Restart" + (i + 1), false), () => MainMenuManager.instance.RestartBoardLvel(i)));
        foreach (Button button in menu.continueButtons.Concat(menu.restartButtons)) button.interactable = false;
        Fill(menu, Child(game, "MapMusic"));
        MusicController music = Script<MusicController>(mainMenu, "Music", s => s.SwitchMusicState);
        music.musicImage = music.GetComponent<Image>();
        music.musicOn = Art("music on");
        music.musicOff = Art("music off");
        SoundController sound = Script<SoundController>(mainMenu, "Sound", s => s.SwitchSoundState);
        sound.soundImage = sound.GetComponent<Image>();
        // Sound starts on the "sound on" picture; the music image gets no sprite here.
        sound.soundOn = sound.soundImage.sprite = Art("sound on");
        sound.soundOff = Art("sound off");
        camera.mapUIButtons = new[] { map };

        // Each party card opens the inventory panel at its own index; the lambda ignores the
        // script it is given.
        cards.unitCards = Many(4, i => Fill(Script<UnitCardContainer>(map, "Party" + (i + 1), s => () => InventoyPanelController.instance.ShowPanel(i))));
        Press(map, "Menu", () => MainMenuManager.instance.GoToMainMenu());
        InfoPanel info = Script<InfoPanel>(panels, "InfoPanel");
        // The info panel is not moved off like Panel's; it starts inactive, so Shown hides it on
        // activity.
        info.gameObject.SetActive(false);
        Label(info.gameObject, "About", "Walk the board, meet traps, chests, loot and battles, and reach the end tile.");
        Press(info.gameObject, "CloseInfo", info.ClosePanel);
        Press(map, "Info", info.Show);

        MakeEventPanels();
        MakeBattlePanels();
        MakeInventoryPanel(inventory);

        // Fill runs first because it creates loseImage and winImage, which the sprite assignments
        // after it read.
        EndMapPanelController end = Fill(Panel("EndMap").AddComponent<EndMapPanelController>());
        end.loseImage.sprite = Art("defeat");
        end.winImage.sprite = Art("victory");
        Press(end.gameObject, "CloseEnd", end.ClosePanel);

        root.SetActive(true);
    }

    static void MakeEventPanels()
    {
        // The card controller is not moved off; it is switched off once its cards are built.
        CardsController cards = Add<CardsController>(panels, "Cards");
        cards.winVisual = Art("win card");
        cards.loseVisual = Art("lose card");
        cards.backVisual = Art("card back");
        cards.chestIcon = Art("chest icon");
        cards.trapIcon = Art("trap icon");
        cards.cards = Many(5, i =>
        {
            // Five cards, each its own button wired to ChooseCard, holding its index and two
            // corner pictures.
            Card card = Script<Card>(cards.gameObject, "Card" + (i + 1), s => s.ChooseCard);
            card.cardsController = cards;
            card.cachedTransform = card.transform;
            card.button = card.GetComponent<Button>();
            card.cardIndex = i;
            GameObject corners = Child(card.gameObject, "Corners");
            card.cornerImages = Many(2, c => Picture(corners, "Corner" + (c + 1)));
            return card;
        }).ToList();
        cards.gameObject.SetActive(false);

        TrapPanelController trap = Panel("Trap").AddComponent<TrapPanelController>();
        trap.cardsController = cards;
        trap.descriptionMessage = Label(trap.gameObject, "Description");
        GameObject choices = Child(trap.gameObject, "Choices");
        trap.disarmButton = Press(choices, "Disarm", trap.TryDisarm);
        Press(choices, "Trigger", trap.TriggerTrap);
        trap.retreatButton = Press(choices, "Retreat", trap.Retreat);
        // Fill puts the trap controller's other unset fields beneath the Disarm button, so Host
        // prints them inside that button's group.
        Fill(trap, trap.disarmButton.gameObject);

        UnlockChestPanelController chest = Panel("Chest").AddComponent<UnlockChestPanelController>();
        chest.cardsController = cards;
        chest.descriptionMessage = Label(chest.gameObject, "Description", "You found a chest.\nDifficulty: ");
        choices = Child(chest.gameObject, "Choices");
        chest.lockpickButton = Press(choices, "Lockpick", chest.TryLockpicking);
        chest.lockpickTitleText = Label(chest.lockpickButton.gameObject, "Title", "Lockpick - Skill Level: ");
        chest.lockpickNumText = Label(chest.lockpickButton.gameObject, "Count", "Lockpicks: ");
        chest.smashButton = Press(choices, "Smash", chest.TrySmashing);
        chest.smashText = Label(chest.smashButton.gameObject, "Title", "Smash - Skill Level: ");
        chest.retreatButton = Press(choices, "Leave", chest.Retreat);
        // The lambda reads chest.rewards only when Done is clicked, after this assignment has
        // finished, so it can name the rewards it is being built into.
        chest.rewards = MakeRewards(chest.gameObject, () => chest.rewards.EndRewarding());

        LootPanelController loot = Panel("Loot").AddComponent<LootPanelController>();
        // Loot and postcombat rewards get no Done button.
        loot.rewards = MakeRewards(loot.gameObject);
        Press(loot.gameObject, "CloseLoot", loot.ClosePanel);

        TavernPanelController tavern = Panel("Tavern").AddComponent<TavernPanelController>();
        tavern.units = heroes.Values.Select(h =>
        {
            // One portrait per hero, named after the hero and wired to that slot's own
            // ButtonClicked.
            PartySelectionUnits unit = Script<PartySelectionUnits>(tavern.gameObject, h.unitName, s => s.ButtonClicked);
            unit.unit = h;
            unit.portrait = unit.GetComponent<Image>();
            unit.emptyPortrait = Art("empty");
            return unit;
        }).ToArray();
        tavern.partyUnits = Many(4, p =>
        {
            PartySelectionPartyUnit unit = Script<PartySelectionPartyUnit>(tavern.gameObject, positionNames[p], s => s.ButtonClicked);
            unit.position = (UnitPosition)p;
            unit.portrait = unit.GetComponent<Image>();
            unit.portrait.sprite = unit.emptyPortrait = Art("empty");
            return unit;
        });
        // One icon per skill below SkillName.Count, named by the skill's enum name.
        tavern.skillIcons = Many((int)SkillName.Count, s => Art(((SkillName)s).ToString()));
        // stats is assigned inside the argument, so Fill keeps it and creates the remaining fields
        // beneath it.
        Fill(tavern, tavern.stats = Child(tavern.gameObject, "Stats"));
        Press(tavern.gameObject, "CloseTavern", tavern.ClosePanel);
    }

    static void MakeBattlePanels()
    {
        PrecombatPanelController pre = Panel("Precombat").AddComponent<PrecombatPanelController>();
        // Each detail slot gets a Stats child, under which Fill creates its other unset fields.
        Func<string, PrecombatUnitDetails> details = name =>
        {
            PrecombatUnitDetails unit = Add<PrecombatUnitDetails>(pre.gameObject, name);
            return Fill(unit, unit.stats = Child(unit.gameObject, "Stats"));
        };
        // Slots are named H- or E- plus the position name, the same scheme Host uses for battle
        // units.
        pre.heroes = Many(4, p => details("H-" + positionNames[p]));
        pre.enemies = Many(4, p => details("E-" + positionNames[p]));
        // Fill made each unitPortrait under Stats; this moves it up to sit directly under its
        // slot.
        foreach (PrecombatUnitDetails unit in pre.heroes.Concat(pre.enemies)) unit.unitPortrait.transform.parent = unit.transform;
        Press(pre.gameObject, "Fight", pre.StartBattle);
        Press(pre.gameObject, "Retreat", pre.Retreat);

        // Fill runs before title is used, creating title and the panel's other unset fields.
        PostcombatPanelController post = Fill(Panel("Results").AddComponent<PostcombatPanelController>());
        post.title.text = "Battle over";
        post.ripVisual = Art("rip");
        Func<Team, int, PostcombatSlot> slot = (team, p) =>
        {
            // Each slot records its team and the position with value p.
            PostcombatSlot unit = Fill(Add<PostcombatSlot>(post.gameObject, (team == Team.Player ? "H-" : "E-") + positionNames[p]));
            unit.team = team;
            unit.position = (UnitPosition)p;
            return unit;
        };
        post.heroes = Many(4, p => slot(Team.Player, p));
        post.enemies = Many(4, p => slot(Team.Enemy, p));
        post.rewards = MakeRewards(post.gameObject);
        Press(post.gameObject, "CloseResults", post.ClosePanel);
    }

    static void MakeInventoryPanel(Inventory inventory)
    {
        InventoyPanelController panel = Panel("Inventory").AddComponent<InventoyPanelController>();
        panel.inventory = inventory;
        panel.skillIcons = Many((int)SkillName.Count, s => Art(((SkillName)s).ToString()));
        panel.ripVisual = Art("rip");
        panel.inventoryGO = Child(panel.gameObject, "Bag");
        // The About object starts inactive, so Host's Describe skips it until it is switched on.
        panel.infoGO = Child(panel.gameObject, "About", false);
        Fill(panel, Child(panel.gameObject, "Stats"));
        Label(panel.infoGO, "Help", "Select an item in the bag, then the slot it goes to.");
        // Ten bag slots, Slot1 to Slot10, each wired to its own ClickedInventorySlot.
        inventory.invetorySlots = Many(10, i => Script<InventorySlot>(panel.inventoryGO, "Slot" + (i + 1), s => s.ClickedInventorySlot));
        // Local helper: one equipment slot per type, named by the type's enum name and starting
        // with an empty item list.
        InventoryEquipmentSlot Equipment(EquipType type)
        {
            InventoryEquipmentSlot slot = Script<InventoryEquipmentSlot>(panel.gameObject, type.ToString(), s => s.EquipmentSlotClicked);
            slot.type = type;
            slot.items = new List<BaseItem>();
            return slot;
        }
        panel.weaponSlot = Equipment(EquipType.Weapon);
        panel.armorSlot = Equipment(EquipType.Armor);
        panel.consumableSlot = Equipment(EquipType.Consumable);
        Fill(Script<ItemDescriptionController>(panel.gameObject, "Description"));
        Press(panel.gameObject, "Previous", panel.PreviousUnit);
        Press(panel.gameObject, "Next", panel.NextUnit);
        Press(panel.gameObject, "InventoryTab", panel.ChangeToInventory);
        Press(panel.gameObject, "InfoTab", panel.ChangeToInfo);
        Press(panel.gameObject, "CloseInventory", panel.ClosePanel);
    }
}
