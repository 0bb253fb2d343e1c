/*
 * Base exception for binding failures that can carry the path of the member involved. The path is
 * set by the constructors that take memberPath, or later by code in the same assembly through the
 * internal setter. It survives serialization because GetObjectData writes it and the serialization
 * constructor reads it back under the same name.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Configuration.Binding.Exceptions
{
    [Serializable]
    public class MetaBindingException : Exception
    {
        public MetaBindingException()
        {
        }

        public MetaBindingException(string message)
            : base(message)
        {
        }

        public MetaBindingException(string message, string memberPath)
            : base(message)
        {
            MemberPath = memberPath;
        }

        public MetaBindingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MetaBindingException(string message, string memberPath, Exception innerException)
            : base(message, innerException)
        {
            MemberPath = memberPath;
        }

        protected MetaBindingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This reads the same name that GetObjectData writes under, so a serialize and
            // deserialize round trip keeps the path.
            MemberPath = info.GetStringOrDefault(nameof(MemberPath));
        }

        public string MemberPath { get; internal set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.TryAddValue(nameof(MemberPath), MemberPath);
        }
    }
}
