using System;
using System.Runtime.Serialization;
using CyroRex.Data.Storage.Exceptions;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Represents an error in the data storage as a result of a different value of check the taxpayer identity code during an insert or update operation.
    /// </summary>
    [Serializable]
    public class DICMismatchStorageException : StorageException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DICMismatchStorageException"/> class.
        /// </summary>
        public DICMismatchStorageException() : this("DIČ hodnota záznamu sa nezhoduje s DIČ hodnotou úložiska.")
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DICMismatchStorageException"/> class 
        /// with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public DICMismatchStorageException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DICMismatchStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public DICMismatchStorageException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DICMismatchStorageException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected DICMismatchStorageException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
