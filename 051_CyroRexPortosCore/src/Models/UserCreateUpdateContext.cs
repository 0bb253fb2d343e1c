/*
 * Carries the input for User.Merge. The defaults avoid null names and give an empty device list. A
 * null Password tells Merge to leave the stored password unchanged.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public sealed class UserCreateUpdateContext
    {
        public UserCreateUpdateContext()
        {
            Devices = new List<UserDevice>();
            UserName = string.Empty;
            Name = string.Empty;
        }

        public string Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsVirtual { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public IList<UserDevice> Devices { get; set; }
    }
}
