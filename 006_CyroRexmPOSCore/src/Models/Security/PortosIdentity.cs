/*
 * Extends ClaimsIdentity so that user and device values are read straight from its claims and so
 * that authentication also requires those claims. Create builds the claim set from a user profile.
 * Only an identity given a non-empty authentication type can count as authenticated.
 */
using System.Collections.Generic;
using System.Security.Claims;

namespace CyroRex.mPOS.Core.Models.Security
{
    public class PortosIdentity : ClaimsIdentity, IPortosIdentity
    {
        #region Ctors
        
        public PortosIdentity()
        {   
        }

        public PortosIdentity(string authenticationType) : base(authenticationType)
        {
        }

        public PortosIdentity(IEnumerable<Claim> claims) : base(claims)
        {
        }

        public PortosIdentity(IEnumerable<Claim> claims, string authenticationType) : base(claims, authenticationType)
        {
        }

        public PortosIdentity(ClaimsIdentity identity) : base(identity)
        {
        }

        #endregion

        #region Overrides of ClaimsIdentity
        
        /// <summary>
        /// On top of the base rule of a non-empty authentication type, the name identifier, device
        /// name and device environment name claims must all be present with non-empty values. The
        /// description and role claims are not required.
        /// </summary>
        public override bool IsAuthenticated => 
            base.IsAuthenticated
            && this.HasNonEmptyClaims(
                ClaimTypes.NameIdentifier,
                "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim",
                "http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim");

        #endregion

        #region Implementation of IPortosIdentity

        /// <summary>
        /// Each of these properties re-reads the claims on every access, so claims added later are
        /// reflected.
        /// </summary>
        public IEnumerable<string> Roles => this.FindRoles();

        public string UserName => this.FindUserName();

        public string DeviceName => this.FindDeviceName();

        public string DeviceEnvironmentName => this.FindDeviceEnvironmentName();

        public string DeviceDescription => this.FindDeviceDescription();

        #endregion

        #region Static methods
        
        public static PortosIdentity Create(UserProfileContext profile)
        {
            // Without an authentication type the base ClaimsIdentity reports itself as not
            // authenticated, so this identity fails IsAuthenticated even with a full set of
            // claims.
            return new PortosIdentity(CreateClaims(profile));
        }
        
        public static PortosIdentity CreateAnonymous()
        {
            return new PortosIdentity();
        }

        public static PortosIdentity Create(UserProfileContext profile, string authenticationType)
        {
            return new PortosIdentity(CreateClaims(profile), authenticationType);
        }
        
        /// <summary>
        /// Because this is an iterator, the null check runs only when the sequence is enumerated.
        /// Claims come out in this order: name identifier, display name, one Role per entry in
        /// Rights, then the three device claims.
        /// </summary>
        private static IEnumerable<Claim> CreateClaims(UserProfileContext profile)
        {
            if (profile == null)
            {
                throw new System.ArgumentNullException(nameof(profile));
            }
            
            yield return new Claim(ClaimTypes.NameIdentifier, profile.UserName);
            yield return new Claim(ClaimTypes.Name, profile.Name);
            
            foreach (var right in profile.Rights)
            {
                yield return new Claim(ClaimTypes.Role, right);
            }
                
            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim", profile.Device.Name);
            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim", profile.Device.EnvName);
            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim", profile.Device.Description);
        }
        
        #endregion
    }
}
