/*
 * Holds the results of comparing a request against a stored record.
 */
namespace Commands;

internal sealed class RequestEqualityFlags
{
    public bool ExistsWithRequestUUID { get; set; }

    public bool EqualAddress { get; set; }

    public bool EqualBlocksCount { get; set; }

    public bool EqualDate { get; set; }

    public bool EqualORP { get; set; }

    public bool EqualType { get; set; }

    public bool EqualIsProcessed { get; set; }

    /// <summary>
    /// True only when all seven flags are set, so a stored record that lacks the request UUID is
    /// never identical.
    /// </summary>
    public bool IsIdentical
    {
        get
        {
            return
                ExistsWithRequestUUID &&
                EqualAddress &&
                EqualBlocksCount &&
                EqualDate &&
                EqualORP &&
                EqualType &&
                EqualIsProcessed;
        }
    }
}
