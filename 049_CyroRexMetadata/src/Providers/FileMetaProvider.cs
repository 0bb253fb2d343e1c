/*
 * Loads metadata from a named file. It opens the file read-only, decodes it with the configured
 * encoding, and passes the reader to the serializer inherited from MetaProvider.
 */
using System;
using System.Text;
using CyroRex.Metadata.Serialization;

namespace CyroRex.Metadata.Providers
{
	public class FileMetaProvider : MetaProvider
	{
		public FileMetaProvider(string fileName, Encoding encoding, IMetaSerializer serializer)
			: base(serializer)
		{
			// Null or empty names are rejected when the object is built, so Load is never called
			// with an empty path.
			FileName = !String.IsNullOrEmpty(fileName) ? fileName : throw new ArgumentException("Value can not be null or empty.", nameof(fileName));
			Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
		}

		protected string FileName { get; }

		protected Encoding Encoding { get; }

		public override IMeta Load()
		{
			// FileShare.Read lets other readers open the file while reading, but a concurrent writer fails.
			using var fileStream = System.IO.File.Open(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			using var streamReader = new System.IO.StreamReader(fileStream, Encoding);

			// If the serializer returns null, an empty Meta is returned instead. The reader and
			// the stream are both disposed when Load returns.
			return Serializer.Deserialize(streamReader) ?? new Meta();
		}
	}
}
