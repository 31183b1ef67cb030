// The host's part of the engine: starts the scene, runs game time, hands the player's clicks on
// (press a button, tap a board tile or a battle unit) and prints what the screen shows.
// It holds no game rule: what the game does stays in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Press and Tap return null when the action ran and a short reason when it did not; Look builds
/// the text printed after every command.
/// </summary>
public static class Host
{
    /// <summary>
    /// Scene.Build has to come first, because every other method here reads the groups it stores in
    /// Scene's fields.
    /// </summary>
    public static void Start()
    {
        Scene.Build();
        Engine.Run(0.1f);
    }

    /// <summary>
    /// There is no battle flag of its own: the battle screen is whatever shows when neither the map
    /// nor the main menu does.
    /// </summary>
    static bool OnBattleScreen
    {
        get { return !MapMovement.Instance.IsOnMapScreen && !MainMenuManager.instance.isInMainMenu; }
    }

    // On screen: active, not moved off screen (x 5000), and on the screen the camera shows.
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        // Walks from the object up to the root, so an ancestor that is moved off, or is the map or
        // battle group while that screen is away, hides everything beneath it.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.localPosition.x >= 5000) return false;
            // Activity alone cannot tell these screens apart, since the battle group is built
            // active.
            if (t.gameObject == Scene.map && !MapMovement.Instance.IsOnMapScreen) return false;
            if (t.gameObject == Scene.battle && !OnBattleScreen) return false;
        }
        return true;
    }

    /// <summary>
    /// True for Scene.panels itself and anything beneath it; Press uses this to let panel buttons
    /// through while the transparent blocker is up.
    /// </summary>
    static bool InPanels(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.gameObject == Scene.panels) return true;
        }
        return false;
    }

    // Lets the animations play: a few seconds, more while the party walks or the enemies act.
    static void Settle()
    {
        Engine.Run(3f);
        // At most 60 extra half-second runs, so one Settle lasts from 3 to 33 seconds of game
        // time; it stops once the party stands still and the battle is not busy.
        for (int i = 0; i < 60 && (PlayerController.instance.IsMoving || BattleBusy()); i++) Engine.Run(0.5f);
    }

    static bool BattleBusy()
    {
        // An overlay flagged by StaticsKeeper.SomethingIsShowing counts as not busy, so Settle
        // hands control back instead of running out its rounds.
        return OnBattleScreen && !StaticsKeeper.SomethingIsShowing && BattleLogicController.Instance.BattleLogicState != BattleState.WaitingForPlayerInput;
    }

    public static string Press(string name)
    {
        List<Button> buttons = Engine.Objects.Where(o => o.name == name && Shown(o)).Select(o => o.GetComponent<Button>()).Where(b => b != null).ToList();
        if (buttons.Count == 0) return "no button " + name + " on screen";
        // Names repeat (Retreat is built in the battle UI, the trap panel and the precombat
        // panel), so only the first shown match in Engine.Objects order is pressed.
        Button button = buttons[0];
        // A button whose image is off counts as absent, the same rule Describe uses to leave it
        // out of the screen text.
        if (button.image != null && !button.image.enabled) return "no button " + name + " on screen";
        if (!button.interactable) return name + " is disabled";
        if (Scene.transparent.activeSelf && !InPanels(button.gameObject)) return name + " is behind a panel";
        // Invoke runs the listeners directly, so the interactable check above is what keeps a
        // disabled button from acting.
        button.onClick.Invoke();
        Settle();
        return null;
    }

    public static string Tap(string name)
    {
        GameObject target = null;
        // On the map the name is a tile's object name, row and column joined by a comma, such as
        // "3,7"; on the main menu neither branch runs and every tap fails.
        if (MapMovement.Instance.IsOnMapScreen && Board.Instance != null)
        {
            target = Board.Instance.transform.Find(name)?.gameObject;
        }
        else if (OnBattleScreen)
        {
            // In battle the name comes from BattleUnits, such as "E-FT".
            target = BattleUnits().Where(u => u.Key == name).Select(u => u.Value.gameObject).FirstOrDefault();
        }
        if (target == null) return "nothing named " + name + " to tap";
        // Unlike Press, a tap goes through Engine.Click and is not checked against the transparent
        // blocker.
        Engine.Click(target);
        Settle();
        return null;
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Lazy, so the teams are read only when enumerated. Team 0 gets H- and every other team E-;
    /// empty slots are skipped but keep their names, so a lone unit at index 2 is H-FT.
    /// </summary>
    static IEnumerable<KeyValuePair<string, BaseUnit>> BattleUnits()
    {
        TeamLogicController[] teams = BattleLogicController.Instance.teams;
        for (int t = 0; t < teams.Length; t++)
        {
            for (int p = 0; p < teams[t].units.Count; p++)
            {
                if (teams[t].units[p] != null) yield return new KeyValuePair<string, BaseUnit>((t == 0 ? "H-" : "E-") + Scene.positionNames[p], teams[t].units[p]);
            }
        }
    }

    static string Colour(Color c)
    {
        // Only exact green or red get a word; any other colour with alpha under 1 reads as dim,
        // and an opaque one adds nothing.
        return c == Color.green ? " (green)" : c == Color.red ? " (red)" : c.a < 1 ? " (dim)" : "";
    }

    // A group with nothing of its own is shown as "name: what it holds".
    static void Describe(GameObject go, List<string> tokens)
    {
        // An object switched off is skipped together with all of its children.
        if (!go.activeSelf) return;
        // own marks where this object's tokens begin in the shared list, so the folding below
        // touches only what this subtree added.
        int own = tokens.Count;
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            if (button.image == null || button.image.enabled)
            {
                string picture = button.image != null && button.image.sprite != null ? ": " + button.image.sprite.name : "";
                tokens.Add("[" + go.name + picture + "]" + (button.interactable ? "" : " (off)"));
            }
        }
        else
        {
            // Images are listed only on objects without a Button, so a button's own picture is not
            // reported twice.
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) tokens.Add(go.name + "=" + image.sprite.name);
        }
        Text text = go.GetComponent<Text>();
        // Line breaks become " / " so each object stays on one output line: the chest text prints
        // as "Description: You found a chest. / Difficulty: ".
        if (text != null && text.text != "") tokens.Add(go.name + ": " + text.text.Replace("\n", " / ") + Colour(text.color));
        BaseItem item = go.GetComponent<BaseItem>();
        if (item != null) tokens.Add("<" + item.itemName + ">");
        bool group = tokens.Count == own;
        foreach (Transform child in go.transform) Describe(child.gameObject, tokens);
        // Several child tokens under an object that added none fold into one, such as "Choices:
        // [Disarm] ..." on the trap panel; a single token is left as it was.
        if (group && tokens.Count > own + 1)
        {
            string held = string.Join("  ", tokens.Skip(own));
            tokens.RemoveRange(own, tokens.Count - own);
            tokens.Add(go.name + ": " + held);
        }
    }

    static void Section(StringBuilder screen, string title, GameObject group)
    {
        screen.AppendLine("== " + title + " ==");
        foreach (Transform child in group.transform)
        {
            var tokens = new List<string>();
            Describe(child.gameObject, tokens);
            if (tokens.Count > 0) screen.AppendLine("  " + string.Join("  ", tokens));
        }
    }

    static char TileMark(BoardTile tile)
    {
        // Checks run in order of precedence: player, empty cell, fog, rock, visible event, then
        // cost.
        if (tile == PlayerController.instance.currentBoardTile) return '@';
        if (tile.GetComponentInChildren<SpriteRenderer>().sprite == null) return ' ';
        if (!tile.wasRevealed) return '?';
        if (!tile.canMoveOn) return '#';
        Event e = tile.boardEvent;
        // An event is drawn only while its visual object is active; otherwise the tile falls
        // through to its cost.
        if (tile.hasEvent && e != null && e.eventVisual != null && e.eventVisual.activeSelf)
        {
            if (e is TrapEvent) return (e as TrapEvent).trapType == TrapType.Magical ? 'M' : 'T';
            if (e is ChestEvent) return 'C';
            if (e is LootEvent) return 'L';
            if (e is BattleEncounterEvent) return 'B';
            if (e is TavernEvent) return 'H';
            if (e is EndGameEvent) return 'E';
        }
        // Cost 2 prints as '.', other costs as their digit, so 3 prints as '3'; a cost above 9
        // runs past the digits into other characters.
        return tile.actionPointsCost == 2 ? '.' : (char)('0' + tile.actionPointsCost);
    }

    static void BoardView(StringBuilder screen)
    {
        BoardTile here = PlayerController.instance.currentBoardTile;
        if (Board.Instance == null || Board.Instance.boardTiles == null || here == null) return;
        screen.AppendLine("  board (tap ROW,COL): @ you  ? fog  # rock  T/M trap  C chest  L loot  B battle  H tavern  E end  digit: cost (. is 2)");
        // Columns within 12 of the player, clipped to 0..24: a player in column 3 sees columns 0
        // to 15, and the header shows only each column's last digit.
        int left = Math.Max(0, here.col - 12), right = Math.Min(24, here.col + 12);
        screen.AppendLine("       " + string.Concat(Enumerable.Range(left, right - left + 1).Select(c => (c % 10).ToString())));
        // Rows within 5 of the player, clipped to 0..49, so at most 11 rows.
        for (int r = Math.Max(0, here.row - 5); r <= Math.Min(49, here.row + 5); r++)
        {
            string line = string.Concat(Enumerable.Range(left, right - left + 1).Select(c => TileMark(Board.Instance.boardTiles[r, c])));
            screen.AppendLine("  " + r.ToString().PadLeft(3) + "  " + line);
        }
    }

    public static string Look()
    {
        var screen = new StringBuilder();
        if (MainMenuManager.instance.isInMainMenu) Section(screen, "Main menu", Scene.mainMenu);
        if (MapMovement.Instance.IsOnMapScreen)
        {
            Section(screen, "Map", Scene.map);
            BoardView(screen);
        }
        if (OnBattleScreen)
        {
            BattleLogicController battle = BattleLogicController.Instance;
            screen.AppendLine("== Battle ==" + (battle.BattleLogicState == BattleState.WaitingForPlayerInput ? "  (tap a target for " + battle.activeUnit.unitName + ")" : ""));
            foreach (var unit in BattleUnits())
            {
                BaseUnit u = unit.Value;
                // Player-team units outside the party are left out; units of the other team are
                // all listed.
                if (u.team == Team.Player && !u.isInParty) continue;
                screen.AppendLine("  " + unit.Key + " " + u.unitName + " HP " + u.HP + "/" + (u.defaultHP + u.BonusHP) + (u.IsDead ? " dead" : "") + (u == battle.activeUnit ? "  <- acting" : ""));
            }
            var tokens = new List<string>();
            foreach (Transform child in Scene.battle.transform) Describe(child.gameObject, tokens);
            screen.AppendLine("  " + string.Join("  ", tokens));
        }
        foreach (Transform panel in Scene.panels.transform)
        {
            // A panel appears only once it is active and moved back from the x 5000 offset
            // Scene.Panel gives it.
            if (Shown(panel.gameObject)) Section(screen, panel.name, panel.gameObject);
        }
        return screen.ToString();
    }
}
