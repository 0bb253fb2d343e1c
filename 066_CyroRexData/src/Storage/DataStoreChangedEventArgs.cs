/*
 * Describes a change in a data store, and each constructor sets a different set of properties. A
 * Reset carries only the resource type, other actions carry identifiers, and the last form pairs
 * identifiers with the resources themselves. Any property a constructor skips stays null.
 */
using CyroRex.Data.Resources;
using System;

namespace CyroRex.Data.Storage
{
    public class DataStoreChangedEventArgs : EventArgs
    {
        #region Public Constructors

        /// <summary>
        /// Only Reset is allowed here; ResourceIdentifiers and Resources stay null.
        /// </summary>
        public DataStoreChangedEventArgs(DataStoreChangeAction action, Type resourceType)
        {
            if (action != DataStoreChangeAction.Reset)
                throw new ArgumentException(Messages.DataStoreChangedEventArgs_ResetActionRequired);

            Action = action;
            ResourceType = resourceType ?? throw new ArgumentNullException(nameof(resourceType));
        }

        /// <summary>
        /// Any action but Reset is allowed; resourceType may be null here, and a call with no ids
        /// leaves an empty array.
        /// </summary>
        public DataStoreChangedEventArgs(DataStoreChangeAction action, Type resourceType, params object[] resourceIds)
        {
            if (action == DataStoreChangeAction.Reset)
                throw new ArgumentException(Messages.DataStoreChangedEventArgs_InvalidAction);

            ResourceIdentifiers = resourceIds ?? throw new ArgumentNullException(nameof(resourceIds));
            ResourceType = resourceType;
            Action = action;
        }

        /// <summary>
        /// No check on action; the two arrays must have equal length, pairing each identifier with
        /// the resource at the same index.
        /// </summary>
        public DataStoreChangedEventArgs(DataStoreChangeAction action, Type resourceType, Object[] resourceIds, Object[] resources)
        {
            if (resourceIds == null)
                throw new ArgumentNullException(nameof(resourceIds));

            if (resources == null)
                throw new ArgumentNullException(nameof(resources));

            if (resourceIds.Length != resources.Length)
                throw new ArgumentException(Messages.DataStoreChangedEventArgs_ResourcesAndResourceIdsParamLengthMismatch);

            ResourceIdentifiers = resourceIds;
            Resources = resources;
            ResourceType = resourceType;
            Action = action;
        }

        #endregion Public Constructors

        #region Public Properties

        public object[] ResourceIdentifiers { get; }

        public object[] Resources { get; }

        public Type ResourceType { get; }

        public DataStoreChangeAction Action { get; }

        #endregion Public Properties
    }
}
