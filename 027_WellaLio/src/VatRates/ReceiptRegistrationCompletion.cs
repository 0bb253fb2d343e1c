/*
 * Wraps a receipt-registration response. The public constructor maps result and fault from the
 * response, while the internal one takes an already-built message, result and error directly.
 */
using System;
using Assertions;
using ChduLite.Initialization;
using CollectionExtensions;
using GarleLia.Results;
using WellaLio;
using WellaLio.Core.Exceptions;

namespace VatRates {
    internal sealed class ReceiptRegistrationCompletion : RegistrationResultBase<ReceiptRegistrationResult> {
        private readonly ReceiptRegistrationResult? _result;
        private readonly GarleLiaRegistrationException? _error;
        /// <summary>
        /// The null-conditional keeps the base call, which runs before the null check, from
        /// dereferencing a null context.
        /// </summary>
        public ReceiptRegistrationCompletion(WellaLioClient.GarleLiaRegisterReceiptResponse? context): base(context?.GetResponseMessage()!) {
            if (context is null) {
                throw new ArgumentNullException(nameof(context));
            }
            _result = context.Result is { } response ? GarleLiaMappingExtensions.ToReceiptRegistrationResult(response) : null;
            _error = context.Error is { } fault ? FaultExceptionExtensions.ToRegistrationException(fault) : null;
        }
        /// <summary>
        /// Does no mapping and no null checks; the values passed in are stored exactly as given.
        /// </summary>
        internal ReceiptRegistrationCompletion(
            WellaLioClient.GarleLiaResponseMessage data,
            ReceiptRegistrationResult result,
            GarleLiaRegistrationException error): base(data) {
            this._result = result;
            this._error = error;
        }
        /// <summary>
        /// Returns the stored value, which is null when the mapped response carried no result.
        /// </summary>
        public override ReceiptRegistrationResult Result => _result;
        public override GarleLiaRegistrationException Error => _error;
    }
}
