/*
 * Reads an enum value's storage as an int through Unsafe.As.
 */
using System.Runtime.CompilerServices;

internal static class EnumInt32ToInt
{
    public static int Convert<TEnum>(TEnum value) where TEnum : struct
    {
        return Unsafe.As<TEnum, int>(ref value);
    }
}
