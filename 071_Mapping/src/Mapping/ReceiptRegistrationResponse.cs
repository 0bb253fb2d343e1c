/*
 * Wraps a receipt registration reply, converting its result and its error to core types once in
 * the constructor.
 */
using WellaLio;
namespace Mapping;

using System;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLioClient;
using CollectionExtensions;

sealed class ReceiptRegistrationResponse : RegistrationResponseBase<ReceiptRegistrationResult>
{
	private readonly ReceiptRegistrationResult result;
	private readonly GarleLiaRegistrationException error;

	/// <summary>
	/// A null response is passed to the base as a null message and throws there. A missing Result
	/// or Error leaves that field null.
	/// </summary>
	public ReceiptRegistrationResponse(GarleLiaRegisterReceiptResponse response) : base(response?.GetResponseMessage())
	{
		if (response is null)
		{
			throw new ArgumentNullException(nameof(response));
		}

		this.result = response.Result is null ? null : GarleLiaMappingExtensions.ToReceiptRegistrationResult(response.Result);
		this.error = response.Error is null ? null : FaultMapper.ToRegistrationException(response.Error);
	}

	public override ReceiptRegistrationResult Result => this.result;

	public override GarleLiaRegistrationException Error => this.error;
}
