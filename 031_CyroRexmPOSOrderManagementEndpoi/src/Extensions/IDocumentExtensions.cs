/*
 * Turns a document into a byte array by saving it into a MemoryStream.
 */
using System;
using System.IO;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    internal static class IDocumentExtensions
    {
        public static byte[] ToArray(this IDocument self)
        {
            if(self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            using(var stream = new MemoryStream())
            {
                self.SaveTo(stream);
                // MemoryStream.ToArray copies the buffered bytes, so the array stays valid after
                // the stream is disposed.
                return stream.ToArray();
            }
        }
    }
}
