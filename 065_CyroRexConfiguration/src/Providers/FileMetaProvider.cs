using System;
using System.IO;
using System.Text;
using CyroRex.Configuration.Serializers;

namespace CyroRex.Configuration.Providers
{
    /// <summary>
    /// Provides base implementation for a meta provider which loads data from a file.
    /// </summary>
    public class FileMetaProvider : MetaProvider
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FileMetaProvider"/> class.
        /// </summary>
        /// <param name="fileName">A fully qualified name of the file.</param>
        /// <param name="encoding">An encoding.</param>
        /// <param name="serializer">The serializer that will be used to serialize or deserialize a stream.</param>
        public FileMetaProvider(string fileName, Encoding encoding, IMetaSerializer serializer)
            : base(serializer)
        {
            // Empty and null file names are rejected here so the failure happens at construction
            // rather than on the first Load.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Value can not be null or empty.", nameof(fileName));
            }

            FileName = fileName;
            Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
        }

        /// <summary>
        /// Gets a fully qualified name of the file.
        /// </summary>
        protected string FileName { get; }

        /// <summary>
        /// Gets an encoding.
        /// </summary>
        protected Encoding Encoding { get; }

        /// <inheritdoc/>
        public override IMeta Load()
        {
            // FileShare.Read lets other readers open the file while loading; the open fails with an
            // IOException only while another handle has the file open for writing.
            using var stream = File.Open(
                path: FileName,
                mode: FileMode.Open,
                access: FileAccess.Read,
                share: FileShare.Read);
            using var reader = new StreamReader(stream, Encoding);

            // A serializer that yields null (for example on empty content) is turned into an empty
            // Meta, so callers never receive null from Load.
            return Serializer.Deserialize(reader) ?? new Meta();
        }
    }
}
