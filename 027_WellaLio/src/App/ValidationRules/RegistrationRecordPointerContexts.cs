/*
 * Captures the identifying fields of registration requests and responses into immutable context
 * objects, for receipt and location registrations alike. Each class has one constructor per
 * concrete record or exchange kind, which reads the values once into readonly fields. Each class
 * also has a static factory that picks the constructor by runtime type and rejects any other
 * subclass. The request context keeps the request's UUID, and the response context keeps the UUID
 * of the request it answers, so the two can be matched by comparing those values.
 */
using System;

using WellaLio;
using WellaLio.Core.Data;

namespace App.ValidationRules
{

    /// <summary>
    /// Type tells which constructor filled the instance; ReceiptNumber is set only for receipt
    /// requests.
    /// </summary>
    internal class RegistrationRequestRecordPointerContext : IRegistrationRequestRecordPointerContext
    {
        private readonly RegistrationType type;

        private readonly Guid id;

        private readonly WellaLio.Core.Data.ID externalId;

        private readonly Guid uuid;

        private readonly Guid originUuid;

        private readonly DateTimeOffset createDate;

        private readonly ORPCode cashRegisterCode;

        /// <summary>
        /// Stays null for location requests, since only the receipt constructor assigns it.
        /// </summary>
        private readonly ReceiptNumber? receiptNumber;

        private readonly uint sendingCount;


        /// <summary>
        /// Reads identifiers from the request header and business values from the request data; a
        /// null record throws ArgumentNullException before any field is set.
        /// </summary>
        public RegistrationRequestRecordPointerContext(ReceiptRegistrationRequestRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(Messages.Strings.nS());
            }

            type = RegistrationType.Receipt;
            id = record.Request.Id;
            externalId = record.Request.ExternalId;
            this.uuid = record.Request.Header.UUID;
            this.originUuid = record.Request.Header.OriginUUID;
            createDate = record.Request.Data.CreateDate;
            cashRegisterCode = record.Request.Data.CashRegisterCode;
            receiptNumber = record.Request.Data.ReceiptNumber;
            sendingCount = record.Request.Header.SendingCount;
        }
        /// <summary>
        /// Same mapping as the receipt constructor except the receipt number, which is left at its
        /// default null.
        /// </summary>
        public RegistrationRequestRecordPointerContext(LocationRegistrationRequestRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(Messages.Strings.nS());
            }

