/*
 * Builds the exception for a licensing API error response from its ExposeProblemDetails. The
 * message is derived from the details, and Details and ToString expose them again in typed form.
 * GetMessage runs before the base constructor, so null details throw ArgumentNullException there
 * instead of reaching the base.
 */
using CyroRex.AspNetCore.Mvc;
using CyroRex.Expose.Net.Licensing.HttpApi.Problems;
using System.Text;

namespace CyroRex.Expose.Net.Licensing.Exceptions;

/// <summary>
/// Exception occured when API returns body <see cref="ProblemDetails"/>.
/// </summary>
public class ExposeProblemDetailsException : ProblemDetailsException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExposeProblemDetailsException"/> class.
    /// </summary>
    public ExposeProblemDetailsException( ExposeProblemDetails details )
            : base( GetMessage( details ), details )
    {
    }

    /// <summary>
    /// Narrows base.Details back to the type that the only constructor passes in.
    /// </summary>
    public new ExposeProblemDetails Details
    {
        get => (ExposeProblemDetails) base.Details;
    }

    /// <summary>
    /// Lists the six labelled problem fields in place of the default exception text.
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();

        _ = sb.AppendLine( $"Error   : {this.Details.Error}" );
        _ = sb.AppendLine( $"Type    : {this.Details.Type}" );
        _ = sb.AppendLine( $"Title   : {this.Details.Title}" );
        _ = sb.AppendLine( $"Status  : {this.Details.Status}" );
        _ = sb.AppendLine( $"Detail  : {this.Details.Detail}" );
        _ = sb.AppendLine( $"Instance: {this.Details.Instance}" );

        return sb.ToString();
    }

    /// <summary>
    /// Example: an error with a name, a Type and a Title give "[error:name] type: title". With no
    /// Error and a blank Type, the message is only the Title.
    /// </summary>
    private static string GetMessage( ExposeProblemDetails details )
    {
        if ( details is null )
            throw new ArgumentNullException( nameof( details ) );

        var message = "";

        if ( details.Error.HasValue )
        {
            message += $"[{details.Error.Value}:{details.Error.Value.Name}] ";
        }

        if ( !string.IsNullOrWhiteSpace( details.Type ) )
        {
            message += details.Type + ": ";
        }

        message += details.Title;

        return message;
    }
}
