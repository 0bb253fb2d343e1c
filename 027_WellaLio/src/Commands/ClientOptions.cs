/*
 * Holds the optional settings that NetworkTimeProvider reads when it is built, where null means
 * the provider's default is used. Each timing setter rejects an out-of-range value as soon as it
 * is set, while null always passes.
 */
using Annotations;
using TimeSpanExtensions = Annotations.TimeSpanExtensions;

namespace Commands;

internal sealed class ClientOptions
{
    /// <summary>
    /// Backs TimeShiftThreshold.
    /// </summary>
    private TimeSpan? localTimeShift;
    private TimeSpan? serverTimeShift;
    private TimeSpan? requestTimeout;

    public ClientOptions(Uri uri)
    {
        this.Uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }

    public Uri Uri { get; }

    public bool? ValidateTime { get; set; }

    public TimeSpan? TimeShiftThreshold
    {
        get
        {
            return this.localTimeShift;
        }

        set
        {
            // Null clears the setting and skips the range check; only a value is validated.
            if (value.HasValue && !TimeSpanExtensions.IsPositive(value.Value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.localTimeShift = value;
        }
    }

    public TimeSpan? ServerTimeThreshold
    {
        get
        {
            return this.serverTimeShift;
        }

        set
        {
            if (value.HasValue && !TimeSpanExtensions.IsPositive(value.Value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.serverTimeShift = value;
        }
    }

    public TimeSpan? RequestTimeout
    {
        get
        {
            return this.requestTimeout;
        }

        set
        {
            // Unlike the two thresholds, a zero timeout is allowed.
            if (value.HasValue && !TimeSpanExtensions.IsNonNegative(value.Value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.requestTimeout = value;
        }
    }
}
