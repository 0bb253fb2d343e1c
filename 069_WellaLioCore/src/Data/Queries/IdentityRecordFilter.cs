/*
 * Filters identity records by the base record criteria and then, when a code is set, by the
 * cash-register code of the identity's organization unit. Equality and hashing combine the
 * inherited criteria with the code, and DeepClone copies Date and the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapters;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Queries
{
    public sealed class IdentityRecordFilter : RecordFilter<IdentityRecord>, IEquatable<IdentityRecordFilter>, IDeepCloneable<IdentityRecordFilter>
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
            return this.Equals(obj as IdentityRecordFilter);
        }

        public bool Equals(IdentityRecordFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(IdentityRecordFilter first, IdentityRecordFilter second)
        {
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return RecordFilter.Equals(first, second) &&
                   ORPCode.Equals(first.CashRegisterCode, second.CashRegisterCode);
        }


        public override IEnumerable<IdentityRecord> Filter(IEnumerable<IdentityRecord> records)
        {
            if (records == null)
                throw new ArgumentNullException(nameof(records));

            records = base.Filter(records);

            // Copying the property to a local fixes the value for the lazy Where, so a later
            // change to CashRegisterCode leaves the returned sequence unaffected; a null code adds
            // no condition.
            var cashRegisterCode = this.CashRegisterCode;
            if (cashRegisterCode != null)
            {
                // Reads the code through Identity.OrganizationUnit, the same path
                // IdentityRecord.GetCashRegisterCode uses.
                records = records.Where(c => ORPCode.Equals(c.Identity.OrganizationUnit.CashRegisterCode, cashRegisterCode));
            }

            return records;
        }

        /// <summary>
        /// Hides the inherited DeepClone with a typed result; the explicit interface member below
        /// returns the same kind of copy.
        /// </summary>
        public new IdentityRecordFilter DeepClone()
        {
            return new IdentityRecordFilter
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
