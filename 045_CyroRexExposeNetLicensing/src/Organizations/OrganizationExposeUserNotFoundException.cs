/*
 * Exception for an organization Expose user that was not found; the parameterless constructor
 * supplies a fixed default message, and every constructor chains down to Exception(message,
 * innerException).
 */
using System;

namespace CyroRex.Expose.Net.Licensing.Organizations;

[Serializable]
public class OrganizationExposeUserNotFoundException : Exception
{
    public OrganizationExposeUserNotFoundException()
        : this(CreateDefaultMessage())
    {
    }

    public OrganizationExposeUserNotFoundException(string message)
        : this(message, innerException: null)
    {
    }

    public OrganizationExposeUserNotFoundException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    private static string CreateDefaultMessage()
    {
        return $"Organization Expose user was not found.";
    }
}
