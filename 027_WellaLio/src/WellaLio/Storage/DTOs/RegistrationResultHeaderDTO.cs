/*
 * Stores a result header, made of a processing date and two UUIDs kept as text, and parses the
 * UUIDs back when the header is rebuilt.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal sealed class RegistrationResultHeaderDTO
    {
        public RegistrationResultHeaderDTO()
        {

        }

        public RegistrationResultHeaderDTO(
            RegistrationResultHeader model)
        {
            if (model == default(RegistrationResultHeader))
            {
                throw new ArgumentNullException(nameof(model));
            }

            ProcessDate = model.ProcessDate;
            // Both Guids are stored in their standard string form, which Guid.Parse reads back.
            UUID = model.UUID.ToString();
            RequestUUID = model.RequestUUID.ToString();
        }

        public DateTimeOffset ProcessDate { get; set; }

        public string UUID { get; set; }

        public string RequestUUID { get; set; }

        /// <summary>
        /// For each UUID, null gives Guid.Empty and any other text goes to Guid.Parse; ProcessDate
        /// is passed through unchanged.
        /// </summary>
        public RegistrationResultHeader ToRegistrationResultHeader()
            => new RegistrationResultHeader(ProcessDate,
                UUID == default ? default : Guid.Parse(UUID),
                RequestUUID == default ? default : Guid.Parse(RequestUUID));
    }
}
