/*
 * Exception that carries an optional ExposeError. Every constructor chains to the three-argument
 * one, which passes the message and inner exception to Exception and stores the error.
 */
using System;
using CyroRex.Expose.Net.OrganizationUsers;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Exceptions;

public class ExposeException : Exception
{
    public ExposeException() : this(error: null)
    {
    }

    public ExposeException(ExposeError? error) : this(null, error)
    {
    }

    public ExposeException(string? message) : this(message, error: null)
    {
    }

    public ExposeException(string? message, ExposeError? error) : this(message, error, null)
    {
    }

    public ExposeException(string? message, Exception? innerException) : this(message, error: null, innerException)
    {
    }

    public ExposeException(string? message, ExposeError? error, Exception? innerException) : base(message, innerException)
    {
        Error = error;
    }

    /// <summary>
    /// Null when the exception is built without an error, as with the parameterless or message-only
    /// constructors.
    /// </summary>
    public ExposeError? Error { get; }
}
