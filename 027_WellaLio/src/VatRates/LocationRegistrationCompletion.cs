/*
 * Wraps a location-registration response and maps its result and fault into domain types once, at
 * construction, so the overridden properties just return the stored values.
 */
using System;
using Assertions;
using CollectionExtensions;
using GarleLia.Results;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace VatRates 
{
    internal sealed class LocationRegistrationCompletion : RegistrationResultBase<LocationRegistrationResult> {
        private readonly LocationRegistrationResult? _result;
        private readonly GarleLiaRegistrationException? _error;
        /// <summary>
        /// The null-conditional keeps the base call, which runs before the check below, from
        /// dereferencing a null context.
        /// </summary>
        public LocationRegistrationCompletion(WellaLioClient.GarleLiaRegisterLocationResponse? context): base(context?.GetResponseMessage()!) {
            if (context is null) {
                throw new ArgumentNullException(nameof(context));
            }
            // Result and fault are mapped independently; each stays null when absent, and both are
            // kept if both are present.
            _result = context.Result is { } response ? GarleLiaMappingExtensions.ToLocationRegistrationResult(response) : null;
            _error = context.Error is { } fault ? FaultExceptionExtensions.ToRegistrationException(fault) : null;
        }
        public override LocationRegistrationResult? Result => _result;
        public override GarleLiaRegistrationException? Error => _error;
    }
}
