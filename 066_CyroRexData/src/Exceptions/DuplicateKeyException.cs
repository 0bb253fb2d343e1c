using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Data.Exceptions
{
    /// <summary>
    /// A model could not be stored because the values of its unique keys are taken. <see cref="Keys"/> names the keys
    /// (members of the model).
    /// </summary>
    public class DuplicateKeyException : Exception
    {
        public DuplicateKeyException(object model, IEnumerable<string> keys, Exception innerException)
            : base("Duplicate key detected.", innerException)
        {
            this.Model = model;
            this.Keys = keys?.ToArray() ?? throw new ArgumentNullException(nameof(keys));
        }

        public object Model { get; }

        public IReadOnlyCollection<string> Keys { get; }
    }
}
