// Stand-in for the native anti-cheat value store (NMSS CNmssSvWrapper) behind the game's NMSSSV wrappers.
using System.Collections.Generic;

public static class CNmssSvWrapper
{
    // A slot keeps its value at the width its type asks for (1: 8-bit, 2: 16-bit, 3: 32-bit, 5: 64-bit).
    sealed class Slot { public int Type; public long Value; }

    static readonly Dictionary<long, Slot> slots = new Dictionary<long, Slot>();
    static long lastHandle;

    static long Fit(int type, long v) => type switch
    {
        1 => (sbyte)v,
        2 => (short)v,
        3 => (int)v,
        _ => v,
    };

    public static long ctsvar(int type)
    {
        lock (slots) { slots[++lastHandle] = new Slot { Type = type }; return lastHandle; }
    }

    // Released from finalizers too (another thread), and possibly twice: both are harmless.
    public static void rlsvar(long handle)
    {
        lock (slots) slots.Remove(handle);
    }

    public static bool setnvl(long handle, long value) => Update(handle, s => value);
    public static bool nvlad(long handle, long value) => Update(handle, s => s.Value + value);
    public static bool nvlsu(long handle, long value) => Update(handle, s => s.Value - value);

    public static long getnvl(long handle)
    {
        lock (slots) return slots.TryGetValue(handle, out Slot s) ? s.Value : 0;
    }

    static bool Update(long handle, System.Func<Slot, long> next)
    {
        lock (slots)
        {
            if (!slots.TryGetValue(handle, out Slot s)) return false;
            s.Value = Fit(s.Type, next(s));
            return true;
        }
    }
}
