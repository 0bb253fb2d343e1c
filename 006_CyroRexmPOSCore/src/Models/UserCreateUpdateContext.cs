/*
 * Plain set of values for creating or updating a user, applied by User.Merge; ConfirmPassword is
 * carried here but Merge does not read it.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public sealed class UserCreateUpdateContext
    {
        public bool IsActive { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public List<UserDevice> Devices { get; set; }
    }
}
