/*
 * Base for the request side of a register result, holding the identifiers, date, sending count and
 * payload captured at construction. Every field is readonly, so an instance never changes after it
 * is built.
 */
using System;

namespace WellaLio.Core.Data
{
    public abstract class RegisterResultRequest
    {
        private readonly Guid _id;
        private readonly ID _externalId;
        private readonly DateTimeOffset _date;
        private readonly RegistrationRequestData _data;
        private readonly uint _sendingCount;

        /// <summary>
        /// Only data is null-checked, so an empty Guid or a zero sending count is accepted as
        /// given.
        /// </summary>
        protected RegisterResultRequest(Guid id, ID externalId, DateTimeOffset date, uint sendingCount, RegistrationRequestData data)
        {
            _id = id;
            _externalId = externalId;
            _date = date;
            _sendingCount = sendingCount;
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public Guid Id => _id;

        /// <summary>
        /// Supplemental ID
        /// A unique supplemental identification number assigned to specific
        /// records by an external application
        /// </summary>
        public ID ExternalId => _externalId;

        public DateTimeOffset Date => _date;

        public RegistrationRequestData Data => _data;

        /// <summary>
        /// The receipt subclass fills this from the request header's SendingCount.
        /// </summary>
        public uint SendingCount => _sendingCount;
    }
}
