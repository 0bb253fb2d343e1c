/*
 * Problem-details exception for ValidationProblemDetails. It keeps the typed object in its own
 * Details and lists the Errors map in ToString after the standard fields.
 */
using CyroRex.RFC7807;
using System.Text;

namespace CyroRex.Expose.Net.Exceptions;

public class ValidationProblemDetailsException : ProblemDetailsException
{
    public ValidationProblemDetailsException(ValidationProblemDetails details) : base(details)
    {
        // The base constructor runs first and already throws ArgumentNullException from its
        // message builder, so this throw is only reached if that changes.
        Details = details ?? throw new ArgumentNullException(nameof(details));
    }

    /// <summary>
    /// Hides the base property; both refer to the same object passed to the constructor.
    /// </summary>
    public new ValidationProblemDetails Details { get; }

    public override string ToString()
    {
        StringBuilder sb = new();

        sb.AppendLine($"Type    : {Details.Type}");
        sb.AppendLine($"Title   : {Details.Title}");
        sb.AppendLine($"Status  : {Details.Status}");
        sb.AppendLine($"Detail  : {Details.Detail}");
        sb.AppendLine($"Instance: {Details.Instance}");
        sb.AppendLine($"Errors  :");
        // Example: Errors {"Name": ["required", "too short"]} appends " - Name:" followed by "
        // - required" and "     - too short".
        foreach (var error in Details.Errors)
        {
            sb.AppendLine($" - {error.Key}:");
            foreach (var message in error.Value)
            {
                sb.AppendLine($"     - {message}");
            }
        }

        return sb.ToString();
    }
}
