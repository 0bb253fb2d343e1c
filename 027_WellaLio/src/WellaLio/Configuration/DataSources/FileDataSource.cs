using Microsoft.Extensions.Primitives;
using System;
using System.IO;
using System.Text;
using System.Threading;
using WellaLio.Configuration.Converters;
using Resources = WellaLio.Configuration.Resources;

namespace WellaLio.Configuration.DataSources
{
    /// <summary>
    /// Represents a mechanism for persisting <typeparamref name="T"/> instances in a file.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the class that the data source should retrieve and save.
    /// </typeparam>
    public class FileDataSource<T> : IFileDataSource<T>, IDataSource<T>, IDisposable
        where T : class
    {
        /// <summary>
        /// Null, empty or white-space names are rejected in the constructor, so this always holds a
        /// non-blank path.
        /// </summary>
        private readonly string _fileName;

        private readonly Encoding _encoding;

        private readonly IConverter<T> _converter;

        private readonly object _syncRoot;

        private FileChangeToken? _changeToken;

        /// <summary>Initializes a new instance of the <see cref="FileDataSource{T}" /> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <typeparamref name="T" />.
        /// </param>
        /// <param name="converter">
        /// The serializer to use for translating <typeparamref name="T"/> instance.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of
        /// white-space character(s).
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="converter"/> is <see langword="null"/>.
        /// </exception>
        public FileDataSource(string fileName, IConverter<T> converter)
            : this(fileName, Encoding.UTF8, converter)
        { }

        /// <summary>Initializes a new instance of the <see cref="FileDataSource{T}" /> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <typeparamref name="T" />.
        /// </param>
        /// <param name="encoding">
        /// The encoding to use for reading and writing the file.
        /// </param>
        /// <param name="converter">
        /// The serializer to use for translating <typeparamref name="T"/> instance.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of
        /// white-space character(s).
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="encoding"/> or <paramref name="converter"/> is <see langword="null"/>.
        /// </exception>
        public FileDataSource(string fileName, Encoding encoding, IConverter<T> converter)
        {
            _syncRoot = new();

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException(Resources.FileNameCannotBeNullOrEmpty(), nameof(fileName));
            }

            _fileName = fileName;
            _encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
            _converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>
        /// Gets the name of the file to use when persisting <see cref="FileDataSource{T}"/> instances.
        /// </summary>
        /// <value>
        /// The file path from which to read / to which to save <typeparamref name="T"/> instances.
        /// </value>
        protected string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Gets the encoding to use when reading from or writing to the file system.
        /// </summary>
        protected Encoding Encoding
        {
            get { return _encoding; }
        }

        /// <summary>
        /// Gets the <see cref="IConverter"/> instance that is used to serialize and deserialize the configuration.
        /// </summary>
        /// <value>
        /// An <see cref="IConverter{T}"/> implementation that is used.
        /// </value>
        protected IConverter<T> Converter
        {
            get { return _converter; }
        }

        /// <inheritdoc />
        public virtual T? Load()
        {
            StreamReader? reader = null;
            FileStream? fileStream;
            try
            {
                // Shared for reading: while a writer holds the file, this throws IOException,
                // which is not caught here and reaches the caller.
                fileStream = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception exception)
                when (exception is FileNotFoundException || exception is DirectoryNotFoundException)
            {
                // A missing file or missing directory reads as no configuration, which matches
                // Save(null) deleting the file.
                return default;
            }

            // The reader is created inside the try so the stream is still closed if the
            // StreamReader constructor throws. Disposing the stream after the reader has closed it
            // is harmless.
            try
            {
                reader = new StreamReader(fileStream, Encoding);

                return Converter!.Deserialize(reader);
            }
            finally
            {
                reader?.Dispose();
                fileStream.Dispose();
            }
        }

        /// <inheritdoc />
        public virtual void Save(T? configuration)
        {
            // Null means nothing to persist. The file is removed instead of being written empty,
            // so a later Load returns null.
            if (configuration is null)
            {
                // A missing directory means there is no file to delete, so that case is ignored.
                // Other I/O failures propagate.
                try
                {
                    if (File.Exists(FileName))
                    {
                        File.Delete(FileName);
                    }
                }
                catch (DirectoryNotFoundException)
                { }

                return;
            }

            // Missing parent directories are created before the file is opened. A null or empty
            // directory (a root path or a bare file name) skips this step.
            var directory = Path.GetDirectoryName(FileName);

            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create truncates any existing file, so a failure while serializing can
            // leave it partly written or empty.
            using var fileStream = File.Open(FileName, FileMode.Create, FileAccess.Write, FileShare.None);

            // Using declarations dispose in reverse order, so the writer flushes into the
            // still-open stream before the stream closes.
            using var streamWriter = new StreamWriter(fileStream, Encoding);

            Converter!.Serialize(streamWriter, configuration);
        }

        /// <inheritdoc />
        public DateTimeOffset? GetLastModified()
        {
            return File.GetLastWriteTimeUtc(FileName);
        }

        /// <inheritdoc />
        public IChangeToken GetChangeToken()
        {
            // The lock makes concurrent callers share one token and one watcher.
            lock (_syncRoot)
            {
                // A token fires only once. After it has changed, a fresh one is created so later
                // callers can wait for the next change.
                if (_changeToken is null || _changeToken.HasChanged)
                {
                    // The spent token is disposed to release its file system watcher.
                    _changeToken?.Dispose();

                    // Renames, size changes, writes and creation-time changes of the file are
                    // watched.
                    _changeToken = new FileChangeToken(
                        FileName,
                        NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite
                            | NotifyFilters.CreationTime);
                }

                return _changeToken;
            }
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit dispose path touches the token, because from the finalizer other
            // managed objects may already have been finalized.
            if (disposing)
            {
                lock (_syncRoot)
                {
                    _changeToken?.Dispose();
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="FileDataSource{T}"/> class.
        /// </summary>
        ~FileDataSource()
        {
            Dispose(false);
        }

        /// <summary>
        /// Single-shot change token backed by a FileSystemWatcher. The first change, rename or
        /// delete of the file cancels the token, and later events are ignored.
        /// </summary>
        internal sealed class FileChangeToken : IChangeToken, IDisposable
        {
            private readonly FileSystemWatcher _fileWatcher;
            private readonly CancellationTokenSource _cancellationTokenSource;
            /// <summary>
            /// 0 until the first change, then 1; it is never reset.
            /// </summary>
            private int _signaled;
            private bool _activeChangeCallbacks;

            public FileChangeToken(string file, NotifyFilters filter)
            {
                _activeChangeCallbacks = true;
                _cancellationTokenSource = new();
                _fileWatcher = CreateFileSystemWatcher(file, filter);
                _fileWatcher.Changed += OnChanged;
                _fileWatcher.Renamed += OnChanged;
                _fileWatcher.Deleted += OnChanged;
            }

            public bool HasChanged
            {
                get { return Volatile.Read(ref _signaled) == 1; }
            }

            public bool ActiveChangeCallbacks
            {
                get { return _activeChangeCallbacks; }
                private set { _activeChangeCallbacks = value; }
            }

            public IDisposable RegisterChangeCallback(Action<object?> callback, object? state)
            {
                try
                {
                    // Registering on an already cancelled token runs the callback at once.
                    return _cancellationTokenSource.Token.Register(callback, state);
                }
                catch (ObjectDisposedException)
                {
                    // Once disposed, the token reports that callbacks will not fire and hands back
                    // a no-op registration.
                    ActiveChangeCallbacks = false;
                }

                return EmptyDisposable.Instance;
            }

            private void OnChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
            {
                // One write often raises several watcher events. The exchange lets only the first
                // one cancel.
                if (Interlocked.Exchange(ref _signaled, 1) == 1)
                {
                    return;
                }

                try
                {
                    // An event can arrive while Dispose runs, after the source is disposed, so
                    // that exception is ignored.
                    _cancellationTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                { }
            }

            public void Dispose()
            {
                ActiveChangeCallbacks = false;
                // Events are stopped and unhooked before the cancellation source is disposed,
                // which narrows the window in which OnChanged meets a disposed source.
                _fileWatcher.EnableRaisingEvents = false;
                _fileWatcher.Changed -= OnChanged;
                _fileWatcher.Renamed -= OnChanged;
                _fileWatcher.Deleted -= OnChanged;
                _fileWatcher.Dispose();
                _cancellationTokenSource.Dispose();
            }

            private static FileSystemWatcher CreateFileSystemWatcher(string file, NotifyFilters filter)
            {
                // The parent directory is watched with the file name as filter, so the file itself
                // need not exist yet.
                var directory = Path.GetDirectoryName(file);

                if (directory is null)
                {
                    // Null means the path is a root, which has no parent directory to watch.
                    throw new InvalidOperationException(Resources.FileCouldNotBeWatched());
                }

                var pattern = Path.GetFileName(file);

                return new FileSystemWatcher(directory, pattern)
                {
                    NotifyFilter = filter,
                    EnableRaisingEvents = true
                };
            }
        }

        /// <summary>
        /// Shared no-op returned when a callback cannot be registered.
        /// </summary>
        private class EmptyDisposable : IDisposable
        {
            public static EmptyDisposable Instance
            {
                get { return SharedInstance; }
            }

            public void Dispose()
            { }

            private static readonly EmptyDisposable SharedInstance = new();
        }
    }
}
