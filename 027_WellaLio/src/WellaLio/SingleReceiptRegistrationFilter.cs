/*
 * Describes a lookup of one receipt registration. It takes a cash register code plus at least one
 * key: an internal Guid, an external identifier, or a receipt number id. The constructors record
 * the keys and build a ReceiptRegistrationFilter once through Initialize, and ToRegistrationFilter
 * delegates to that built filter. Equality and hashing use the four recorded inputs, not the built
 * filter.
 */
using System;
using S = System;
using C = System.Collections.Generic;
using System.Collections.Generic;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class SingleReceiptRegistrationFilter : IEquatable<SingleReceiptRegistrationFilter>, IDeepCloneable<SingleReceiptRegistrationFilter>
    {
        readonly ReceiptRegistrationFilter _filter;
        readonly ORPCode _cashRegisterCode;
        readonly Optional<System.Guid> _id;
        readonly Optional<Identifier> _externalId;
        readonly Optional<ReceiptNumberId> _receiptNumberId;

        /// <summary>
        /// Each convenience constructor sets exactly one key and leaves the other two at default.
        /// </summary>
        public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, System.Guid id)
           : this(cashRegisterCode: cashRegisterCode, id: id, externalId: default, receiptNumberId: default)
        {
        }

        public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, Identifier externalId)
            : this(cashRegisterCode: cashRegisterCode, id: default, externalId: externalId, receiptNumberId: default)
        {
        }

        public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, ReceiptNumberId receiptNumberId)
            : this(cashRegisterCode: cashRegisterCode, id: default, externalId: default, receiptNumberId: receiptNumberId)
        {
        }

        public SingleReceiptRegistrationFilter(
            ORPCode cashRegisterCode,
            Optional<System.Guid> id,
            Optional<Identifier> externalId,
            Optional<ReceiptNumberId> receiptNumberId)
        {
            _cashRegisterCode = cashRegisterCode;
            _id = id;
            _externalId = externalId;
            _receiptNumberId = receiptNumberId;
            // Initialize rejects invalid input, so the constructor throws even though the fields
            // were already assigned above.
            _filter = Initialize(cashRegisterCode: cashRegisterCode, id: id, externalId: externalId, receiptNumberId: receiptNumberId);
        }

        public SingleReceiptRegistrationFilter(SingleReceiptRegistrationFilter filter)
        {
            if (filter is null)
            {
                throw new System.ArgumentNullException(nameof(filter));
            }
            _cashRegisterCode = filter.CashRegisterCode;
            _id = filter.Id;
            _externalId = filter.ExternalId;
            _receiptNumberId = filter.ReceiptNumberId;
            // Only the built filter is deep-cloned here. The code and optional keys are assigned
            // as they are.
            _filter = filter._filter.DeepClone();
        }

        public ORPCode CashRegisterCode => _cashRegisterCode;

        public Optional<System.Guid> Id => _id;

        public Optional<Identifier> ExternalId => _externalId;

        public Optional<ReceiptNumberId> ReceiptNumberId => _receiptNumberId;

        public override int GetHashCode()
        {
            return HashCode.Combine(CashRegisterCode, Id, ExternalId, ReceiptNumberId);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SingleReceiptRegistrationFilter);
        }

        public bool Equals(SingleReceiptRegistrationFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(SingleReceiptRegistrationFilter first, SingleReceiptRegistrationFilter second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }
            if (first is null || second is null)
            {
                return false;
            }
            // Two filters are equal when the code and all three optional keys match. This holds
            // even if the filters were made through different constructors.
            return first.CashRegisterCode == second.CashRegisterCode &&
                   first.Id == second.Id &&
                   first.ExternalId == second.ExternalId &&
                   first.ReceiptNumberId == second.ReceiptNumberId;
        }

        /// <summary>
        /// Turns a full receipt id into a lookup by its register code and its year, month and
        /// number.
        /// </summary>
        public static SingleReceiptRegistrationFilter Create(ReceiptId receiptId)
        {
            if (receiptId == null)
            {
                throw new S::ArgumentNullException(nameof(receiptId));
            }

            var receiptNumberId = receiptId.ToReceiptNumberId();
            return new SingleReceiptRegistrationFilter(cashRegisterCode: receiptId.CashRegisterCode, receiptNumberId: receiptNumberId);
        }

        public RegistrationFilter ToRegistrationFilter()
        {
            return _filter.ToRegistrationFilter();
        }

        public SingleReceiptRegistrationFilter DeepClone()
        {
            return new SingleReceiptRegistrationFilter(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        static ReceiptRegistrationFilter Initialize(
            ORPCode cashRegisterCode,
            Optional<System.Guid> id,
            Optional<Identifier> externalId,
            Optional<ReceiptNumberId> receiptNumberId)
        {
            var filter = new ReceiptRegistrationFilter();

            // At least one key must pass HasNonDefaultValue, or construction fails.
            if (!id.HasNonDefaultValue() && !externalId.HasNonDefaultValue() && (!receiptNumberId.HasNonDefaultValue()))
            {
                throw new S::ArgumentException(nameof(id));
            }

            // The code is checked only after the key check, so a call with no keys and a null code
            // throws ArgumentException, not ArgumentNullException.
            filter.CashRegisterCode = cashRegisterCode ?? throw new System.ArgumentNullException(nameof(cashRegisterCode));
            // Keys are not exclusive. Every key that passes HasNonDefaultValue is applied to the
            // same filter, narrowing it further.
            if (id.HasNonDefaultValue())
            {
                filter.Id = id.Value;
            }
            if (externalId.HasNonDefaultValue())
            {
                filter.ExternalId = (Identifier)externalId;
            }

            if (receiptNumberId.HasNonDefaultValue())
            {
                // A receipt number id maps to the whole month plus the range of just its number.
                // For example, month 3, number 42 gives the range for month 3 of that year
                // and receipt number 42.
                filter.Date = DateTimeOffsetRange.CreateMonthRange(receiptNumberId.Value.Year, receiptNumberId.Value.Month);
                filter.ReceiptNumber = ReceiptNumberRange.Create(receiptNumberId.Value.Number);
            }
            return filter;
        }

        public override string ToString()
        {
            var values = new C::List<string>
            {
                $"{nameof(CashRegisterCode)}:{CashRegisterCode}",
            };

            // ToString tests HasValue, not HasNonDefaultValue. A key set to its default is
            // therefore listed even though Initialize skipped it, for example
            // "CashRegisterCode:X,Id:…".
            if (Id.HasValue)
            {
                values.Add($"{nameof(Id)}:{Id.Value}");
            }
            if (ExternalId.HasValue)
            {
                values.Add($"{nameof(ExternalId)}:{ExternalId.Value}");
            }
            if (ReceiptNumberId.HasValue)
            {
                values.Add($"{nameof(ReceiptNumberId)}:{ReceiptNumberId.Value}");
            }

            return string.Join(",", values);
        }
    }
}
