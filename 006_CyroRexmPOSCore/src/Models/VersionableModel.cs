/*
 * Adds a version number to models. The non-generic class fixes the key type to object, and the
 * generic one keeps the version in a field with a get method and a virtual set method.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public abstract class VersionableModel   : VersionableModel<object>
    {
        public VersionableModel()
        {
        }

        public VersionableModel(CyroRex.Validation.IValidator validator)
            : base(validator)
        {
        }

        public VersionableModel(Func<CyroRex.Validation.IValidator> validatorFactory)
            : base(validatorFactory)
        {
        }
    }

    public abstract class VersionableModel<TKey> : Model<TKey>, IVersionableObject
    {
        #region Ctors

        public VersionableModel()
        {
        }

        public VersionableModel(CyroRex.Validation.IValidator validator)
            : base(validator)
        {
        }

        public VersionableModel(Func<CyroRex.Validation.IValidator> validatorFactory)
            : base(validatorFactory)
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Every new instance starts at version 1, not 0.
        /// </summary>
        private uint version = 1;

        #endregion
        
        #region IVersionableObject

        public uint GetVersion() => version;

        /// <summary>
        /// Stores any value without checks, including 0 or a lower version than the current one.
        /// Derived classes may override it.
        /// </summary>
        public virtual void SetVersion(uint version)
        {
            this.version = version;
        }

        #endregion
    }
}
