/*
 * Holds one optional cash register code as a filter value, with equality and hashing based only on
 * that code and a deep copy that clones the code.
 */
using System;

namespace WellaLio {
    public sealed class CertificateFilter : IEquatable<CertificateFilter>, IDeepCloneable<CertificateFilter> {
        ORPCode cashRegisterCode;

        public ORPCode CashRegisterCode {
            get => cashRegisterCode;
            set => cashRegisterCode = value;
        }

        public override int GetHashCode() => HashCode.Combine(CashRegisterCode);

        public override bool Equals(object obj) => Equals(obj as CertificateFilter);

        public bool Equals(CertificateFilter other) => Equals(this, other);

        /// <summary>
        /// The same instance, or two nulls, counts as equal, and exactly one null as unequal;
        /// otherwise the two codes are compared with the == operator on ORPCode.
        /// </summary>
        public static bool Equals(CertificateFilter first, CertificateFilter second) {
            if (ReferenceEquals(first, second)) return true;
            if (first is null || second is null) return false;

            return first.CashRegisterCode == second.CashRegisterCode;
        }

        public CertificateFilter DeepClone() => new CertificateFilter {
            CashRegisterCode = CashRegisterCode?.DeepClone()
        };

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
