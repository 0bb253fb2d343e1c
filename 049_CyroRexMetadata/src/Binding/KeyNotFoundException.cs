/*
 * Exception for a key that cannot be found during binding. Every constructor chains down to the
 * three-argument form, which hands the key to MetaBindingException as its member path, so callers
 * read the missing key from MemberPath.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CyroRex.Metadata.Binding
{
    [Serializable]
    public class KeyNotFoundException : MetaBindingException
    {
        public KeyNotFoundException() : this(null)
        {
        }

        /// <summary>
        /// The cast picks the (message, key) overload; a bare null would match both the string and
        /// Exception overloads and not compile.
        /// </summary>
        public KeyNotFoundException(string? message) : this(message, (string?)null)
        {
        }

        public KeyNotFoundException(string? message, string? key) : this(message, key, null)
        {
        }

        public KeyNotFoundException(string? message, Exception? innerException) : this(message, null, innerException)
        {
        }

        public KeyNotFoundException(string? message, string? key, Exception? innerException) : base(message, key, innerException)
        {
        }

        protected KeyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
