using System;

namespace WellaLio.Core.Services
{
    using Data;
    using Data.Records;

    /// <summary>
    /// Common data exchange between garleLia website and client application.
    /// </summary>
    public abstract class RegistrationExchange
    {
        /// <summary>
        /// Set only in the constructors, so derived types can rely on the record types their own
        /// constructors accepted.
        /// </summary>
        private readonly RegistrationRequestRecord requestRecord;
        private readonly RegistrationResponseRecord responseRecord;

        /// <summary>
        /// Creates register result from data contained in this exchange.
        /// </summary>
        public abstract RegisterResult CreateRegisterResult();

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="requestRecord">a registration request record</param>
        /// <exception cref="ArgumentNullException">
        /// - if <paramref name="requestRecord"/> is null.</exception>
        protected RegistrationExchange(RegistrationRequestRecord requestRecord)
        {
            // Every exchange needs a request, so a null one fails here instead of later when a
            // result is created.
            this.requestRecord = requestRecord ?? throw new ArgumentNullException(nameof(requestRecord));
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="requestRecord">a registration request record</param>
        /// <param name="responseRecord">a registration response record</param>
        /// <exception cref="ArgumentNullException">
        /// - if <paramref name="requestRecord"/> is null.</exception>
        protected RegistrationExchange(RegistrationRequestRecord requestRecord, RegistrationResponseRecord responseRecord)
            : this(requestRecord)
        {
            // Not checked for null, so ResponseRecord may return null and results built from this
            // exchange must allow for that.
            this.responseRecord = responseRecord;
        }

        public RegistrationRequestRecord RequestRecord => requestRecord;
        public RegistrationResponseRecord ResponseRecord => responseRecord;
    }

    public sealed class ReceiptRegistrationExchange : RegistrationExchange
    {
        public ReceiptRegistrationExchange(ReceiptRegistrationRequestRecord requestRecord, ReceiptRegistrationResponseRecord responseRecord)
            : base(requestRecord, responseRecord) {
        }
        /// <summary>
        /// This cast cannot fail because the only constructor accepts just this request type.
        /// </summary>
        public new ReceiptRegistrationRequestRecord RequestRecord => (ReceiptRegistrationRequestRecord)base.RequestRecord;
        /// <summary>
        /// A null response casts to null without throwing.
        /// </summary>
        public new ReceiptRegistrationResponseRecord ResponseRecord => (ReceiptRegistrationResponseRecord)base.ResponseRecord;

        /// <inheritdoc/>
        public override RegisterResult CreateRegisterResult()
            => CreateRegisterReceiptResult();

        /// <summary>
        /// Creates <see cref="RegisterReceiptResult"/> instance from the current exchange
        /// and returns it.
        /// </summary>
        public RegisterReceiptResult CreateRegisterReceiptResult()
            => RegisterReceiptResult.Create(this);
    }

    public sealed class LocationRegistrationExchange : RegistrationExchange
    {
        public LocationRegistrationExchange(LocationRegistrationRequestRecord requestRecord, LocationRegistrationResponseRecord responseRecord)
            : base(requestRecord, responseRecord) { }

        /// <summary>
        /// The constructor fixes both record types, so these casts succeed just as they do for
        /// receipts.
        /// </summary>
        public new LocationRegistrationRequestRecord RequestRecord => (LocationRegistrationRequestRecord)base.RequestRecord;
        public new LocationRegistrationResponseRecord ResponseRecord => (LocationRegistrationResponseRecord)base.ResponseRecord;

        /// <inheritdoc/>
        public override RegisterResult CreateRegisterResult()
            => RegisterLocationResult.Create(this);
    }
}
