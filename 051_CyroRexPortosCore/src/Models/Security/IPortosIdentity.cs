/*
 * Extends the platform IIdentity with user and device details, and defines claim type strings for
 * carrying some of those details as claims.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Claims;
using System.Security.Principal;

namespace CyroRex.Portos.Core.Models.Security
{
    public interface IPortosIdentity : IIdentity
    {
        String Id { get; }

        String FullName { get; }

        String UserName { get; }

        String DeviceName { get; }
        
        String FeatureName { get; }

        String DeviceEnvironmentName { get; }

        String DeviceDescription { get; }
    }

    /// <summary>
    /// Custom claim type URIs for full name, device name, device environment, device description
    /// and feature name; Id and UserName get no constant here.
    /// </summary>
    public static class PortosClaimTypes
    {
        public const String FullName = "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/fullnameclaim";

        public const String DeviceName = "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim";
        public const String DeviceEnvironmentName = "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim";
        public const String DeviceDescription = "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim";

        public const String FeatureName = "http://www.schemas.cyrorex.sk/ws/2021/12/identity/claims/featurenameclaim";
    }
}
