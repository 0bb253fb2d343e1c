/*
 * Base for registration results that pair a typed Result and Error with the raw response message.
 * Success depends only on Error being null, whatever Result holds. The response XML is both the
 * GetVersion and ToString text; instances built with the parameterless constructor have no
 * response, so on them GetVersion, and therefore ToString, throw InvalidOperationException.
 */
using System;
using System.Xml.Linq;
using App.ValidationRules;
using ChduLite.Initialization;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace GarleLia.Results
{
    internal abstract class RegistrationResultBase<T> : OperationResult<T>, IOperationResult, IVersionProvider
        where T : RegistrationResult
    {
        private readonly WellaLioClient.GarleLiaResponseMessage? _xResponse;

        protected RegistrationResultBase() : base()
        {
        }

        protected RegistrationResultBase(WellaLioClient.GarleLiaResponseMessage xResponse)
        {
            _xResponse = xResponse ?? throw new ArgumentNullException(nameof(xResponse));
        }

        public abstract T? Result { get; }
        public abstract GarleLiaRegistrationException? Error { get; }

        public bool IsSuccessful => Error == null;

        public string GetVersion()
        {
            if (_xResponse == null)
            {
                throw new InvalidOperationException("Response is not availible.");
            }

            // Formatting is disabled, so the text keeps the response message's XML without added
            // indentation.
            return _xResponse.ToString(false, SaveOptions.DisableFormatting);
        }

        public sealed override string? ToString()
        {
            return this.GetVersion();
        }

        /// <summary>
        /// Exposes the typed Result through the non-generic interface; the constraint on T makes
        /// the conversion implicit.
        /// </summary>
        RegistrationResult? IOperationResult.Result => Result;
    }
}
