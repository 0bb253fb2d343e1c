/*
 * Holds the GarleLia client settings (environment, timeout and service address) as nullable DTO
 * values and converts them to and from GarleLiaClientConfiguration after checking validity. Only
 * the timeout gets a default on conversion; a null environment or service URL is passed through
 * unchanged. DeepClone goes through the copy constructor.
 */
namespace WellaLio.Configuration.DTOs;

using System;
using Messages;
using WellaLio.Validation;
using Utilities;

public sealed class ClientGarleLiaClientConfigurationDTO : ValidatableObject, IDeepCloneable<ClientGarleLiaClientConfigurationDTO>
{
	public ClientGarleLiaClientConfigurationDTO()
		: base(ClientConfigurationValidator.Instance)
	{
	}

	public ClientGarleLiaClientConfigurationDTO(ClientGarleLiaClientConfigurationDTO dto) : base(dto)
	{
		if (dto == null)
		{
			throw new ArgumentNullException(Strings.Yj());
		}
		Environment = dto.Environment;
		TimeoutMilliseconds = dto.TimeoutMilliseconds;
		// Uri is a reference type, so the clone and its source refer to the same ServiceUrl
		// object.
		ServiceUrl = dto.ServiceUrl;
	}

	public ClientGarleLiaClientConfigurationDTO(GarleLiaClientConfiguration configuration)
		: this()
	{
		if (configuration == null)
		{
			throw new ArgumentNullException(Strings.Cb());
		}
		Environment = configuration.Environment;
		// The timeout is copied as the same number, with no unit conversion.
		TimeoutMilliseconds = configuration.Timeout;
		ServiceUrl = configuration.ServiceUrl;
	}

	public GarleLiaEnvironment? Environment { get; set; }

	public int? TimeoutMilliseconds { get; set; }

	public Uri? ServiceUrl { get; set; }

	internal GarleLiaClientConfiguration ToConfiguration()
	{
		EnsureValidity();
		int? timeoutMilliseconds = TimeoutMilliseconds;
		return new GarleLiaClientConfiguration
		{
			Environment = Environment,
			ServiceUrl = ServiceUrl,
			Timeout = (timeoutMilliseconds ?? GarleLiaClientConfiguration.DefaultTimeout)
		};
	}

	public ClientGarleLiaClientConfigurationDTO DeepClone()
	{
		return new ClientGarleLiaClientConfigurationDTO(this);
	}

	object IDeepCloneable.DeepClone()
	{
		return DeepClone();
	}
}
