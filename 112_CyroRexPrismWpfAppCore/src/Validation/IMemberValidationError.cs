namespace CyroRex.PrismWpfApp.Core.Validation;

/// <summary>
/// One validation error of a member, identified by the member's path.
/// </summary>
public interface IMemberValidationError
{
    string MemberPath { get; }

    string Message { get; }
}
