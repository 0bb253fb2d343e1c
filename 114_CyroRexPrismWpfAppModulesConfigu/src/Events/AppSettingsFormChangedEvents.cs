using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using Prism.Events;
using System;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Events
{
    /// <summary>
    /// Published through the Prism event aggregator whenever forms enter or leave the watched
    /// region.
    /// </summary>
    internal sealed class AppSettingsFormsChangedEvent : PubSubEvent<AppSettingsFormsChangedEventArgs>
    {
    }

    /// <summary>
    /// Represents an event argument that provides information about changes to <see cref="IAppSettingsSectionForm"/> forms.
    /// </summary>
    internal sealed class AppSettingsFormsChangedEventArgs
    {
        /// <param name="added">The collection of settings section forms that were added.</param>
        /// <param name="removed">The collection of settings section forms that were removed.</param>
        public AppSettingsFormsChangedEventArgs(
            IReadOnlyCollection<IAppSettingsSectionForm> added,
            IReadOnlyCollection<IAppSettingsSectionForm> removed)
        {
            // Null is rejected for either collection; when nothing changed on one side, pass an
            // empty collection instead.
            Added = added ?? throw new ArgumentNullException(nameof(added));
            Removed = removed ?? throw new ArgumentNullException(nameof(removed));
        }

        /// <summary>
        /// Gets the collection of settings section forms that were added.
        /// </summary>
        public IReadOnlyCollection<IAppSettingsSectionForm> Added { get; }

        /// <summary>
        /// Gets the collection of settings section forms that were removed.
        /// </summary>
        public IReadOnlyCollection<IAppSettingsSectionForm> Removed { get; }
    }
}
