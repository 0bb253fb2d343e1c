/*
 * Creates receipt and location registration requests bound to one service Uri and one timeout. The
 * Uri comes from the configuration's environment through ToServiceUri, so an environment that has
 * no mapping throws during construction. The message version is created once and exposed only
 * internally.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using WellaLioClient.DTOs;
using JetBrains.Annotations;
using FaultDetails;
using static Text.StringTable;

namespace WellaLioClient
{
    public sealed class FluentClient
    {
        private int timeout;
        private readonly Uri uri;
        private readonly MessageVersion messageVersion;

        public FluentClient()
          : this(Configuration.CreateDefault())
        {
        }

        public FluentClient([NotNull]Configuration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(GetString38());
            }

            this.messageVersion = MessageVersionProvider.Create();

            this.uri = configuration.Environment.ToServiceUri();
            // When the configuration gives no timeout, 2000 is used. Either value goes through the
            // Timeout setter, so it is validated the same way as later assignments.
            this.Timeout = configuration.Timeout ?? 2000;
        }

        public Uri Uri => this.uri;

        public int Timeout
        {
            get => this.timeout;
            set
            {
                Validation.ValidateYear(value);
                this.timeout = value;
            }
        }

        internal MessageVersion GetMessageVersion() => this.messageVersion;

        /// <summary>
        /// The timeout is copied when the request is created. Changing the client's Timeout
        /// afterwards does not affect requests already made.
        /// </summary>
        public GarleLiaRegisterReceiptRequest CreateRequest(RegisterReceiptRequest receipt, X509Certificate2 certificate) =>
          new GarleLiaRegisterReceiptRequest(this.Uri, receipt, certificate) { Timeout = this.Timeout };

        public GarleLiaRegisterLocationRequest CreateRequest(RegisterLocationRequest location, X509Certificate2 certificate) =>
          new GarleLiaRegisterLocationRequest(this.Uri, location, certificate) { Timeout = this.Timeout };
    }
}
