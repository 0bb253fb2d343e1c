/*
 * Exception for a binding key that could not be found. It adds no state of its own: every
 * constructor forwards to MetaBindingException, so a key given here is kept as the base class's
 * MemberPath.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Configuration.Binding.Exceptions
{
    [Serializable]
    public class KeyNotFoundException : MetaBindingException
    {
        public KeyNotFoundException()
        {
        }

        public KeyNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The key goes in as the base memberPath argument, so callers read it back through
        /// MemberPath.
        /// </summary>
        public KeyNotFoundException(string message, string key)
            : base(message, key)
        {
        }

        public KeyNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KeyNotFoundException(string message, string key, Exception innerException)
            : base(message, key, innerException)
        {
        }

        protected KeyNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
