/*
 * Builds a Guid from fresh random bytes and overwrites its last six bytes with the current UTC
 * time: two bytes of the day count since the base date, followed by four bytes of milliseconds
 * into the day.
 */
using System;

namespace CyroRex.Expose.Net;

internal static class SequentialGuidGenerator {
    public static Guid Next() {
        var bytes = Guid.NewGuid().ToByteArray();

        var time = DateTime.UtcNow;
        var baseDate = new DateTime(1900, 1, 1);
        var daysFromBase = new TimeSpan(time.Ticks - baseDate.Ticks);
        var timeOfDay = time.TimeOfDay;

        var daysBytes = BitConverter.GetBytes((int)daysFromBase.TotalDays);
        var timeOfDayBytes = BitConverter.GetBytes((long)timeOfDay.TotalMilliseconds);

        // Reversing on little-endian hosts stores both numbers most significant byte first on any
        // host.
        if (BitConverter.IsLittleEndian) {
            Array.Reverse(daysBytes);
            Array.Reverse(timeOfDayBytes);
        }

        // Copies the two lowest-order day bytes to offsets 10 and 11 and the four lowest-order
        // millisecond bytes to offsets 12 to 15 of the 16-byte array.
        Array.Copy(daysBytes, daysBytes.Length - 2, bytes, bytes.Length - 6, 2);
        Array.Copy(timeOfDayBytes, timeOfDayBytes.Length - 4, bytes, bytes.Length - 4, 4);

        return new Guid(bytes);
    }
}
