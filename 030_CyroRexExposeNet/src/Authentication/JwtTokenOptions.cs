using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace CyroRex.Expose.Net.Authentication;

/// <summary>
///     Represents options used for JWT token settings.
/// </summary>
public class JwtTokenOptions
{
	/// <summary>
	///     Converts the JWT token options into TokenValidationParameters instance.
	/// </summary>
	/// <returns>
	///     Returns the JWT token options converted to <see cref="TokenValidationParameters" />.
	/// </returns>
	public TokenValidationParameters ToTokenValidationParameters()
	{
		// Expiry is required and checked, but TokenExpiration is not used here; it is only read by
		// code that issues tokens.
		return new TokenValidationParameters
		{
			ValidateIssuer = true,
			ValidateAudience = true,
			ValidateLifetime = true,
			ValidateIssuerSigningKey = true,
			RequireExpirationTime = true,
			ValidIssuer = Issuer,
			ValidAudience = Audience,
			IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(SigningKey))
		};
	}

	/// <summary>
	///     Gets or sets the issuer for the JWT token.
	/// </summary>
	[Required]
	public string Issuer { get; set; } = string.Empty;


	/// <summary>
	///     Gets or sets the audience for the JWT token options.
	/// </summary>
	[Required]
	public string Audience { get; set; } = string.Empty;

	/// <summary>
	///     Gets or sets the signing key for the JWT token.
	/// </summary>
	[Required]
	public string SigningKey { get; set; } = string.Empty;

	/// <summary>
	///     Gets or sets the duration after which the token expires.
	/// </summary>
	public TimeSpan TokenExpiration { get; set; } = TimeSpan.FromHours(24);
}
