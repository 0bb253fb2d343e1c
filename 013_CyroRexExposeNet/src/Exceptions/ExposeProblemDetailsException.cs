/*
 * Wraps an ExposeProblemDetails in a ProblemDetailsException whose message starts with the error's
 * code and name. The details object travels to the base class, which keeps the HTTP status from
 * it. This type reads it back through a typed Details and adds the Error field to the ToString
 * dump.
 */
using CyroRex.Expose.Net.Problems;
using CyroRex.RFC7807;
using System.Text;

namespace CyroRex.Expose.Net.Exceptions;

public class ExposeProblemDetailsException : ProblemDetailsException
{
    public ExposeProblemDetailsException(ExposeProblemDetails details)
        : base(GetMessage(details), details)
    {
    }

    /// <summary>
    /// Hides the base property and casts its value back; the constructor only accepts
    /// ExposeProblemDetails, so the cast matches what was stored.
    /// </summary>
    public new ExposeProblemDetails Details => (ExposeProblemDetails)base.Details;

    public override string ToString()
    {
        StringBuilder sb = new();

        sb.AppendLine($"Error   : {Details.Error}");
        sb.AppendLine($"Type    : {Details.Type}");
        sb.AppendLine($"Title   : {Details.Title}");
        sb.AppendLine($"Status  : {Details.Status}");
        sb.AppendLine($"Detail  : {Details.Detail}");
        sb.AppendLine($"Instance: {Details.Instance}");

        return sb.ToString();
    }

    /// <summary>
    /// Runs as a base-constructor argument, before any constructor body, so this null check is the
    /// one that fires first. Example: code 12, name "Foo", Type "t", Title "x" gives "[12:Foo] t:
    /// x".
    /// </summary>
    private static string GetMessage(ExposeProblemDetails details)
    {
        if (details is null)
        {
            throw new ArgumentNullException(nameof(details));
        }

        var info = ExposeErrorHelper.GetInfo(details.Error);

        var message = $"[{info.Code}:{info.Name}] ";

        // When Type is null or whitespace, the message holds only the prefix and the Title, with
        // no separator.
        if (!string.IsNullOrWhiteSpace(details.Type))
        {
            message += details.Type + ": ";
        }

        message += details.Title;

        return message;
    }
}
