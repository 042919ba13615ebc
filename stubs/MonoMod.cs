// Stand-in of MonoMod's IL hooks (MonoMod.Cil, MonoMod.RuntimeDetour) over Harmony, which patches
// the method for real: an ILHook is a Harmony transpiler that hands the method's code to its
// manipulator, one Harmony CodeInstruction for each instruction.
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;

namespace MonoMod.Cil {
    public enum MoveType { After }

    public class ILLabel {
        public Label Target;
    }

    public class ILContext {
        public delegate void Manipulator(ILContext il);
        public List<CodeInstruction> Instrs;
    }

    public static class ILPatternMatchingExt {
        public static bool MatchLdfld<T>(this CodeInstruction instr, string name) =>
            instr.opcode == OpCodes.Ldfld && instr.operand is FieldInfo field && field.DeclaringType == typeof(T) && field.Name == name;

        public static bool MatchBge(this CodeInstruction instr, out ILLabel label) {
            label = (instr.opcode == OpCodes.Bge || instr.opcode == OpCodes.Bge_S) && instr.operand is Label target ? new ILLabel { Target = target } : null;
            return label != null;
        }
    }

    public class ILCursor {
        // A Mono.Cecil opcode is the System.Reflection.Emit opcode of the same value.
        static readonly Dictionary<short, OpCode> ByValue = typeof(OpCodes).GetFields().Select(f => (OpCode)f.GetValue(null)).ToDictionary(op => op.Value);
        public ILContext Context;
        public int Index;

        public ILCursor(ILContext context) {
            Context = context;
        }

        // Searches from the cursor for instructions in a row that match the predicates, and moves after them.
        public bool TryGotoNext(MoveType move, params Func<CodeInstruction, bool>[] predicates) {
            for (int i = Index; i + predicates.Length <= Context.Instrs.Count; i++) {
                if (Enumerable.Range(0, predicates.Length).All(k => predicates[k](Context.Instrs[i + k]))) {
                    Index = i + predicates.Length;
                    return true;
                }
            }
            return false;
        }

        public void Emit(Mono.Cecil.Cil.OpCode opcode, object operand = null) =>
            Context.Instrs.Insert(Index++, new CodeInstruction(ByValue[opcode.Value], operand));

        // Only a static method's delegate, which becomes a call to that method.
        public void EmitDelegate<T>(T del) where T : Delegate =>
            Context.Instrs.Insert(Index++, new CodeInstruction(OpCodes.Call, del.Method));
    }
}

namespace MonoMod.RuntimeDetour {
    public class ILHook : IDisposable {
        static readonly Harmony Harmony = new("MonoMod.RuntimeDetour.ILHook");
        static readonly Dictionary<MethodBase, MonoMod.Cil.ILContext.Manipulator> Manipulators = new();
        static readonly MethodInfo TranspilerMethod = AccessTools.Method(typeof(ILHook), nameof(Transpiler));
        readonly MethodBase method;

        public ILHook(MethodBase from, MonoMod.Cil.ILContext.Manipulator manipulator) {
            method = from;
            Manipulators[from] = manipulator;
            Harmony.Patch(from, transpiler: new HarmonyMethod(TranspilerMethod));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original) {
            var il = new MonoMod.Cil.ILContext { Instrs = instructions.ToList() };
            Manipulators[original](il);
            return il.Instrs;
        }

        public void Dispose() {
            if (Manipulators.Remove(method))
                Harmony.Unpatch(method, TranspilerMethod);
        }
    }
}
