using System.IO;

namespace Celeste.Mod.ZalvaRix.Utilities {
    // Files of the mod, by their path relative to Everest's folder.
    public static class ModFilesFunctions {
        private static string FullPath(string relpath) => Path.Combine(Everest.PathEverest, relpath);

        public static bool FileExists(string relpath) => File.Exists(FullPath(relpath));

        public static string ReadFile(string relpath) => File.ReadAllText(FullPath(relpath));

        public static void WriteFile(string relpath, string text) => File.WriteAllText(FullPath(relpath), text);
    }
}
