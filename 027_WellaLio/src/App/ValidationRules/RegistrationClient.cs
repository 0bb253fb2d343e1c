/*
 * Exposes fiscal registration through an inner ReceiptClient. Each register call rejects a null
 * request, maps it to a client DTO through GarleLiaMappingExtensions, asks the client to build a
 * call from that DTO and the signing certificate, and wraps the call in an operation object.
 * Environment and RequestTimeout read straight through to the same client instance.
 */
using Assertions;
using CollectionExtensions;
using GarleLia.Results;
using Logger = Microsoft.Extensions.Logging.ILogger;
using LoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;
using Messages;
using WellaLioClient.DTOs;
using WellaLio;
using System;
using LoggerFactoryExtensions = Microsoft.Extensions.Logging.LoggerFactoryExtensions;
using Utilities;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Configuration;

namespace App.ValidationRules
{
    internal sealed class RegistrationClient : IFiscalClient
    {
        readonly ReceiptClient client;
        readonly Logger logger;

        public GarleLiaEnvironment? Environment
        {
            get
            {
                // The client's endpoint kind is optional, so a missing kind yields a null
                // environment rather than a default one.
                EndpointKind? kind = client .Environment;
                if (!kind.HasValue)
                {
                    return null;
                }

                return EnvironmentExtensions.ToEnvironment(kind.GetValueOrDefault());
            }
        }

        public int RequestTimeout => client .Timeout;

        /// <summary>
        /// Delegates to the two-argument constructor with ReceiptClientOptions.CreateDefault(), so
        /// both constructors build the client and logger the same way.
        /// </summary>
        public RegistrationClient(LoggerFactory s) : this(ReceiptClientOptions.CreateDefault(), s)
        {
        }

        public RegistrationClient(ReceiptClientOptions s, LoggerFactory u)
        {
            client = new ReceiptClient(s);
            logger = LoggerFactoryExtensions.CreateLogger<RegistrationClient>(u);
        }

        /// <summary>
        /// Only the request is null-checked here; the certificate u goes to
        /// CreateRegisterReceiptCall as given.
        /// </summary>
        public IOperation<ReceiptRegistrationResult> RegisterReceipt(ReceiptRegistrationRequest s, SigningCertificate u)
        {
            if (s == null)
            {
                throw new ArgumentNullException(Strings.Ds());
            }

            WellaLioClient.DTOs.RegisterReceiptRequest v = GarleLiaMappingExtensions .ToRegisterReceiptRequestDto(s);
            return new
                ReceiptRegistrationOperation(client .CreateRegisterReceiptCall(v,
                           u));
        }

        /// <summary>
        /// This overload is chosen by the request's type and follows the receipt path, using the
        /// location mapping and call instead.
        /// </summary>
        public IOperation<LocationRegistrationResult> RegisterReceipt(LocationRegistrationRequest s, SigningCertificate u)
        {
            if (s == null)
            {
                throw new ArgumentNullException(Strings.qx());
            }

            WellaLioClient.DTOs.RegisterLocationRequest v = GarleLiaMappingExtensions .ToRegisterLocationRequestDto(s);
            return new LocationRegistrationOperation(client .CreateRegisterLocationCall(v,
                                  u));
        }
    }
}
