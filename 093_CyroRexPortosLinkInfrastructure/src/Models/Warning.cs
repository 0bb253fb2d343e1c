/*
 * Immutable warning with a required message and an optional number and stage. Each constructor
 * chains to the shorter one, so the message check always runs.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Models
{
    public sealed class Warning
    {
        public Warning(string message)
        {
            // Only null and empty are rejected, so a message made only of whitespace is accepted.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Invalid warning message", nameof(message));
            }

            Message = message;
        }

        public Warning(string message, long number)
            : this(message)
        {
            Number = number;
        }

        public Warning(string message, long number, string stage)
            : this(message, number)
        {
            Stage = stage;
        }

        /// <summary>
        /// Stays null unless a constructor taking a number is used, so zero is distinct from
        /// absent.
        /// </summary>
        public long? Number { get; }

        public string Message { get; }

        public string Stage { get; }
    }
}
