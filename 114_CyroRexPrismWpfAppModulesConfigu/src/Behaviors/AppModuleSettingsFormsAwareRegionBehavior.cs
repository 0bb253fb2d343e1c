/*
 * Watches the region named AppModuleSettingsRegion for settings section forms being added or
 * removed and raises AppSettingsFormsChangedEvent through the event aggregator. The class supplies
 * only the region name and the factory for the event arguments; the tracking of region items comes
 * from the inherited region behavior.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Behaviors;
using CyroRex.PrismWpfApp.Modules.Configuration.Events;
using Prism.Events;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Behaviors
{
    internal sealed class AppModuleSettingsFormsAwareRegionBehavior :
        RaiseRegionItemsChangedEventRegionBehavior<IAppSettingsSectionForm, AppSettingsFormsChangedEvent, AppSettingsFormsChangedEventArgs>
    {
        public AppModuleSettingsFormsAwareRegionBehavior(
            IEventAggregator eventAggregator)
            : base(eventAggregator, "AppModuleSettingsRegion")
        {
        }

        protected override AppSettingsFormsChangedEventArgs CreateEventArgs(
            IReadOnlyCollection<IAppSettingsSectionForm> added, IReadOnlyCollection<IAppSettingsSectionForm> removed)
        {
            return new AppSettingsFormsChangedEventArgs(added, removed);
        }
    }
}
