/*
 * Grows an array in place by appending another array's bytes; the caller's reference is replaced
 * with a larger array holding both contents in order.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client;

internal static class ArrayExtensions
{
    public static void AppendTo(this byte[] extraArray, ref byte[] originalArray)
    {
        Guard.IsNotNull(extraArray, nameof(extraArray));
        Guard.IsNotNull(originalArray, nameof(originalArray));

        var originalLength = originalArray.Length;

        // Array.Resize gives a new array, so originalLength is captured first to mark where
        // extraArray's bytes start.
        Array.Resize(ref originalArray, originalArray.Length + extraArray.Length);
        Buffer.BlockCopy(extraArray, 0, originalArray, originalLength, extraArray.Length);
    }
}
