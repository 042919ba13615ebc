/*
 * xUnit tests that drive the example host through command lines and check both the printed output
 * and the save files left behind. Each class first writes save files with Save, then passes
 * commands such as load, option, menu, select, press and render to Run, and asserts on the text it
 * returns and on SaveFiles. ModuleTests checks that the hooks act after load and stop after
 * unload. The other classes cover hiding a slot's map name, moving saves down to fill empty slot
 * numbers, and opening a CollabUtils2 journal from the nearest trigger.
 */
using System.Text.RegularExpressions;
using Celeste.Mod;
using Xunit;

namespace Tests;

public class ModuleTests : Game {
    [Fact]
    public void Registered_module_hooks_act_until_it_unloads() {
        string[] play = { "menu", "render", "level 0 0", "trigger 10 0 SetA", "press CollabUtils2_OpenJournalAnywhereInLobby" };
        Save("1.celeste");
        // Only 1.celeste exists, so with the setting on, entering the menu moves it down to slot
        // 0.
        string shown = Run(new[] { "load collab", "option RemoveEmptySavesOnEnter true" }.Concat(play).ToArray());
        Assert.Equal(new[] { "0.celeste" }, SaveFiles());
        Assert.Contains("Hide / Show map name", shown);
        Assert.Contains("journal of SetA opened", shown);

        Save("2.celeste");
        // After unload, 2.celeste keeps its number even though slot 1 is empty.
        shown = Run(new[] { "unload" }.Concat(play).ToArray());
        Assert.Equal(new[] { "0.celeste", "2.celeste" }, SaveFiles());
        Assert.DoesNotContain("Hide / Show map name", shown);
        Assert.DoesNotContain("journal", shown);
    }
}

public class HideMapnameTests : Game {
    string Hidden() => File.ReadAllText(Path.Combine(Folder, "SAVES_HIDEMAP"));

    public HideMapnameTests() {
        Save("0.celeste", "Madeline\n1");
        Save("1.celeste", "Theo\n3");
    }

    [Fact]
    public void Button_toggles_the_selected_slot_in_the_file_and_hides_its_map_name() {
        string shown = Run("load", "menu", "render");
        Assert.Contains("Celestial Resort", shown);
        Assert.Contains("glyph [HideMapname]", shown);
        // The file of hidden slots is already there before any toggle, and it is empty.
        Assert.Equal("", Hidden());

        // Slot 1 (Theo, area 3) becomes hidden, so Celestial Resort is gone while slot 0's
        // Forsaken City (area 1) still shows.
        shown = Run("select 1", "press HideMapname", "render");
        Assert.Equal("1", Hidden());
        Assert.DoesNotContain("Celestial Resort", shown);
        Assert.Contains("Forsaken City", shown);

        // Pressing on slot 0 twice adds it and then removes it, so the file ends as "1" again.
        Assert.DoesNotContain("Forsaken City", Run("select 0", "press HideMapname", "render"));
        Assert.Contains("Forsaken City", Run("press HideMapname", "render"));
        Assert.Equal("1", Hidden());
        // Once unloaded, the hook no longer hides slot 1.
        Assert.Contains("Celestial Resort", Run("unload", "render"));
    }

    [Fact]
    public void Toggle_reads_the_file_select_of_the_newest_overworld() {
        // The toggle must use the second menu's slot 1, not the 0 selected on the menu that the
        // level replaced.
        Run("load", "menu", "select 0", "leave", "level 0 0", "menu", "select 1", "press HideMapname");
        Assert.Equal("1", Hidden());
    }
}

public class RemoveEmptyOnEnterTests : Game {
    static string[] Slots(string shown) => Regex.Matches(shown, "\"(\\d+: .*?)\"").Select(match => match.Groups[1].Value).ToArray();

    [Fact]
    public void Entering_moves_saves_down_only_when_the_setting_is_on() {
        Save("0.celeste", "Madeline\n1");
        Save("2.celeste", "Theo\n3");
        Save("2-modsave-Other.celeste");
        Save("4.celeste", "Badeline\n6");
        // The setting is off by default, so slot 4 keeps its number.
        Assert.Contains("4: Badeline", Slots(Run("load", "menu", "render")));

        string shown = Run("leave", "option RemoveEmptySavesOnEnter true", "menu", "render");
        // Slots 0, 2 and 4 become 0, 1 and 2, and the modsave file of slot 2 moves with it to 1.
        string[] moved = { "0.celeste", "1-modsave-Other.celeste", "1.celeste", "2.celeste" };
        Assert.Equal(moved, SaveFiles());
        Assert.Equal(new[] { "0: Madeline", "1: Theo", "2: Badeline" }, Slots(shown));
        // With no gaps left, entering again renames nothing.
        Run("menu");
        Assert.Equal(moved, SaveFiles());
    }

    [Fact]
    public void Gaps_in_a_row_close_and_files_of_no_slot_stay() {
        Save("2.celeste");
        Save("2-modsession-Other.celeste");
        Save("5.celeste");
        Save("settings.celeste");
        Save("modsettings-CollabUtils2.celeste");
        Run("load", "option RemoveEmptySavesOnEnter true", "menu");
        // Slots 2 and 5 close down to 0 and 1, the modsession file follows slot 2 to 0, and names
        // that don't start with a slot number stay as they are.
        Assert.Equal(new[] { "0-modsession-Other.celeste", "0.celeste", "1.celeste", "modsettings-CollabUtils2.celeste", "settings.celeste" }, SaveFiles());
    }
}

public class OpenJournalAnywhereTests : Game {
    const string Press = "press CollabUtils2_OpenJournalAnywhereInLobby";

    [Fact]
    public void Button_opens_the_journal_of_the_nearest_trigger() {
        // From x 0, SetA is 100 away and SetB 30, so SetB opens. From x 90 it is 10 against 120,
        // so SetA opens; the module is still loaded from the first run.
        Assert.Equal("journal of SetB opened", Run("load collab", "level 0 0", "trigger 100 0 SetA", "trigger -30 0 SetB", Press).Trim());
        Assert.Equal("journal of SetA opened", Run("level 90 0", "trigger 100 0 SetA", "trigger -30 0 SetB", Press).Trim());
    }

    [Fact]
    public void Nothing_opens_without_a_trigger_or_without_CollabUtils2() {
        Assert.Empty(Run("load collab", "level 0 0", Press));
        Run("unload");
        // Clearing the list drops the CollabModule that is still registered, so the next load
        // without collab leaves CollabUtils2 absent.
        Everest.Modules.Clear();
        Assert.Empty(Run("load", "level 0 0", "trigger 10 0 SetA", Press));
    }
}
