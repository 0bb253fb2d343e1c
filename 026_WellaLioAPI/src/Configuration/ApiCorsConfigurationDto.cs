/*
 * Holds origin, exposed-header and private-network settings as a record; unset arrays read back as
 * empty, and DeepClone builds a copy through the copy constructor.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Configuration;

[ExcludeFromCodeCoverage]
public sealed record ApiCorsConfigurationDto : IDeepCloneable<ApiCorsConfigurationDto>
{
	private string[] _allowOrigins;
	private readonly bool? _allowPrivateNetworkAccess;
	private string[] _exposedHeaders;

	public ApiCorsConfigurationDto()
	{ }

	public ApiCorsConfigurationDto(ApiCorsConfigurationDto configuration)
	{
		Guard.IsNotNull(configuration, nameof(configuration));
		// Arrays are assigned by reference, so a clone shares array instances with its source.
		AllowOrigins = configuration.AllowOrigins;
		AllowPrivateNetworkAccess = configuration.AllowPrivateNetworkAccess;
		ExposedHeaders = configuration.ExposedHeaders;
	}

	public string[] AllowOrigins
	{
		// A null or never-set value reads as an empty array, so callers need no null check.
		get => _allowOrigins ?? System.Array.Empty<string>();
		[param: AllowNull]
		set => _allowOrigins = value;
	}

	public bool? AllowPrivateNetworkAccess
	{
		get => _allowPrivateNetworkAccess;
		init => _allowPrivateNetworkAccess = value;
	}

	public string[] ExposedHeaders
	{
		get => _exposedHeaders ?? System.Array.Empty<string>();
		[param: AllowNull]
		set => _exposedHeaders = value;
	}

	public ApiCorsConfigurationDto DeepClone() => new ApiCorsConfigurationDto(this);
	object IDeepCloneable.DeepClone() => DeepClone();
}
