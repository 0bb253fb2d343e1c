/*
 * A named role holding an array of rights, validated by one shared static DeviceRoleValidator.
 * Name and Rights are set through SetValue. The Rights array is kept as the reference handed to
 * SetValue.
 */
using CyroRex.mPOS.Core.Validators;
using System;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class DeviceRole : DomainObject, IDeviceRole
    {
        #region Private members

        private static readonly DeviceRoleValidator validator = new DeviceRoleValidator();

        #endregion Private members

        private String name;
        private String[] rights;

        public DeviceRole()
            : base(validator)
        {
        }

        #region IDeviceRole implementation

        public String Name
        {
            get { return this.name; }
            set { this.SetValue(ref this.name, value); }
        }

        public String[] Rights
        {
            get { return this.rights; }
            set { this.SetValue(ref this.rights, value); }
        }

        #endregion IDeviceRole implementation
    }
}
