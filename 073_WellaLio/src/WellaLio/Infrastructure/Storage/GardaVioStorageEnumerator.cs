/*
 * Wraps a raw stream in a GardaVioStream and pairs it with a UTF-8 MessagePack deserializer,
 * handing both to the base StorageEnumerator.
 */
using CyroRex.GardaVio;
using System;
using System.IO;
using System.Text;

namespace WellaLio.Infrastructure.Storage
{
    public sealed class GardaVioStorageEnumerator : StorageEnumerator
    {
        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private GardaVioStorageEnumerator(GardaVioStream stream, DocumentDeserializer deserializer)
            : base(stream, deserializer)
        {

        }

        public static GardaVioStorageEnumerator Create(Stream stream)
        {
            // A null stream is rejected before any wrapper is built.
            if (stream == null)
            {
                throw new ArgumentNullException();
            }

            var gardaVioStream = new GardaVioStream(stream);
            var deserializer = new MessagePackDocumentDeserializer(Encoding.UTF8);

            return new GardaVioStorageEnumerator(gardaVioStream, deserializer);
        }
    }
}
