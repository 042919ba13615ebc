using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Celeste.Mod.ZalvaRix.Utilities {
    public static class SavesFunctions {
        // Slot N owns its save file N.celeste and Everest's per-mod files for it, N-mod….celeste.
        // Other files of the save folder (settings, mod settings, debug) are no slot's.
        private static readonly Regex SlotFile = new Regex(@"^(\d+)((-mod.*)?\.celeste)$");

        private static IEnumerable<(string path, int slot, string rest)> SlotFiles() =>
            from path in Directory.GetFiles(UserIO.SavePath)
            let match = SlotFile.Match(Path.GetFileName(path))
            where match.Success
            select (path, int.Parse(match.Groups[1].Value), match.Groups[2].Value);

        public static bool FilesExist(int slot) => File.Exists(Path.Combine(UserIO.SavePath, slot + ".celeste"));

        // -1 when no slot owns a file.
        public static int GetHighestSlot() => SlotFiles().Select(file => file.slot).DefaultIfEmpty(-1).Max();

        public static void SwapFile(int a, int b) {
            // Every file of slot a takes slot b's number and every file of slot b takes a's,
            // through a temporary name so that no file overwrites another.
            var moves = SlotFiles().Where(file => file.slot == a || file.slot == b)
                .Select(file => (file.path, to: Path.Combine(UserIO.SavePath, (file.slot == a ? b : a) + file.rest))).ToList();
            foreach (var move in moves)
                File.Move(move.path, move.to + ".swap");
            foreach (var move in moves)
                File.Move(move.to + ".swap", move.to);
        }
    }
}
