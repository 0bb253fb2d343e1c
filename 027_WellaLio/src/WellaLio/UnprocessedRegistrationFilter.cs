/*
 * Wraps a RegistrationFilter whose process status is fixed to Unprocessed. Every exposed property
 * except the status forwards to a private copy. ToRegistrationFilter hands out deep clones, so
 * callers cannot change the status of the wrapped copy. Equality and the hash code delegate to the
 * wrapped filter.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
namespace WellaLio
{
    using System;
    using Messages;

    public sealed class UnprocessedRegistrationFilter : IEquatable<UnprocessedRegistrationFilter>, IDeepCloneable<UnprocessedRegistrationFilter>
    {
        readonly RegistrationFilter _filter;

        public UnprocessedRegistrationFilter()
            : this(new RegistrationFilter())
        {
        }

        public UnprocessedRegistrationFilter(UnprocessedRegistrationFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }
            // The source already holds the Unprocessed status, so this copy needs no status check.
            _filter = filter._filter.DeepClone();
        }

        public UnprocessedRegistrationFilter(RegistrationFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // A null status or Unprocessed is accepted, and any other status throws.
            if (filter.ProcessStatus is object &&
                filter.ProcessStatus != RegistrationRecordProcessStatus.Unprocessed)
            {
                throw new ArgumentException(message: Strings.Ru(), paramName: nameof(filter));
            }
            // The caller's filter is cloned before the status is forced, so the argument itself is
            // never modified.
            _filter = filter.DeepClone();
            _filter.ProcessStatus = RegistrationRecordProcessStatus.Unprocessed;
        }

        public RegistrationType? Type
        {
            get => _filter.Type;
            set => _filter.Type = value;
        }

        public Guid? Id
        {
            get => _filter.Id;
            set => _filter.Id = value;
        }

        public Identifier ExternalId
        {
            get => _filter.ExternalId;
            set => _filter.ExternalId = value;
        }

        public ORPCode CashRegisterCode
        {
            get => _filter.CashRegisterCode;
            set => _filter.CashRegisterCode = value;
        }

        public ReceiptNumberRange ReceiptNumber
        {
            get => _filter.ReceiptNumber;
            set => _filter.ReceiptNumber = value;
        }

        public DateTimeOffsetRange Date
        {
            get => _filter.Date;
            set => _filter.Date = value;
        }

        public RegistrationFilter ToRegistrationFilter()
        {
            // A clone is returned so that edits by the caller, including to ProcessStatus, never
            // reach this wrapper.
            return _filter.DeepClone();
        }

        public override int GetHashCode()
        {
            return _filter.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as UnprocessedRegistrationFilter);
        }

        public bool Equals(UnprocessedRegistrationFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(UnprocessedRegistrationFilter first, UnprocessedRegistrationFilter second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }
            if (first is null || second is null)
            {
                return false;
            }
            return first._filter.Equals(second._filter);
        }

        public UnprocessedRegistrationFilter DeepClone()
        {
            // The clone passes through the RegistrationFilter constructor, which repeats the
            // status check and clones once more.
            return new UnprocessedRegistrationFilter(_filter.DeepClone());
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
