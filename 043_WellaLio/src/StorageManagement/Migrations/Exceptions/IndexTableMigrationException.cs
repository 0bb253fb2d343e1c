/*
 * Exception type that adds no members to Exception. It offers the standard parameterless, message,
 * message-with-inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace WellaLio.StorageManagement.Migrations.Exceptions
{
    public class IndexTableMigrationException : Exception
    {
        public IndexTableMigrationException()
        { }

        public IndexTableMigrationException(string message)
            : base(message)
        { }

        public IndexTableMigrationException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Used by runtime serialization to rebuild the exception from SerializationInfo.
        /// </summary>
        protected IndexTableMigrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
