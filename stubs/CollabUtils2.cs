// Stand-in of the mod CollabUtils2: its module, its journal trigger, and a journal that only says
// that it opened.
using Monocle;

namespace Celeste.Mod.CollabUtils2 {
    public class CollabModule : EverestModule {
        public CollabModule() {
            Metadata.Name = "CollabUtils2";
        }

        public override void Load() { }
        public override void Unload() { }
    }
}

namespace Celeste.Mod.CollabUtils2.Triggers {
    public class JournalTrigger : Entity {
        public string levelset;
    }
}

namespace Celeste.Mod.CollabUtils2.UI {
    public static class InGameOverworldHelper {
        public static void OpenJournal(Player player, string levelset) => Console.WriteLine($"journal of {levelset} opened");
    }
}
