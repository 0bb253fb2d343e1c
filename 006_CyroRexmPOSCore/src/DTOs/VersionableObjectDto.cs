/*
 * Base for DTOs carrying a version number in _v, reachable through internal methods or
 * IVersionableObject.
 */
using CyroRex.Data.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public abstract class VersionableObjectDto : IVersionableObject
    {
        /// <summary>
        /// New DTOs start at version 1 until SetVersion overwrites it.
        /// </summary>
        [ResourceVersion]
        public uint _v { get; set; } = 1;

        internal uint GetVersion()
        {
            return this._v;
        }

        internal void SetVersion(uint version)
        {
            this._v = version;
        }

        #region IVersionableObject

        /// <summary>
        /// Interface members forward to the internal methods, so both paths read and write the same
        /// field.
        /// </summary>
        uint IVersionableObject.GetVersion()
        {
            return this.GetVersion();
        }

        void IVersionableObject.SetVersion(uint version)
        {
            this.SetVersion(version);
        }

        #endregion
    }
}
