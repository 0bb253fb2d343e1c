namespace App.Printing;

/// <summary>
/// Has no members. It serves only as a marker type.
/// </summary>
internal interface IReceiptDocumentBlock
{
}
