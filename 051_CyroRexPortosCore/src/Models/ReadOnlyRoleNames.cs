using CyroRex.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Collection of role names that can be changed only during initialization.
    /// </summary>
    public sealed class ReadOnlyRoleNames : ReadOnlyCollection<string>,
                                            IRoleNames,
                                            IDeepCloneable<ReadOnlyRoleNames>
    {
        /// <summary>
        /// Creates new empty instance of <see cref="ReadOnlyRoleNames"/> class.
        /// </summary>
        public ReadOnlyRoleNames() : this(Enumerable.Empty<string>())
        {}

        /// <summary>
        /// Creates new instance of <see cref="ReadOnlyRoleNames"/> class.
        /// </summary>
        /// <param name="items">Item collection.</param>
        public ReadOnlyRoleNames(IEnumerable<string> items) : base(items?.ToList()) { }

        /// <summary>
        /// Creates new instance of <see cref="ReadOnlyRoleNames"/> class.
        /// </summary>
        /// <param name="items">Item collection.</param>
        public ReadOnlyRoleNames(IList<string> items) : base(items)
        {}

        /// <summary>
        /// Verifies that the role with specified name is in collection.
        /// </summary>
        /// <param name="roleName">Role name.</param>
        /// <returns><b>true</b> if the role is in collection, otherwise <b>false</b>.</returns>
        public bool IsInRole(string roleName) => this.Contains(roleName, StringComparer.Ordinal);

        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="ReadOnlyRoleNames"/></returns>
        public ReadOnlyRoleNames DeepClone() => new ReadOnlyRoleNames(this);
        
        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="ReadOnlyRoleNames"/></returns>
        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
