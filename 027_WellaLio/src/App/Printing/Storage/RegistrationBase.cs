/*
 * Holds the identifiers shared by registrations and checks them in two ways. ValidateAgainst
 * compares a stored entry header with values derived from this object and throws on the first
 * mismatch. IsSameAs compares two registrations field by field. Both also apply DocumentRecord's
 * checks: ValidateAgainst runs them first, and IsSameAs runs them last.
 */
using System;
using CashRegister;
using CollectionExtensions;
using Commands;
using Exchange;
using Messages;
using WellaLio;
using BlockStorage;

namespace App.Printing.Storage
{
    internal abstract class RegistrationBase : DocumentRecord
    {
        string cashRegisterCode;

        string uuid;

        string internalId;

        string externalId;

        string originUuid;

        uint sendingCount;

        ResponseBase response;

        public string CashRegisterCode
        {
            get => cashRegisterCode;
            set => cashRegisterCode = value;
        }

        public string UUID
        {
            get => uuid;
            set => uuid = value;
        }

        public string InternalId
        {
            get => internalId;
            set => internalId = value;
        }

        public string ExternalId
        {
            get => externalId;
            set => externalId = value;
        }

        public string OriginUUID
        {
            get => originUuid;
            set => originUuid = value;
        }

        public uint SendingCount
        {
            get => sendingCount;
            set => sendingCount = value;
        }

        public ResponseBase Response
        {
            get => response;
            set => response = value;
        }

        public override void ValidateAgainst(EntryHeader u)
        {
            // The base check runs first, so a wrong entry type is reported before any identifier
            // mismatch.
            base.ValidateAgainst(u);
            // A header without a cash register code skips this check; otherwise the string code is
            // converted to ORPCode before the comparison.
            if (u.CashRegisterCode != null && u.CashRegisterCode != (ORPCode)CashRegisterCode)
            {
                throw new InvalidOperationException(Strings.GetTableString2588());
            }

            System.Nullable<System.Guid> x = u.UUID;
            System.Guid y = ModelExtensions.GetRequestUuid(this);
            // A header with no UUID counts as a mismatch, just like a different one.
            if (!x.HasValue || x.GetValueOrDefault() != y)
            {
                throw new InvalidOperationException(Strings.GetTableString2666());
            }

            x = u.InternalId;
            y = ModelExtensions.GetInternalGuid(this);
            if (!x.HasValue || x.GetValueOrDefault() != y)
            {
                throw new InvalidOperationException(Strings.GetTableString2667());
            }

            if (u.ExternalId != ModelExtensions.GetExternalId(this))
            {
                throw new InvalidOperationException(Strings.GetTableString2668());
            }

            // A failed origin check throws the same message as the UUID check above.
            x = u.OriginUUID;
            y = ModelExtensions.GetOriginGuid(this);
            if (!x.HasValue || x.GetValueOrDefault() != y)
            {
                throw new InvalidOperationException(Strings.GetTableString2666());
            }

            System.Nullable<uint> aa = u.SendingCount;
            uint ab = ModelExtensions.GetSendingCount(this);
            // Passes only when the header has a sending count equal to the derived one; a missing
            // count fails.
            if (!(aa.GetValueOrDefault() == ab && aa.HasValue))
            {
                throw new InvalidOperationException(Strings.GetTableString2669());
            }
        }

        public override bool IsSameAs(StorageEntry u, bool x = false)
        {
            if (ReferenceEquals(this, u))
            {
                return true;
            }

            // Null, or any entry that is not a registration, gives false. For example, UUIDs that
            // differ only in letter case still match, but ExternalId "a1" and "A1" do not, because
            // ExternalId is compared ordinally with case.
            RegistrationBase y = u as RegistrationBase;
            return y != null
                && ORPCode.EqualityComparer.Instance.Equals(CashRegisterCode, y.CashRegisterCode)
                && StringComparer.OrdinalIgnoreCase.Equals(UUID, y.UUID)
                && StringComparer.OrdinalIgnoreCase.Equals(InternalId, y.InternalId)
                && string.Equals(ExternalId, y.ExternalId, StringComparison.Ordinal)
                && StringComparer.OrdinalIgnoreCase.Equals(OriginUUID, y.OriginUUID)
                && SendingCount == y.SendingCount && base.IsSameAs(u, x);
        }

        /// <summary>
        /// The cast leaves only the StorageEntry overload in view, so the call goes to the most
        /// derived override instead of back into this method.
        /// </summary>
        public bool IsSameAs(RegistrationBase u, bool x = false) => ((StorageEntry)this).IsSameAs(u, x);
    }
}
