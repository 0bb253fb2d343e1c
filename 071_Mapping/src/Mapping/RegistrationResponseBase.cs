/*
 * Shared base for registration replies: it keeps the raw response message for text output and
 * leaves the typed result and error to subclasses.
 */
namespace Mapping;

using System;
using System.Xml.Linq;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLioClient;

abstract class RegistrationResponseBase<T> : IEKasaClientResponse<T> where T : RegistrationResult
{
	private readonly GarleLiaResponseMessage responseMessage;

	protected RegistrationResponseBase(GarleLiaResponseMessage responseMessage)
	{
		this.responseMessage = responseMessage ?? throw new ArgumentNullException(nameof(responseMessage));
	}

	/// <summary>
	/// This depends only on Error, so a reply with neither a result nor an error still counts as
	/// successful.
	/// </summary>
	public bool IsSuccessful => this.Error is null;

	public string ReadContentAsString()
	{
		return this.responseMessage.ToString(false, SaveOptions.DisableFormatting);
	}

	/// <summary>
	/// Sealed so every subclass prints the unformatted message content.
	/// </summary>
	public sealed override string ToString()
	{
		return this.ReadContentAsString();
	}

	public abstract T Result { get; }

	RegistrationResult IEKasaClientResponse.Result => this.Result;

	public abstract GarleLiaRegistrationException Error { get; }
}
