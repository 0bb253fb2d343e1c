/*
 * Filters certificate records by the base record criteria and then, when a code is set, by
 * cash-register code, with equality, hashing and deep copy covering both parts. Filter first
 * validates its input, then lets RecordFilter apply its own conditions, and only then adds the
 * code test. The result is a lazy sequence that runs when it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapters;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Queries
{
    public sealed class CertificateRecordFilter : RecordFilter<CertificateRecord>, IEquatable<CertificateRecordFilter>, IDeepCloneable<CertificateRecordFilter>
    {
        #region Properties

        public ORPCode CashRegisterCode { get; set; }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(base.GetHashCode())
                .Mix(this.CashRegisterCode)
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CertificateRecordFilter);
        }

        public bool Equals(CertificateRecordFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(CertificateRecordFilter first, CertificateRecordFilter second)
        {
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            // Both the inherited criteria and the code must match; GetHashCode mixes the same two
            // parts, so equal filters hash alike.
            return RecordFilter.Equals(first, second) &&
                   ORPCode.Equals(first.CashRegisterCode, second.CashRegisterCode);
        }


        public override IEnumerable<CertificateRecord> Filter(IEnumerable<CertificateRecord> records)
        {
            if (records == null)
                throw new ArgumentNullException(nameof(records));

            records = base.Filter(records);

            // The code is copied to a local so the lazy Where keeps the value seen at this call;
            // setting CashRegisterCode later does not change a sequence already returned, and a
            // null code adds no condition.
            var cashRegisterCode = this.CashRegisterCode;
            if (cashRegisterCode != null)
            {
                records = records.Where(c => ORPCode.Equals(c.GetCashRegisterCode(), cashRegisterCode));
            }

            return records;
        }

        /// <summary>
        /// Hides the inherited DeepClone with a typed result; the copy receives cloned Date and
        /// CashRegisterCode values rather than the same references.
        /// </summary>
        public new CertificateRecordFilter DeepClone()
        {
            return new CertificateRecordFilter
            {
                Date = Date?.DeepClone(),
                CashRegisterCode = CashRegisterCode?.DeepClone()
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
