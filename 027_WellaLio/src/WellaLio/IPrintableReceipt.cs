namespace WellaLio;

internal interface IPrintableReceipt
{
    /// <summary>
    /// DateTimeOffset keeps the UTC offset as well as the instant of issue.
    /// </summary>
    DateTimeOffset IssueDate { get; }
}
