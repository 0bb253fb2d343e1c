/*
 * Captures an immutable snapshot of a registration request's identifying values. These are its
 * type, ids, UUIDs, creation date, cash register code, optional receipt number and sending count.
 * The snapshot comes either from a stored record pointer context or from a receipt or location
 * request. For requests, a private constructor copies the shared header and data fields, then the
 * public-facing one sets the type, and for receipts the receipt number. Equality and hashing
 * compare all nine values, so two snapshots match only when every field, including the attempt
 * count, is the same.
 */
using System;
using Adapters;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public sealed class RegisterTokenRequestContext
    {
        #region Fields

        private readonly RegistrationType _type;
        private readonly Guid _id;
        private readonly ID _externalId;
        private readonly Guid _uuid;
        private readonly Guid _originUUID;
        private readonly DateTimeOffset _createDate;
        private readonly ORPCode _cashRegisterCode;
        private readonly ReceiptNumber? _receiptNumber;
        private readonly uint _sendingCount;

        #endregion

        /// <summary>
        /// Copies every field, including type and receipt number, straight from the record pointer
        /// context.
        /// </summary>
        internal RegisterTokenRequestContext(IRegistrationRequestRecordPointerContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            _type = context.Type;
            _id = context.Id;
            _externalId = context.ExternalId;
            _uuid = context.UUID;
            _originUUID = context.OriginUUID;
            _createDate = context.CreateDate;
            _cashRegisterCode = context.CashRegisterCode;
            _receiptNumber = context.ReceiptNumber;
            _sendingCount = context.SendingCount;
        }

        /// <summary>
        /// The chained private constructor runs first and fills the shared fields. This body then
        /// adds the type and receipt number, which readonly fields allow inside a constructor.
        /// </summary>
        internal RegisterTokenRequestContext(ReceiptRegistrationRequest request)
            : this(request as RegistrationRequest)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            _type = RegistrationType.Receipt;
            // Only receipt requests set a receipt number; location requests leave it as null.
            _receiptNumber = request.Data.ReceiptNumber;
        }

        internal RegisterTokenRequestContext(LocationRegistrationRequest request)
            : this(request as RegistrationRequest)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            _type = RegistrationType.Location;
        }

        /// <summary>
        /// Reads the shared values from the request's Header and Data parts; type and receipt
        /// number are left for the calling constructor.
        /// </summary>
        private RegisterTokenRequestContext(RegistrationRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            _id = request.Id;
            _externalId = request.ExternalId;
            _uuid = request.Header.UUID;
            _originUUID = request.Header.OriginUUID;
            _createDate = request.Header.RequestDate;
            _cashRegisterCode = request.Data.CashRegisterCode;
            _sendingCount = request.Header.SendingCount;
        }

        /// <summary>
        /// Gets a type of registration request.
        /// </summary>
        public RegistrationType Type => _type;

        /// <summary>
        /// Gets a unique identifier of registration.
        /// </summary>
        public Guid Id => _id;

        public ID ExternalId => _externalId;

        /// <summary>
        /// Gets a UUID.
        /// </summary>
        public Guid UUID => _uuid;

        public Guid OriginUUID => _originUUID;

        /// <summary>
        /// Gets a document issue date.
        /// </summary>
        public DateTimeOffset CreateDate => _createDate;

        /// <summary>
        /// Gets an ID of the cash register.
        /// </summary>
        public ORPCode CashRegisterCode => _cashRegisterCode;

        public ReceiptNumber? ReceiptNumber => _receiptNumber;

        /// <summary>
        /// Gets count of attempts.
        /// </summary>
        public uint SendingCount => _sendingCount;

        #region Equality implementation

        /// <summary>
        /// Mixes the same nine properties that Equals compares, so instances that are equal also
        /// produce equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return new HashCodeBuilder()
                .MixAll(new object[]
                {
                    Type,
                    Id,
                    ExternalId,
                    UUID,
                    OriginUUID,
                    CreateDate,
                    CashRegisterCode,
                    ReceiptNumber,
                    SendingCount
                })
                .ToHashCode();
        }

        /// <summary>
        /// A non-null argument of another type becomes null through the as cast and compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as RegisterTokenRequestContext);
        }

        public bool Equals(RegisterTokenRequestContext other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Two nulls, or the same reference, count as equal; exactly one null is unequal. Otherwise
        /// all nine properties must match. For example, snapshots of the same request with
        /// SendingCount 1 and 2 are unequal, and two null receipt numbers compare equal under
        /// nullable ==.
        /// </summary>
        public static bool Equals(RegisterTokenRequestContext first, RegisterTokenRequestContext second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return first.Type == second.Type && first.Id == second.Id && first.ExternalId == second.ExternalId && first.UUID == second.UUID && first.OriginUUID == second.OriginUUID && first.CreateDate == second.CreateDate && first.CashRegisterCode == second.CashRegisterCode && first.ReceiptNumber == second.ReceiptNumber && first.SendingCount == second.SendingCount;
        }

        #endregion
    }
}
