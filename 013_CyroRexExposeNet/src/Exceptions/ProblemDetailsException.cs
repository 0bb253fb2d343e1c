/*
 * Carries a ProblemDetails body on a ResponseException, using the body's Status as the exception's
 * status code. The message is built from Type and Title unless the caller passes its own.
 * GetMessage and GetStatus run as base-constructor arguments, so their null checks fire before the
 * Guard in the constructor body.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Problems;
using CyroRex.RFC7807;
using StatusCodeProblemDetails = CyroRex.Expose.Net.Problems.StatusCodeProblemDetails;
using System.Text;

namespace CyroRex.Expose.Net.Exceptions;

public class ProblemDetailsException : ResponseException
{
    /// <summary>
    /// Builds a StatusCodeProblemDetails from the bare status code and chains to the details
    /// constructor.
    /// </summary>
    public ProblemDetailsException(int statusCode)
        : this(new StatusCodeProblemDetails(statusCode))
    {
    }

    public ProblemDetailsException(ProblemDetails details)
        : base(GetMessage(details), GetStatus(details))
    {
        Guard.IsNotNull(details);

        Details = details;
    }

    /// <summary>
    /// The caller's message is used as given; Type and Title do not go into it.
    /// </summary>
    public ProblemDetailsException(string message, ProblemDetails details)
        : base(message, GetStatus(details))
    {
        Guard.IsNotNull(details);

        Details = details;
    }

    /// <summary>
    /// Set once in the constructor; subclasses hide it with narrower typed versions.
    /// </summary>
    public ProblemDetails Details { get; }

    public override string ToString()
    {
        StringBuilder sb = new();

        sb.AppendLine($"Type    : {Details.Type}");
        sb.AppendLine($"Title   : {Details.Title}");
        sb.AppendLine($"Status  : {Details.Status}");
        sb.AppendLine($"Detail  : {Details.Detail}");
        sb.AppendLine($"Instance: {Details.Instance}");

        return sb.ToString();
    }

    /// <summary>
    /// Example: Type "about:blank", Title "Not Found" gives "about:blank : Not Found"; a blank Type
    /// gives just "Not Found", and a null Title adds nothing.
    /// </summary>
    private static string GetMessage(ProblemDetails details)
    {
        if (details is null)
        {
            throw new ArgumentNullException(nameof(details));
        }

        var message = "";
        if (!string.IsNullOrWhiteSpace(details.Type))
        {
            message = details.Type + " : ";
        }

        message += details.Title;

        return message;
    }

    /// <summary>
    /// A null Status passes through, so StatusCode on the exception is null too.
    /// </summary>
    private static int? GetStatus(ProblemDetails details)
    {
        Guard.IsNotNull(details);

        return details.Status;
    }
}
