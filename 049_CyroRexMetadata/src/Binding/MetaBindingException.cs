/*
 * Base exception for binding failures that can carry the member path involved. Constructors chain
 * to the three-argument form, and the path round-trips through runtime serialization:
 * GetObjectData writes it and the protected constructor reads it back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CyroRex.Metadata.Binding
{
    [Serializable]
    public class MetaBindingException : Exception
    {
        public MetaBindingException() : this(null)
        {
        }

        /// <summary>
        /// Casting null to string selects the memberPath overload over the Exception one.
        /// </summary>
        public MetaBindingException(string? message) : this(message, (string?)null)
        {
        }

        public MetaBindingException(string? message, string? memberPath) : this(message, memberPath, null)
        {
        }

        public MetaBindingException(string? message, Exception? innerException) : this(message, null, innerException)
        {
        }

        public MetaBindingException(string? message, string? memberPath, Exception? innerException) : base(message, innerException)
        {
            MemberPath = memberPath;
        }

        protected MetaBindingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

            // The entry may be absent, because GetObjectData skips a null MemberPath.
            MemberPath = info.GetValueOrDefault<string?>(nameof(MemberPath));
        }

        public string? MemberPath
        {
            get;
            // Only code in this assembly can change the path after construction.
            internal set;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Null paths are not stored, which keeps the serialized payload free of empty entries.
            if (MemberPath != null)
            {
                info.AddValue(nameof(MemberPath), MemberPath);
            }
        }
    }
}
