using System;
using System.ComponentModel;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;

namespace CyroRex.PrismWpfApp.Shared.AppSettings;

/// <summary>
/// Base of the modules' settings forms: tracks whether the form was edited since it was filled and
/// whether it may be edited.
/// </summary>
public abstract class AppSettingsSectionForm : ValidatableBindableBase, IAppSettingsSectionForm
{
    private bool isDirty;
    private bool isEnabled = true;

    protected AppSettingsSectionForm(IValidator? validator = null)
        : base(validator)
    {
    }

    public abstract string SectionTitle { get; }

    public bool IsDirty
    {
        get => isDirty;
        private set => SetProperty(ref isDirty, value, IsDirtyChanged);
    }

    public bool IsEnabled
    {
        get => isEnabled;
        protected set => SetProperty(ref isEnabled, value, IsEnabledChanged);
    }

    public event EventHandler<bool>? IsDirtyChanged;

    public event EventHandler<bool>? IsEnabledChanged;

    public abstract void Prefill(IReadOnlyAppSettings appSettings);

    public void PrefillAndMarkAsPristine(IReadOnlyAppSettings appSettings)
    {
        Prefill(appSettings);
        IsDirty = false;
    }

    public abstract void BindTo(IAppSettingsPatch patch);

    public abstract void ResetToFactorySettings();

    protected void MarkAsDirty()
    {
        IsDirty = true;
    }

    /// <summary>
    /// Marks the form edited whenever a property of the given child changes.
    /// </summary>
    protected void MarkAsDirtyOnPropertyChange(INotifyPropertyChanged child)
    {
        if (child is null)
        {
            throw new ArgumentNullException(nameof(child));
        }

        child.PropertyChanged += (s, e) => MarkAsDirty();
    }
}
