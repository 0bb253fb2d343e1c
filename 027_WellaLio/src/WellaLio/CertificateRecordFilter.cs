/*
 * Extends the record filter for certificate records with an optional cash register code: Filter
 * applies the base filter first and then keeps only records whose code matches. Equality and
 * hashing combine the base filter's result with the code, and DeepClone copies Date and the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio {
    public sealed class CertificateRecordFilter : RecordFilter<CertificateRecord>, IEquatable<CertificateRecordFilter>, IDeepCloneable<CertificateRecordFilter> {
        ORPCode cashRegisterCode;

        public ORPCode CashRegisterCode {
            get => cashRegisterCode;
            set => cashRegisterCode = value;
        }

        public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), CashRegisterCode);
        
        public override bool Equals(object obj) => Equals(obj as CertificateRecordFilter);

        public bool Equals(CertificateRecordFilter other) => Equals(this, other);

        /// <summary>
        /// The base criteria are compared through RecordFilter.Equals before the codes are checked,
        /// and the codes go through the static ORPCode.Equals.
        /// </summary>
        public static bool Equals(CertificateRecordFilter first, CertificateRecordFilter second) {
            if (ReferenceEquals(first, second)) return true;
            if (first is null || second is null) return false;

            return RecordFilter.Equals(first, second)
                && ORPCode.Equals(first.CashRegisterCode, second.CashRegisterCode);
        }

        public override IEnumerable<CertificateRecord> Filter(IEnumerable<CertificateRecord> records) {
            if (records is null) throw new ArgumentNullException(nameof(records));

            records = base.Filter(records);
            // The code is copied to a local so the deferred Where captures its current value, and
            // setting CashRegisterCode after Filter returns does not change the returned sequence.
            // A null code adds no restriction.
            var cashRegisterCode = CashRegisterCode;

            if (cashRegisterCode != null)
                records = records.Where(r => ORPCode.Equals(r.GetCashRegisterCode(), cashRegisterCode));

            return records;
        }

        /// <summary>
        /// Date and the code are cloned when present, and a null stays null.
        /// </summary>
        public CertificateRecordFilter DeepClone() => new CertificateRecordFilter() {
            Date = Date?.DeepClone(),
            CashRegisterCode = CashRegisterCode?.DeepClone()
        };

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
