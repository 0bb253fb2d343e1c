using System.Collections.Generic;

namespace CyroRex.RFC7807
{
    /// <summary>
    /// The members of an RFC 7807 problem details body.
    /// </summary>
    public interface IProblemDetails
    {
        string Type { get; set; }

        string Title { get; set; }

        int? Status { get; set; }

        string Detail { get; set; }

        string Instance { get; set; }

        IDictionary<string, object> Extensions { get; }
    }

    /// <summary>
    /// A problem details body that lists the failed validations by member.
    /// </summary>
    public interface IValidationProblemDetails : IProblemDetails
    {
        IDictionary<string, string[]> Errors { get; }
    }
}
