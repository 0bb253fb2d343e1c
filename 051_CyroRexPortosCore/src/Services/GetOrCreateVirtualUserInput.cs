/*
 * Holds the parameters for finding or creating a virtual user: a required user name, a feature
 * name, the roles to grant, and an optional display name. The constructor throws ArgumentException
 * for a null or empty user name.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Services
{
    public sealed class GetOrCreateVirtualUserInput
    {
        public GetOrCreateVirtualUserInput(string userName, string featureName, RoleNames roles)
        {
            if (userName.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(userName));

            UserName = userName;
            FeatureName = featureName;
            Roles = new ReadOnlyRoleNames(roles);
        }


        public string UserName { get; }

        public string FeatureName { get; }


        public ReadOnlyRoleNames Roles { get; }

        /// <summary>
        /// Name is the only settable property. When it is left null, the user service uses UserName
        /// as the display name of a newly created virtual user.
        /// </summary>
        public string Name { get; set; }
    }
}
