/*
 * Signals that an organization could not be found and can carry its Guid. Every public constructor
 * chains into the three-argument one that stores the id, and overloads without a message build one
 * from the id. The id goes through serialization as a string entry written by GetObjectData and
 * parsed back by the protected constructor.
 */
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Licensing.Organizations;

[Serializable]
public class OrganizationNotFoundException : Exception
{
    public OrganizationNotFoundException()
        : this(null, CreateDefaultMessage())
    { }

    public OrganizationNotFoundException(Guid? organizationId)
        : this(organizationId, CreateDefaultMessage(organizationId))
    { }

    public OrganizationNotFoundException(string message)
        : this(null, message)
    { }

    public OrganizationNotFoundException(Guid? organizationId, string message)
        : this(organizationId, message, null)
    { }

    public OrganizationNotFoundException(string message, Exception innerException)
        : this(null, message, innerException)
    { }

    public OrganizationNotFoundException(Guid? organizationId, Exception innerException)
        : this(organizationId, CreateDefaultMessage(organizationId), innerException)
    { }

    public OrganizationNotFoundException(Guid? organizationId, string message, Exception? innerException)
        : base(message, innerException)
    {
        OrganizationId = organizationId;
    }

    /// <summary>
    /// Scans the entries for the one named OrganizationId, and when it is absent, as for a null id,
    /// the property stays null.
    /// </summary>
    protected OrganizationNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        foreach (var serializationEntry in info)
        {
            if (serializationEntry.Name is nameof(OrganizationId))
            {
                OrganizationId = Guid.Parse((string)serializationEntry.Value!);
            }
        }
    }

    public Guid? OrganizationId { get; }

    /// <summary>
    /// Base data is written first, and the id is added only when present, as a string that the
    /// deserializing constructor parses.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        if (OrganizationId.HasValue)
        {
            info.AddValue(nameof(OrganizationId), OrganizationId.Value.ToString());
        }
    }


    /// <summary>
    /// Without an id the message is generic, and with one the Guid is interpolated in its default
    /// hyphenated form.
    /// </summary>
    private static string CreateDefaultMessage(Guid? organizationId = null)
    {
        if (organizationId is null)
        {
            return $"Organization was not found.";
        }
        else
        {
            return $"Organization su with ID '{organizationId}' was not found.";
        }
    }
}
