/*
 * Holds string constants that name request, response and address fields for registration sync;
 * most take their own identifier as their value through nameof.
 */
namespace App.RegistrationSync;

internal sealed class FieldNames
{
	/// <summary>
	/// Because nameof yields the identifier, renaming one of these constants also changes its
	/// string value wherever that text is matched.
	/// </summary>
	public const string BackupAddress = nameof(BackupAddress);
	public const string CertificateAddress = nameof(CertificateAddress);
	public const string IdentityAddress = nameof(IdentityAddress);
	public const string UnknownAddress = nameof(UnknownAddress);
    public const string RequestId = nameof(RequestId);
	public const string RequestAddress = nameof(RequestAddress);
	public const string RequestUuid = nameof(RequestUuid);
	public const string RequestOriginUuidSendingCount = nameof(RequestOriginUuidSendingCount);
	public const string RequestOriginUuidIsProcessed = nameof(RequestOriginUuidIsProcessed);
	public const string RequestOriginUuidIsProcessedUuid = nameof(RequestOriginUuidIsProcessedUuid);
	public const string RequestOrpOriginUuidIsProcessedSendingCountAddress = nameof(RequestOrpOriginUuidIsProcessedSendingCountAddress);
	public const string RequestOrpInternalIdSendingCount = nameof(RequestOrpInternalIdSendingCount);
	public const string RequestOrpExternalIdSendingCount = nameof(RequestOrpExternalIdSendingCount);
	public const string RequestOrpReceiptNumberMonthYearSendingCount = nameof(RequestOrpReceiptNumberMonthYearSendingCount);
	public const string RequestOrpTypeAddress = nameof(RequestOrpTypeAddress);
	public const string ResponseId = nameof(ResponseId);
	public const string ResponseRequestUuid = nameof(ResponseRequestUuid);
	public const string ResponseAddress = nameof(ResponseAddress);
	/// <summary>
	/// Unlike the others, this value is the literal text ResponseOrpTypeAddress rather than the
	/// constant's own name, so renaming the constant leaves the text unchanged.
	/// </summary>
	public const string IssueResolver = "ResponseOrpTypeAddress";
}
