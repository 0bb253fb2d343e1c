using System;
using System.ComponentModel;
using CyroRex.PrismWpfApp.Abstractions.Models;

namespace CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;

/// <summary>
/// A module's form in the settings view: it is filled from the saved settings and writes its values
/// into a patch.
/// </summary>
public interface IAppSettingsSectionForm : INotifyDataErrorInfo, IDirtyAware
{
    string SectionTitle { get; }

    bool IsEnabled { get; }

    event EventHandler<bool>? IsEnabledChanged;

    void Prefill(IReadOnlyAppSettings appSettings);

    void PrefillAndMarkAsPristine(IReadOnlyAppSettings appSettings);

    void BindTo(IAppSettingsPatch patch);

    void ResetToFactorySettings();
}
