/*
 * Exception for a missing user that may carry the user's id. Every constructor chains into the
 * three-argument one, and those without a message build one from the id.
 */
namespace CyroRex.Expose.Net.Users;

public class UserNotFoundException : Exception
{
    public UserNotFoundException()
        : this(GetMessage())
    {
    }

    public UserNotFoundException(Guid? id)
        : this(id, GetMessage(id))
    {
    }

    public UserNotFoundException(string message)
        : this(null, message)
    {
    }

    public UserNotFoundException(Guid? id, string message)
        : this(id, message, null)
    {
    }

    public UserNotFoundException(string message, Exception? innerException)
        : this(null, message, innerException)
    {
    }

    public UserNotFoundException(Guid? id, string message, Exception? innerException)
        : base(message, innerException)
    {
        Id = id;
    }

    // ReSharper disable once MemberCanBePrivate.Global
    public Guid? Id { get; }

    private static string GetMessage(Guid? id = null)
    {
        // With an id the message names it, otherwise a generic text is used; Id stays null when no
        // id was given.
        return id == null ? "User was not found." : $"User with ID '{id}' was not found.";
    }
}
