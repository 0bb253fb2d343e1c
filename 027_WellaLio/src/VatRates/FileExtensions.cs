/*
 * Extension methods that append text or raw bytes to the end of a file. Each opens the file in
 * append mode, writes, and closes it within one call. Text goes through the stream extension, so
 * the default UTF-8 adds no byte order mark before appended chunks.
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
    internal static class FileExtensions
    {
        /// <summary>
        /// File name extensions (without the dot) of the document media types.
        /// </summary>
        public const string Html = "html";
        public const string Txt = "txt";
        public const string Jpeg = "jpeg";

        public static void AppendText(this System.IO.FileInfo file, string text)
        {
            if (file == null)
            {
                throw new System.ArgumentNullException(nameof(file));
            }
            AppendText(file, text, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// FileMode.Append creates a missing file. FileShare.None makes any other open of the same
        /// file fail with an IOException while this write is in progress.
        /// </summary>
        public static void AppendText(this System.IO.FileInfo file, string text, System.Text.Encoding encoding)
        {
            if (file == null)
            {
                throw new System.ArgumentNullException(nameof(file));
            }
            using System.IO.FileStream stream = file.Open(System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.None);
            stream.WriteText(text, encoding);
        }

        /// <summary>
        /// The file is opened before bytes is read. A null array therefore throws only after the
        /// file may already have been created empty.
        /// </summary>
        public static void AppendBytes(this System.IO.FileInfo file, byte[] bytes)
        {
            if (file == null)
            {
                throw new System.ArgumentNullException(nameof(file));
            }
            using System.IO.FileStream stream = file.Open(System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.None);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
