/*
 * For requests that come through Expose, this authorization handler requires an authenticated user
 * in the Expose role. Every other request is treated as local and passes. The resource must be the
 * HttpContext.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using CyroRex.Expose.Net.AspNetCore;
using CyroRex.Expose.Net.AspNetCore.Authentication;
using CyroRex.Expose.Net.AspNetCore.Extensions;
using System.Threading.Tasks;

namespace WellaLio.API.Expose;

internal sealed class AccessTokenRequirementHandler : AuthorizationHandler<AccessTokenRequirement>
{
    protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, AccessTokenRequirement requirement)
    {
        // If there is no HttpContext, the request can't be classified, so the requirement fails
        // instead of passing.
        if (context.Resource is not HttpContext httpContext)
        {
            context.Fail();
            return Task.CompletedTask;
        }

        if (httpContext.Request.IsExposeRequest(out IncomingExposeRequestInfo? exposeRequestInfo))
        {
            // An Expose request.

            if (context.User.Identity?.IsAuthenticated is true
                && context.User.IsInRole(global::CyroRex.Expose.Net.AspNetCore.Authentication.Constants.ExposeRoleName))
            {
                context.Succeed(requirement);
            }
            else
            {
                // The reason is recorded on the context so that whoever reads the authorization
                // result can see why it failed.
                context.Fail(new AuthorizationFailureReason(this, "Unauthenticated user"));
            }
        }
        else
        {
            // Local request.
            context.Succeed(requirement);
        }

        return Task.CompletedTask;
    }
}
