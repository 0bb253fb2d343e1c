using System;
using System.Collections.Generic;
using CyroRex.Data.Storage.Exceptions;

namespace CyroRex.Data.Exceptions
{
    /// <summary>
    /// A model could not be stored because the values of its unique keys are taken.
    /// <see cref="StorageDuplicateKeyException.Keys"/> names the keys (members of the model).
    /// </summary>
    public class DuplicateKeyException : StorageDuplicateKeyException
    {
        public DuplicateKeyException(object model, IEnumerable<string> keys, Exception innerException)
            : base(model, keys, innerException)
        {
        }

        public object Model => this.Entry;
    }
}
