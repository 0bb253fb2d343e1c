/*
 * Issues and reads session tokens. Access tokens are JWTs signed with HMAC-SHA512 using a key
 * derived from the configured sessions secret. They carry only the session id as a sid claim, with
 * the session's start and expiry as their lifetime. ParseSessionId verifies the signature with the
 * same key and returns that claim. Refresh tokens are independent random Base64 strings.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.API.Infrastructure.Authentication.JWT;
using CyroRex.Portos.API.Infrastructure.Configuration;

namespace CyroRex.Portos.API.Services
{
    public sealed class TokenManager : ITokenManager
    {
        private readonly JwtSecurityTokenHandler jwtTokenHandler;
        private readonly SymmetricSecurityKey signingKey;
        private readonly ISystemClock clock;


        public TokenManager(IOptions<ApiSettings> apiSettings, ISystemClock clock)
        {
            if (apiSettings == null) throw new ArgumentNullException(nameof(apiSettings));
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));

            jwtTokenHandler = new JwtSecurityTokenHandler();

            var secretKey = apiSettings.Value.Sessions.Secret;
            // Encoding.Unicode is UTF-16, so each secret character contributes two key bytes; for
            // example, a 32-character secret gives a 64-byte key. A null secret makes GetBytes
            // throw.
            var secretKeyBytes = Encoding.Unicode.GetBytes(secretKey);
            var securityKey = new SymmetricSecurityKey(secretKeyBytes);
            signingKey = securityKey;
        }


        public string IssueRefreshToken(int size = 32)
        {
            var randomNumber = new byte[size];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomNumber);
                // Base64 of size random bytes; the default of 32 bytes gives a 44-character
                // string.
                return Convert.ToBase64String(randomNumber);
            }
        }

        public string IssueAccessToken(Session session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            const string algorithm = SecurityAlgorithms.HmacSha512Signature;
            var subject = new ClaimsIdentity(new[] { new Claim("sid", session.SessionId) });

            // IssuedAt and NotBefore both come from the session start, so the token is not valid
            // before the session began, and Expires follows the session's expiry.
            var securityTokenDescriptor = new SecurityTokenDescriptor()
            {
                IssuedAt = session.StartedAt,
                NotBefore = session.StartedAt,
                Expires = session.ExpiresAt,
                Subject = subject,
                SigningCredentials = new SigningCredentials(signingKey, algorithm)
            };

            var accessToken = jwtTokenHandler.CreateJwtSecurityToken(securityTokenDescriptor);
            return jwtTokenHandler.WriteToken(accessToken);
        }

        public string ParseSessionId(string accessToken)
        {
            // Only the signature is checked; audience, issuer and lifetime are not. An expired
            // token therefore still returns its sid, while a token signed with another key makes
            // ValidateToken throw.
            var validationParameters = new TokenValidationParameters
            {
                ValidateAudience = false,
                ValidateIssuer = false,
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = signingKey,
                ValidateLifetime = false
            };

            var principal = jwtTokenHandler.ValidateToken(accessToken, validationParameters, out _);
            return principal.FindFirstValue("sid");
        }
    }
}
