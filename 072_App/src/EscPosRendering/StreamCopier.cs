/*
 * Copies the rest of a stream into a MemoryStream, starting at the destination's current position.
 */
using System.IO;

namespace EscPosRendering
{
    static class StreamCopier
    {
        public static void CopyInto(Stream from, MemoryStream to)
        {
            if (from.CanSeek)
            {
                // optimize buffers

                var position = (int)to.Position;
                var end = (int)(from.Length - from.Position) + position;

                to.SetLength(end);

                // Seekable sources are read straight into the destination's buffer, which is
                // pre-sized to fit the remaining bytes. The loop advances by each Read count.
                for (; position < end; position += from.Read(to.GetBuffer(), position, end - position)) { }
            }
            else
            {
                // fallback
                from.CopyTo(to);
            }
        }
    }
}
