/*
 * An empty marker requirement whose check is done by AccessTokenRequirementHandler.
 */
using Microsoft.AspNetCore.Authorization;

namespace WellaLio.API.Expose;

internal sealed class AccessTokenRequirement : IAuthorizationRequirement
{
}
