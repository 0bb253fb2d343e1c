/*
 * Response error for a user lookup that found nothing; it keeps the identifier that was used and
 * builds a default message from it.
 */
namespace CyroRex.Expose.Net.Client.Exceptions;

public class UserNotFoundException : ResponseException
{
    public UserNotFoundException(UserIdOrAuthToken? identifier = null)
        : this(identifier, GetMessage(identifier))
    {
    }

    public UserNotFoundException(UserIdOrAuthToken? identifier, string? message)
        : this(identifier, message, null)
    {
    }

    public UserNotFoundException(UserIdOrAuthToken? identifier, string? message, Exception? innerException)
        : base(message, innerException)
    {
        Identifier = identifier;
    }

    public UserIdOrAuthToken? Identifier { get; }

    /// <summary>
    /// For an identifier whose Id is 42 this returns "User with ID '42' was not found."; an
    /// identifier without an Id gets the auth-token wording instead.
    /// </summary>
    private static string GetMessage(UserIdOrAuthToken? identifier, string? message = null)
    {
        if (identifier is { } value)
        {
            return value.Id is { } id
                ? $"User with ID '{id}' was not found."
                : "User with auth token was not found.";
        }

        // Reached only when identifier is null; the only caller passes no message, so the result
        // is DefaultMessage.
        return message ?? DefaultMessage;
    }

    const string DefaultMessage = "User was not found.";
}
