using System;
using Resources = WellaLio.Configuration.Resources;

namespace WellaLio.Configuration.Converters
{
    /// <summary>
    /// Event arguments for the <see cref="JsonConverter{T}.Error"/> event.
    /// </summary>
    public class JsonConverterErrorEventArgs
    {
        #region Fields
        private readonly Exception _originalError;
        private Exception? _error;
        private bool _handled;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonConverterErrorEventArgs"/> class.
        /// </summary>
        /// <param name="originalError">
        /// The original serialization exception that occured.
        /// </param>
        public JsonConverterErrorEventArgs(Exception originalError)
        {
            _originalError = originalError ?? throw new ArgumentNullException(nameof(originalError));
        }
        #endregion

        /// <summary>
        /// Gets the original exception that occured during serialization.
        /// </summary>
        public Exception OriginalError
        {
            get { return _originalError; }
        }

        /// <summary>
        /// Gets the alternative exception to throw instead of the original one.
        /// </summary>
        public Exception? Error
        {
            get { return _error; }
            // Only Handle sets the replacement exception.
            private set { _error = value; }
        }

        /// <summary>
        /// Gets a <see cref="System.Boolean"/> that indicates whether a particular
        /// <see cref="JsonConverter{T}.Error">Error</see> event was handled.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            // Setting this directly marks the error handled without a replacement, so the original
            // is thrown.
            set { _handled = value; }
        }

        #region Public Methods
        /// <summary>
        /// Marks that the error has been handled.
        /// </summary>
        /// <param name="error">
        /// The exception to throw instead of <see cref="OriginalError"/>. If <see langword="null"/> then
        /// <see cref="OriginalError"/> is thrown.
        /// </param>
        public void Handle(Exception? error = null)
        {
            // Handle may be called once. A second call, or a call after Handled was set to true,
            // throws InvalidOperationException.
            if (Handled)
            {
                throw new InvalidOperationException(Resources.ErrorAlreadyHandled());
            }

            Handled = true;
            // Null keeps OriginalError as the exception to throw.
            Error = error;
        }
        #endregion
    }
}
