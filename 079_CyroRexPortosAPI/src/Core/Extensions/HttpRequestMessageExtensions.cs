using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Core.Extensions
{
    /// <summary>
    /// Specifies <see cref="HttpRequestMessage"/> extensions.
    /// </summary>
    public static class HttpRequestMessageExtensions
    {
        /// <summary>
        /// Tries to read content of the request as a byte array.
        /// </summary>
        /// <param name="self">The <see cref="HttpRequestMessage"/> instance.</param>
        /// <returns>The content of the given request as a byte array. If there is not content in the request, returns null.</returns>
        public static async Task<byte[]> TryReadContentAsByteArrayAsync(this HttpRequestMessage self)
        {
            // The body is read once into memory and then put back, so callers such as signing or
            // logging can read it and the request can still be sent.
            if (self == null) throw new ArgumentNullException(nameof(self));

            byte[] selfContentAsByteArray = null;
            var selfContent = self.Content;
            if (selfContent != null)
            {
                using (var memoryStream = new MemoryStream())
                {
                    var content = await selfContent.ReadAsStreamAsync().ConfigureAwait(false);

                    // Copies synchronously after the async open. The whole body is kept in memory.
                    content.CopyTo(memoryStream);

                    memoryStream.Position = 0;

                    selfContentAsByteArray = memoryStream.ToArray();

                    //create new content stream from copied array, and copy content headers, so the content can be read again
                    var newStreamContent = new StreamContent(new MemoryStream(selfContentAsByteArray, false));
                    foreach (var header in selfContent.Headers)
                    {
                        newStreamContent.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    // Replaces the request's content object. Anything holding the old content no
                    // longer sees the request's body.
                    self.Content = newStreamContent;
                }
            }

            // Null only when the request has no content. An empty body gives an empty array.
            return selfContentAsByteArray;
        }
    }
}
