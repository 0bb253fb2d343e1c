/*
 * Holds the version number shared by versioned DTOs, starting at 1, and exposes it only through
 * internal methods and the two model interfaces.
 */
using CyroRex.Data.Attributes;

namespace CyroRex.Portos.Core.DTOs
{
    public abstract class VersionableObjectDto : Models.IVersionableObject, Models.IVersionedObject
    {
        /// <summary>
        /// The [ResourceVersion] attribute marks this as the version field; a new DTO starts at 1.
        /// </summary>
        [ResourceVersion]
        public int _v { get; set; } = 1;

        #region IVersionableObject, IVersionedObject

        internal int GetVersion() => _v;

        internal void SetVersion(int version)
        {
            _v = version;
        }

        int Models.IVersionedObject.GetVersion() => GetVersion();
        void Models.IVersionableObject.SetVersion(int version) => SetVersion(version);

        #endregion
    }
}
