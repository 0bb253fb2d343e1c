/*
 * Lets callers require an authenticated principal on a client, throwing ArgumentNullException for
 * a null client and otherwise delegating the check to IPrincipalExtensions.
 */
using CyroRex.mPOS.Core.Models.Security;
using System;

namespace CyroRex.Portos.Notifications.Server
{
    internal static class NotificationServiceClientExtensions
    {
        public static void RequireAuthentication(this NotificationServerServiceClient self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            IPrincipalExtensions.RequireAuthentication(self.User);
        }
    }
}
