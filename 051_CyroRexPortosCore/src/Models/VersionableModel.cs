/*
 * Adds an integer version to Model<TKey>, starting at 1 for new instances and carried over by the
 * copy constructor so a copy keeps the source's version.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CyroRex.Validation;

    public abstract class VersionableModel<TKey> : Model<TKey>, IVersionableObject
    {
        private int version = 1;

        protected VersionableModel()
        {
        }

        protected VersionableModel(VersionableModel<TKey> model)
            : base(model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.version = model.version;
        }

        protected VersionableModel(IValidator validator)
            : base(validator)
        {
        }

        public int GetVersion() => this.version;

        /// <summary>
        /// Virtual and unchecked, so any int, including zero or a negative, is stored as given.
        /// </summary>
        public virtual void SetVersion(int version)
        {
            this.version = version;
        }
    }
}
