/*
 * Reports a duplicate-key violation for one entry. Each constructor passes the base update
 * exception a one-element array holding the entry, then validates and stores the violated key
 * names. The forms without a message argument use a default message from the resource strings.
 */
using CyroRex.Data.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Data.Storage.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a duplicate key is detected in a Storage.
    /// </summary>
    public class StorageDuplicateKeyException : StorageUpdateException
    {
        #region Private Fields

        /// <summary>
        /// Written only through the validating Keys setter; the sequence is stored as passed,
        /// without copying, so later reads see the caller's sequence.
        /// </summary>
        private IEnumerable<string> keys;

        #endregion Private Fields

        #region Public Constructors

        public StorageDuplicateKeyException(object entry, IEnumerable<string> keys)
            : this(Messages.DuplicateKeyException_DuplicateKeyDetected, entry, keys)
        {
        }

        public StorageDuplicateKeyException(string message, object entry, IEnumerable<string> keys)
            : base(message, new[] { entry })
        {
            // This runs after the base constructor, so a null or empty keys argument throws only
            // once the base part is built.
            Keys = keys;
        }

        public StorageDuplicateKeyException(object entry, IEnumerable<string> keys, Exception innerException) 
            : this(Messages.DuplicateKeyException_DuplicateKeyDetected, entry, keys, innerException)
        {
        }

        public StorageDuplicateKeyException(string message, object entry, IEnumerable<string> keys, Exception innerException) 
            : base(message, new[] { entry }, innerException)
        {
            Keys = keys;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Entry object that triggered the exception.
        /// </summary>
        public object Entry => Entries.First();

        /// <summary>
        /// All key names that were violated.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get => keys;
            private set
            {
                // Null throws ArgumentNullException and an empty sequence throws
                // ArgumentException; Any() enumerates value once to check.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                if (!value.Any())
                    throw new ArgumentException("Collection can not be empty.", nameof(value));

                keys = value;
            }
        }

        #endregion Public Properties
    }
}
