/*
 * Pairs a stored registration request record with an optional response record and turns the pair
 * into a register result or a registration exchange. The abstract base holds both records. The
 * receipt and location subclasses take typed records and re-expose them through new properties
 * that cast the base values. Each subclass also builds its matching result and exchange types.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Services
{
    public abstract class RegistrationRecordExchange
    {
        private readonly RegistrationRequestRecord m_requestRecord;
        private readonly RegistrationResponseRecord m_responseRecord;

        public abstract RegisterResult CreateRegisterResult();

        public abstract RegistrationExchange CreateRegistrationExchange();

        protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord)
        {
            // The request record is required, and a null request throws ArgumentNullException; the
            // response record may stay null.
            m_requestRecord = requestRecord ?? throw new ArgumentNullException(nameof(requestRecord));
        }

        protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord, RegistrationResponseRecord responseRecord) : this(requestRecord)
        {
            m_responseRecord = responseRecord;
        }

        public RegistrationRequestRecord RequestRecord => m_requestRecord;

        public RegistrationResponseRecord ResponseRecord => m_responseRecord;
    }

    public sealed class ReceiptRegistrationRecordExchange : RegistrationRecordExchange
    {
        public ReceiptRegistrationRecordExchange(ReceiptRegistrationRequestRecord requestRecord, ReceiptRegistrationResponseRecord responseRecord) : base(requestRecord, responseRecord)
        {
        }

        /// <summary>
        /// These casts cannot fail, because the only constructor takes receipt-typed records; a
        /// null response record casts to null.
        /// </summary>
        public new ReceiptRegistrationRequestRecord RequestRecord => (ReceiptRegistrationRequestRecord)base.RequestRecord;

        public new ReceiptRegistrationResponseRecord ResponseRecord => (ReceiptRegistrationResponseRecord)base.ResponseRecord;

        public override RegisterResult CreateRegisterResult() => CreateRegisterReceiptResult();

        /// <summary>
        /// ResponseRecord?.Response passes null as the response when no response record is stored.
        /// </summary>
        public override RegistrationExchange CreateRegistrationExchange() => new ReceiptRegistrationExchange(RequestRecord.Request, ResponseRecord?.Response);

        public RegisterReceiptResult CreateRegisterReceiptResult() => RegisterReceiptResult.Create(this);
    }

    public sealed class LocationRegistrationRecordExchange : RegistrationRecordExchange
    {
        public LocationRegistrationRecordExchange(LocationRegistrationRequestRecord requestRecord, LocationRegistrationResponseRecord responseRecord) : base(requestRecord, responseRecord)
        {
        }

        public new LocationRegistrationRequestRecord RequestRecord => (LocationRegistrationRequestRecord)base.RequestRecord;

        public new LocationRegistrationResponseRecord ResponseRecord => (LocationRegistrationResponseRecord)base.ResponseRecord;

        /// <summary>
        /// Unlike the receipt variant, the location result is built inline, with no typed helper
        /// method.
        /// </summary>
        public override RegisterResult CreateRegisterResult() => RegisterLocationResult.Create(this);

        public override RegistrationExchange CreateRegistrationExchange() => new LocationRegistrationExchange(RequestRecord.Request, ResponseRecord?.Response);
    }
}
