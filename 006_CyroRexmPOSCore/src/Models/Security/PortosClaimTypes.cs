/*
 * Claim type URIs for the device name, environment name and description carried by the identity.
 */
namespace CyroRex.mPOS.Core.Models.Security
{
    public static class PortosClaimTypes
    {
        /// <summary>
        /// These are const, so their strings are copied into each calling assembly at build time,
        /// and callers must be rebuilt after a change.
        /// </summary>
        public const string DeviceName = @"http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim";
        public const string DeviceEnvironmentName = @"http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim";
        public const string DeviceDescription = @"http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim";
    }
}
