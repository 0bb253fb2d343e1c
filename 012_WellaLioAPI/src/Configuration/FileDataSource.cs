/*
 * Reads and writes one object of type T to a file through an IConverter, using a chosen text
 * encoding that defaults to UTF-8. Load returns null when the file or its directory does not
 * exist, so callers can treat a missing file as no configuration. Other open errors and converter
 * errors propagate. Save deletes the file when given null. Otherwise it creates any missing
 * directory and overwrites the file. Both methods are virtual.
 */
using System.Text;
using WellaLio.Configuration.Converters;
using WellaLio.Configuration.DataSources;

namespace WellaLio.API.Configuration;

internal class FileDataSource<T> : IDataSource<T>
    where T : class
{
    public FileDataSource(string fileName, IConverter<T> converter)
        : this(fileName, Encoding.UTF8, converter)
    {
    }

    public FileDataSource(string fileName, Encoding encoding, IConverter<T> converter)
    {
        // Whitespace-only names are rejected as well as null and empty ones.
        if (string.IsNullOrWhiteSpace(fileName))
            throw new ArgumentException("Hodnota nesmie byť prázdna.", nameof(fileName));

        FileName = fileName;
        Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
        Converter = converter ?? throw new ArgumentNullException(nameof(converter));
    }

    protected string FileName { get; }
    protected Encoding Encoding { get; }
    protected IConverter<T> Converter { get; }

    public virtual T? Load()
    {
        StreamReader? sr = null;
        FileStream stream;

        try
        {
            // FileShare.Read keeps other writers out while the file is read, and lets other readers in.
            stream = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (Exception exception) when (exception is FileNotFoundException or DirectoryNotFoundException)
        {
            return null;
        }

        // The stream is opened in its own try, so only a missing file or directory turns into
        // null. Read and deserialize failures propagate after the finally disposes the stream.
        try
        {
            sr = new StreamReader(stream, Encoding);
            var configuration = Converter.Deserialize(sr);
            return configuration;
        }
        finally
        {
            // Disposing the reader also closes the stream, so the second Dispose does nothing
            // then. It still closes the stream when the StreamReader constructor throws.
            sr?.Dispose();
            stream.Dispose();
        }
    }

    public virtual void Save(T? configuration)
    {
        if (configuration == null)
        {
            // A null object clears storage: the file is removed if present, and a missing
            // directory is ignored.
            try
            {
                if (File.Exists(FileName))
                    File.Delete(FileName);
            }
            catch (DirectoryNotFoundException)
            {
            }
        }
        else
        {
            // For a bare name such as "config.json", GetDirectoryName returns an empty string, so
            // no directory is created and the path resolves against the current working directory.
            var path = Path.GetDirectoryName(FileName);
            if (!string.IsNullOrEmpty(path))
                Directory.CreateDirectory(path);

            // FileMode.Create truncates an existing file before serializing, so if Serialize
            // throws, the old content is already gone. FileShare.None blocks other opens while
            // writing.
            using var stream = File.Open(FileName, FileMode.Create, FileAccess.Write, FileShare.None);
            using var sw = new StreamWriter(stream, Encoding);
            Converter.Serialize(sw, configuration);
        }
    }
}
