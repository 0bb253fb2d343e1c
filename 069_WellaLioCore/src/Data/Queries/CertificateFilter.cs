/*
 * Describes a cash-register filter that holds one ORPCode and compares, hashes and copies by that
 * code alone; a null code is a valid state and clones to null.
 */
using System;
using Adapters;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Queries
{
    public sealed class CertificateFilter : IEquatable<CertificateFilter>, IDeepCloneable<CertificateFilter>
    {
        #region Properties

        public ORPCode CashRegisterCode { get; set; }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(new object[] { CashRegisterCode })
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CertificateFilter);
        }

        public bool Equals(CertificateFilter other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// The first check is a reference comparison, since this class defines no == operator: it
        /// is true for the same instance or for two nulls, and after it a single null means not
        /// equal.
        /// </summary>
        public static bool Equals(CertificateFilter first, CertificateFilter second)
        {
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return first.CashRegisterCode == second.CashRegisterCode;
        }

        public CertificateFilter DeepClone()
        {
            return new CertificateFilter { CashRegisterCode = CashRegisterCode?.DeepClone() };
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
