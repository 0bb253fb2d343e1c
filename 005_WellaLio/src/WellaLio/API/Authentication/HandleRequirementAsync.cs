/*
 * Delegate that asynchronously handles one API authorization requirement within its handler
 * context.
 */
using WellaLio.Authorization;
using System.Threading.Tasks;

namespace WellaLio.API.Authentication
{
    public delegate Task HandleRequirementAsync(ApiAuthorizationHandlerContext context, ApiAuthorizationRequirement requirement);
}
