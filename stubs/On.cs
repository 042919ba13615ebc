// Stand-in of MonoMod's generated hooks, On.Celeste. Handlers chain: the last added runs outermost
// and gets the next one as orig; with none, the method's own body runs.
using System.Collections;
using CelestePlayer = Celeste.Player;
using FileSelect = Celeste.OuiFileSelect;
using Oui = Celeste.Oui;

namespace On.Celeste {
    internal static class Chain {
        /// <summary>
        /// Only calls made through CallUpdate, CallEnter and CallLeave reach the handlers, unlike
        /// MonoMod, whose hooks detour the method itself for every caller.
        /// </summary>
        internal static T Of<T>(Delegate hooks, T body, Func<Delegate, T, T> wrap) {
            foreach (Delegate hook in hooks?.GetInvocationList() ?? new Delegate[0])
                body = wrap(hook, body);
            return body;
        }
    }

    public static class Player {
        public delegate void orig_Update(CelestePlayer self);
        public delegate void hook_Update(orig_Update orig, CelestePlayer self);
        public static event hook_Update Update;

        internal static void CallUpdate(orig_Update body, CelestePlayer self) =>
            Chain.Of(Update, body, (hook, next) => s => ((hook_Update)hook)(next, s))(self);
    }

    public static class OuiFileSelect {
        public delegate IEnumerator orig_Enter(FileSelect self, Oui from);
        public delegate IEnumerator hook_Enter(orig_Enter orig, FileSelect self, Oui from);
        public delegate IEnumerator orig_Leave(FileSelect self, Oui next);
        public delegate IEnumerator hook_Leave(orig_Leave orig, FileSelect self, Oui next);
        public static event hook_Enter Enter;
        public static event hook_Leave Leave;

        internal static IEnumerator CallEnter(orig_Enter body, FileSelect self, Oui from) =>
            Chain.Of(Enter, body, (hook, next) => (s, o) => ((hook_Enter)hook)(next, s, o))(self, from);

        internal static IEnumerator CallLeave(orig_Leave body, FileSelect self, Oui next) =>
            Chain.Of(Leave, body, (hook, after) => (s, o) => ((hook_Leave)hook)(after, s, o))(self, next);
    }
}
