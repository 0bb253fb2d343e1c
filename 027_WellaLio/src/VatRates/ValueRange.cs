/*
 * Holds one or two optional VAT rate entries and a flag that says whether the second slot counts.
 * EnumerateValues walks the slots in order: First, then Second only for a pair. GetEnumerator
 * builds on it and yields just the present values, unwrapped.
 */
using System.Collections;
using System.Collections.Generic;

namespace VatRates
{
    #nullable enable

    /// <summary>
    /// Holds either a single VAT rate entry or a pair of them.
    /// </summary>
    internal sealed record ValueRange : IEnumerable<VatRateInfo>
    {
        private readonly VatRateInfo? _first;
        private readonly VatRateInfo? _second;
        /// <summary>
        /// When true, Second is never enumerated, even if the three-argument constructor set it.
        /// </summary>
        private readonly bool _isSingleValue;

        public ValueRange(VatRateInfo? first)
            : this(first, default, true)
        {
        }

        public ValueRange(VatRateInfo? first, VatRateInfo? second)
            : this(first, second, false)
        {
        }

        public ValueRange(VatRateInfo? first = default, VatRateInfo? second = default, bool isSingleValue = true)
        {
            _first = first;
            _second = second;
            _isSingleValue = isSingleValue;
        }

        public VatRateInfo? First => _first;

        public VatRateInfo? Second => _second;

        public bool IsSingleValue => _isSingleValue;

        /// <summary>
        /// True only when both slots are null, whatever IsSingleValue says.
        /// </summary>
        public bool IsEmpty => !First.HasValue && !Second.HasValue;

        /// <summary>
        /// Enumerates the held values, optionally including the missing ones.
        /// </summary>
        /// <param name="includeNulls">Whether missing values are returned as well.</param>
        public IEnumerable<VatRateInfo?> EnumerateValues(bool includeNulls = false)
        {
            if (First.HasValue || includeNulls)
            {
                yield return First;
            }

            // With includeNulls true, an all-null pair yields two nulls and an all-null single
            // yields one.
            if (!IsSingleValue && (Second.HasValue || includeNulls))
            {
                yield return Second;
            }
        }

        public IEnumerator<VatRateInfo> GetEnumerator()
        {
            foreach (VatRateInfo? value in EnumerateValues(false))
            {
                if (value.HasValue)
                {
                    yield return value.Value;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static readonly ValueRange NullSingle = new ValueRange(default(VatRateInfo?));

        /// <summary>
        /// Record equality compares all fields, so NullPair and NullSingle are unequal because
        /// their flags differ.
        /// </summary>
        public static readonly ValueRange NullPair = new ValueRange(default(VatRateInfo?), default(VatRateInfo?));
    }
}
