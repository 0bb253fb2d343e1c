/*
 * Base exception for failed responses, with an optional HTTP status code. Constructors that take
 * no status leave StatusCode null.
 */
namespace CyroRex.Expose.Net.Exceptions;

public class ResponseException : Exception
{
    public ResponseException() { }
    public ResponseException(string message) : base(message) { }
    /// <summary>
    /// Leaves Message at the default text supplied by Exception.
    /// </summary>
    public ResponseException(int? statusCode)
    {
        StatusCode = statusCode;
    }
    public ResponseException(string message, int? statusCode)
        : base(message)
    {
        StatusCode = statusCode;
    }
    public ResponseException(string message, Exception innerException) : base(message, innerException) { }
    public ResponseException(string message, int? statusCode, Exception innerException)
        : base(message, innerException)
    {
        StatusCode = statusCode;
    }


    /// <summary>
    /// Null whenever no status was given; read-only after construction.
    /// </summary>
    public int? StatusCode { get; }
}
