/*
 * Restricts a general registration filter to receipts. It owns a private RegistrationFilter whose
 * Type is always Receipt and exposes the other criteria as pass-through properties. Every
 * constructor deep-clones its input, and ToRegistrationFilter deep-clones on the way out. As a
 * result, callers never hold a reference to the wrapped filter and have no way to change its Type.
 * Equality, hashing and cloning all delegate to the wrapped filter.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class ReceiptRegistrationFilter : IEquatable<ReceiptRegistrationFilter>, IDeepCloneable<ReceiptRegistrationFilter>, IDeepCloneable
    {
        private readonly RegistrationFilter filter;

        public ReceiptRegistrationFilter()
            : this(new RegistrationFilter())
        {
        }

        public ReceiptRegistrationFilter(ReceiptRegistrationFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // The source's wrapped filter already has Type Receipt, so cloning it without the
            // checks of the other constructor keeps that invariant.
            this.filter = filter.filter.DeepClone();
        }

        public ReceiptRegistrationFilter(RegistrationFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // A null Type is accepted and then set to Receipt. Only an explicit other type is
            // rejected; for example, a filter with Type Location throws ArgumentException.
            if (filter.Type.HasValue && filter.Type.Value != RegistrationType.Receipt)
            {
                throw new ArgumentException($"Invalid value of {nameof(filter.Type)}.", nameof(filter));
            }

            // Cloning before Type is assigned leaves the caller's object untouched, including a
            // null Type.
            this.filter = filter.DeepClone();
            this.filter.Type = RegistrationType.Receipt;
        }

        /// <summary>
        /// Setters write straight into the wrapped filter, so changing any criterion also changes
        /// the results of GetHashCode and Equals.
        /// </summary>
        public Guid? Id
        {
            get
            {
                return filter.Id;
            }
            set
            {
                filter.Id = value;
            }
        }

        public Identifier ExternalId
        {
            get
            {
                return filter.ExternalId;
            }
            set
            {
                filter.ExternalId = value;
            }
        }

        public DateTimeOffsetRange Date
        {
            get
            {
                return filter.Date;
            }
            set
            {
                filter.Date = value;
            }
        }

        public ORPCode CashRegisterCode
        {
            get
            {
                return filter.CashRegisterCode;
            }
            set
            {
                filter.CashRegisterCode = value;
            }
        }

        public ReceiptNumberRange ReceiptNumber
        {
            get
            {
                return filter.ReceiptNumber;
            }
            set
            {
                filter.ReceiptNumber = value;
            }
        }

        public RegistrationRecordProcessStatus? ProcessStatus
        {
            get
            {
                return filter.ProcessStatus;
            }
            set
            {
                filter.ProcessStatus = value;
            }
        }

        public RegistrationFilter ToRegistrationFilter()
        {
            // Returns a copy, so the caller may edit it, Type included, without affecting this
            // filter.
            return filter.DeepClone();
        }

        public override int GetHashCode()
        {
            return filter.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ReceiptRegistrationFilter);
        }

        public bool Equals(ReceiptRegistrationFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(ReceiptRegistrationFilter first, ReceiptRegistrationFilter second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null ||
                second is null)
            {
                return false;
            }

            return first.filter.Equals(second.filter);
        }

        public ReceiptRegistrationFilter DeepClone()
        {
            // Passes the wrapped RegistrationFilter to the validating constructor, which clones it
            // again and sets Type to Receipt again.
            return new ReceiptRegistrationFilter(filter);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
