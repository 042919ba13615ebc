/*
 * Identifies two selectable parts: the search bar (1) and save files (2).
 */
namespace Celeste.Mod.ZalvaRix.Saves.SaveFileSearcher {
    public enum SelectionableElements {
        SearchBar = 1,
        SaveFiles = 2
    }
}
