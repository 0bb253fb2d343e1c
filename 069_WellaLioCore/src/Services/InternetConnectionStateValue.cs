using System;
using WellaLio.Core.Data;


namespace WellaLio.Core.Services
{
    /// <summary>
    /// Represents value of Internet connection state with is (could be) valid in timespan;
    /// </summary>
    public sealed class InternetConnectionStateValue
    {
        private readonly DateTime validFrom;
        private readonly DateTime validTo;
        private readonly InternetConnectionState value;

        /// <summary>
        /// Initializes a new instance of <see cref="InternetConnectionStateValue"/> with specified values.
        /// </summary>
        /// <param name="state">The value of Internet connection state.</param>
        /// <param name="requestDate">The date when value came or was requested</param>
        /// <param name="validityTimeout">The milliseconds timeout after which validy of <paramref name="state"/> expires and 
        /// consumer needs again call Internet connection detection method to get up-to-date value.</param>
        public InternetConnectionStateValue(InternetConnectionState state, DateTime requestDate, int validityTimeout)
            : this(state, requestDate, TimeSpan.FromMilliseconds(validityTimeout))
        {
            // The chained constructors have already run by this point. A zero timeout is accepted
            // and gives a value that expires as soon as the clock passes requestDate.
            if (validityTimeout < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(validityTimeout));
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InternetConnectionStateValue"/> with specified values.
        /// </summary>
        /// <param name="state">The value of Internet connection state.</param>
        /// <param name="validFrom">The date when value started to be valid in timespan of <paramref name="validityTimespan"/></param>
        /// <param name="validityTimespan">The timespan timeout after which validy of <paramref name="state"/> expires and 
        /// consumer needs again call Internet connection detection method to get up-to-date value.</param>
        public InternetConnectionStateValue(InternetConnectionState state, DateTime validFrom, TimeSpan validityTimespan)
            : this(state, validFrom, validFrom + validityTimespan)
        {
            // The span is added to validFrom in the chained call, before this check runs. A sum
            // past DateTime.MaxValue throws there.
            if (validityTimespan.TotalMilliseconds < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(validityTimespan));
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InternetConnectionStateValue"/> with specified values.
        /// </summary>
        /// <param name="state">The value of Internet connection state.</param>
        /// <param name="validFrom">The date when value started to be valid in timespan <paramref name="validFrom"/>, <paramref name="validTo"/></param>
        /// <param name="validTo">The date when timespan of validy of <paramref name="state"/> expires and 
        /// consumer needs again call Internet connection detection method to get up-to-date value.</param>
        public InternetConnectionStateValue(InternetConnectionState state, DateTime validFrom, DateTime validTo)
        {
            // An empty window, where validTo equals validFrom, is allowed.
            if (validTo < validFrom)
            {
                throw new ArgumentOutOfRangeException(nameof(validTo));
            }

            this.value     = state;
            this.validFrom = validFrom;
            this.validTo   = validTo;
        }

        /// <summary>
        /// Gets the date when value started to be valid.
        /// </summary>
        public DateTime ValidFrom => validFrom;

        /// <summary>
        /// Gets the date when value stoped to be valid.
        /// </summary>
        public DateTime ValidTo => validTo;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public InternetConnectionState Value => value;

        /// <summary>
        /// Expiry is strict. With ValidTo at 10:00:05 the value is still valid at exactly 10:00:05
        /// and expired one tick later. ValidFrom is not checked, so a time before it also counts as
        /// valid.
        /// </summary>
        private bool ValueIsExpired(DateTime currentTime) => currentTime > ValidTo;
        private bool ValueRemainsValid(DateTime currentTime) => !ValueIsExpired(currentTime);

        /// <summary>
        /// Tries to get the valid value.
        /// </summary>
        /// <param name="state">The value of Internet connection state.</param>
        /// <returns>true if value remains valid; otherwise false</returns>
        public bool GetValidValue(out InternetConnectionState state)
        {
            // The stored state is handed out even when it has expired, so callers must honour the
            // return value.
            state = Value;
            // DateTime.Now is local time, and DateTime comparison ignores Kind, so ValidTo should
            // be in local time as well.
            return ValueRemainsValid(DateTime.Now);
        }

        /// <summary>
        /// Returns the valid value or default state.
        /// </summary>
        public InternetConnectionState GetValidValueOrDefault()
        {
            // An expired value reads as Unknown rather than as the stale state.
            if (!GetValidValue(out InternetConnectionState value))
                return InternetConnectionState.Unknown;

            return value;
        }

        /// <summary>
        /// Creates the default (Unknown) Internet connection state.
        /// </summary>
        public static InternetConnectionStateValue CreateDefault() => new InternetConnectionStateValue(InternetConnectionState.Unknown, DateTime.Now, DateTime.MaxValue);

        /// <summary>
        /// Returns textual representation of this object.
        /// </summary>
        public override string ToString() => Value.ToString();
    }
}
