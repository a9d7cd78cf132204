/*
 * Tests, sets and clears bits of [Flags] enum values by widening them to long, combining them
 * bitwise, and turning the result back into the enum with Enum.ToObject.
 */
using System;

/// <summary>
/// Set, unset and test bits of [Flags] enums.
/// </summary>
public static class FlagsHelper
{
    public static bool IsSet<T>(T flags, T flag) where T : struct, Enum
    {
        long flagValue = Convert.ToInt64(flag);
        // True only when every bit of flag is present, so a zero flag such as NONE always counts
        // as set.
        return (Convert.ToInt64(flags) & flagValue) == flagValue;
    }

    public static void Set<T>(ref T flags, T flag) where T : struct, Enum
    {
        flags = (T)Enum.ToObject(typeof(T), Convert.ToInt64(flags) | Convert.ToInt64(flag));
    }

    public static void Unset<T>(ref T flags, T flag) where T : struct, Enum
    {
        flags = (T)Enum.ToObject(typeof(T), Convert.ToInt64(flags) & ~Convert.ToInt64(flag));
    }
}