            type = RegistrationType.Location;
            id = record.Request.Id;
            externalId = record.Request.ExternalId;
            this.uuid = record.Request.Header.UUID;
            this.originUuid = record.Request.Header.OriginUUID;
            createDate = record.Request.Data.CreateDate;
            cashRegisterCode = record.Request.Data.CashRegisterCode;
            sendingCount = record.Request.Header.SendingCount;
        }

        public RegistrationType Type
        {
            get
            {
                return type;
            }
        }

        public Guid Id
        {
            get
            {
                return id;
            }
        }

        public WellaLio.Core.Data.ID ExternalId
        {
            get
            {
                return externalId;
            }
        }

        public Guid UUID
        {
            get
            {
                return this.uuid;
            }
        }

        public Guid OriginUUID
        {
            get
            {
                return this.originUuid;
            }
        }

        public DateTimeOffset CreateDate
        {
            get
            {
                return createDate;
            }
        }

        public ORPCode CashRegisterCode
        {
            get
            {
                return cashRegisterCode;
            }
        }

        public ReceiptNumber? ReceiptNumber
        {
            get
            {
                return receiptNumber;
            }
        }

        public uint SendingCount
        {
            get
            {
                return sendingCount;
            }
        }

        /// <summary>
        /// Tries the receipt kind first, then the location kind; because each constructor fixes
        /// Type, the returned context's Type matches the record's runtime class. A null record
        /// throws ArgumentNullException and any other subclass throws ArgumentOutOfRangeException.
        /// </summary>
        public static RegistrationRequestRecordPointerContext FromRecord(RegistrationRequestRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(Messages.Strings.nS());
            }

            ReceiptRegistrationRequestRecord receiptRecord = record as ReceiptRegistrationRequestRecord;
            if (receiptRecord != null)
            {
                return new RegistrationRequestRecordPointerContext(receiptRecord);
            }

            LocationRegistrationRequestRecord locationRecord = record as LocationRegistrationRequestRecord;
            if (locationRecord != null)
            {
                return new RegistrationRequestRecordPointerContext(locationRecord);
            }

            throw new ArgumentOutOfRangeException(Messages.Strings.nS());
        }

    }

    /// <summary>
    /// Response-side snapshot holding the registration kind, the UUID of the answered request, the
    /// response record's creation time and whether the response reported success.
    /// </summary>
    internal class RegistrationResponseRecordPointerContext : IRegistrationResponseRecordPointerContext
    {
        private readonly RegistrationType type;

        /// <summary>
        /// Read from the request carried inside the response record rather than from the exchange's
        /// request record.
        /// </summary>
        private readonly Guid requestUuid;

        private readonly DateTimeOffset createDate;

        /// <summary>
        /// Mirrors Response.IsSuccessful; false means a response is present but did not report
        /// success, which differs from having no response context at all.
        /// </summary>
        private readonly bool isProcessed;


        /// <summary>
        /// Requires a present response record and throws ArgumentException otherwise; FromExchange
        /// checks this first and returns null instead, so only direct callers see the exception.
        /// </summary>
        public RegistrationResponseRecordPointerContext(ReceiptRegistrationRecordExchange exchange)
        {
            if (exchange == null)
            {
                throw new ArgumentNullException(Messages.Strings.Rv());
            }

            if (exchange.ResponseRecord == null)
            {
                throw new ArgumentException(Messages.Strings.Vs(), Messages.Strings.Rv());
            }

            type = RegistrationType.Receipt;
            requestUuid = exchange.ResponseRecord.Request.UUID;
            createDate = exchange.ResponseRecord.CreateDate;
            isProcessed = exchange.ResponseRecord.Response.IsSuccessful;
        }
        /// <summary>
        /// Location counterpart of the receipt constructor, with the same checks and the same field
        /// mapping.
        /// </summary>
        public RegistrationResponseRecordPointerContext(LocationRegistrationRecordExchange exchange)
        {
            if (exchange == null)
            {
                throw new ArgumentNullException(Messages.Strings.Rv());
            }

            if (exchange.ResponseRecord == null)
            {
                throw new ArgumentException(Messages.Strings.Vs(), Messages.Strings.Rv());
            }

            type = RegistrationType.Location;
            requestUuid = exchange.ResponseRecord.Request.UUID;
            createDate = exchange.ResponseRecord.CreateDate;
            isProcessed = exchange.ResponseRecord.Response.IsSuccessful;
        }

        public RegistrationType Type
        {
            get
            {
                return type;
            }
        }

        public Guid RequestUUID
        {
            get
            {
                return requestUuid;
            }
        }

        public DateTimeOffset CreateDate
        {
            get
            {
                return createDate;
            }
        }

        public bool IsProcessed
        {
            get
            {
                return isProcessed;
            }
        }

        /// <summary>
        /// Dispatches on the exchange's runtime class before looking at the response, so an unknown
        /// exchange subclass throws ArgumentOutOfRangeException even when it has no response. For a
        /// known kind with no response record the result is null rather than an exception.
        /// RegistrationResponseRecordPointer treats that null as no response yet.
        /// </summary>
        public static RegistrationResponseRecordPointerContext? FromExchange(RegistrationRecordExchange exchange)
        {
            if (exchange == null)
            {
                throw new ArgumentNullException(Messages.Strings.Rv());
            }

            ReceiptRegistrationRecordExchange receiptExchange = exchange as ReceiptRegistrationRecordExchange;
            if (receiptExchange != null)
            {
                if (receiptExchange.ResponseRecord == null)
                {
                    return null;
                }

                return new RegistrationResponseRecordPointerContext(receiptExchange);
            }

            LocationRegistrationRecordExchange locationExchange = exchange as LocationRegistrationRecordExchange;
            if (locationExchange != null)
            {
                if(locationExchange.ResponseRecord == null)
                {
                    return null;
                }

                return new RegistrationResponseRecordPointerContext(locationExchange);
            }

            throw new ArgumentOutOfRangeException(Messages.Strings.Rv());
        }
    }

}
