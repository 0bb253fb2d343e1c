/*
 * A serializable StorageException subclass whose constructors all defer to the base class, with a
 * default message taken from shared resources.
 */
using System;
using System.Runtime.Serialization;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Resources;
using CyroRex.Data.Storage.Exceptions;

namespace WellaLio.Storage.Indexing.Exceptions;

[Serializable]
internal class IndexTableIntegrityException : StorageException
{
    /// <summary>
    /// Chains through the string constructor, so the resource message reaches the base the same way
    /// as a caller's message.
    /// </summary>
    public IndexTableIntegrityException()
        : this(Core.Resources.Messages.IndexTableIntegrityError)
    {
    }

    public IndexTableIntegrityException(string message)
        : base(message)
    {
    }

    public IndexTableIntegrityException(
        string message,
        Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data by passing it to the base.
    /// </summary>
    protected IndexTableIntegrityException(
        SerializationInfo info,
        StreamingContext context)
        : base(info, context)
    {
    }
}
