/*
 * Base storage form for registration request headers. It copies the request date, software id and
 * sending count, and stores both UUIDs as text.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal abstract class RegistrationRequestHeaderDTO
    {
        public RegistrationRequestHeaderDTO()
        {
            
        }

        /// <summary>
        /// Protected, so only derived header DTOs can build from a model; it chains to the
        /// parameterless constructor first.
        /// </summary>
        protected RegistrationRequestHeaderDTO(
            RegistrationRequestHeader model)
            : this()
        {
            if (model == default(RegistrationRequestHeader))
            {
                throw new ArgumentNullException(nameof(model));
            }

            RequestDate = model.RequestDate;
            SWID = model.SWID;
            SendingCount = model.SendingCount;
            // The Guids are kept as their string form; no method in this class parses them back.
            OriginUUID = model.OriginUUID.ToString();
            UUID = model.UUID.ToString();
        }

        public DateTimeOffset RequestDate { get; set; }

        public string SWID { get; set; }

        public uint SendingCount { get; set; }

        public string OriginUUID { get; set; }

        public string UUID { get; set; }
    }
}
