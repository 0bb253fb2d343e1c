/*
 * Pairs an origin UUID with a sending counter that starts at zero and is updated by callers
 * directly.
 */
using System;

namespace WellaLio.Application.Services
{
    internal sealed class RegisterTokenSendingCount
    {
        public RegisterTokenSendingCount(Guid originUuid)
        {
            this.OriginUUID = originUuid;
            this.SendingCount = 0;
        }

        public Guid OriginUUID { get; }

        public int SendingCount { get; set; }
    }
}
