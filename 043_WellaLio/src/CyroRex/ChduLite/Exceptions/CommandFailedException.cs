using System;
using CyroRex.ChduLite.Models;

namespace CyroRex.ChduLite.Exceptions
{
    /// <summary>
    /// The CHDU Lite device answered a command with an error code.
    /// </summary>
    internal class CommandFailedException : Exception
    {
        public CommandFailedException(ErrorCode errorCode)
            : base($"The CHDU Lite command failed with error code {errorCode}.")
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }
    }
}
