/*
 * Encodes a string and writes the resulting bytes to a stream. The stream is not flushed or closed
 * here; that stays with the caller.
 */
#nullable enable
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Text.Json.Serialization;
using WellaLio;

namespace VatRates
{
    internal static class StreamExtensions
    {
        public static void WriteText(this System.IO.Stream stream, string text)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }
            WriteText(stream, text, System.Text.Encoding.UTF8);
        }

        public static void WriteText(this System.IO.Stream stream, string text, System.Text.Encoding encoding)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }
            // The whole string is encoded into one array first. A null text makes GetBytes throw,
            // and a null encoding fails at this call.
            byte[] bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
