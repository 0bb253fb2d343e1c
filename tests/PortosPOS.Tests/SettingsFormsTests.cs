/*
 * Drives the settings forms against a real AppSettings file in a temporary directory that is
 * unique to each test and deleted in Dispose if it was created. Forms reach
 * AppSettingsSectionFormCollection only through a published AppSettingsFormsChangedEvent. After
 * that, the collection's IsDirty follows their edits and SaveEditableForms writes them into the
 * settings. Prompt, a DispatchProxy, stands in for IInteractionService and answers
 * SettingsViewModel's leave prompt at once. This lets each answer's effect on leaving, on the edit
 * and on the stored value be checked. Form lets a test switch IsEnabled and mark itself dirty.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Modules.Configuration.Events;
using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using CyroRex.PrismWpfApp.Modules.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Localization.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Modules.PortosLogin;
using CyroRex.PrismWpfApp.Modules.PortosLogin.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Shared.AppSettings;
using CyroRex.PrismWpfApp.Shell.Configuration;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.Reflection;
using Xunit;

namespace PortosPOS.Tests;

public sealed class SettingsFormsTests : IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test, and the GUID keeps each test's file apart from the
    /// others.
    /// </summary>
    private readonly string directory = Path.Combine(Path.GetTempPath(), "portospos-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, recursive: true);
        }
    }

    [Fact]
    public void Edited_module_forms_are_saved_into_the_settings_and_reset_to_factory_values()
    {
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));
        var eventAggregator = new EventAggregator();
        var forms = new AppSettingsSectionFormCollection(settings, eventAggregator);
        var login = new LoginModuleSettingsViewModel();
        var localization = new LocalizationModuleSettingsViewModel();
        // Publishing the changed-forms event is how the collection learns of both forms; only then
        // do they appear in its Items.
        eventAggregator.GetEvent<AppSettingsFormsChangedEvent>()
            .Publish(new AppSettingsFormsChangedEventArgs(new IAppSettingsSectionForm[] { login, localization }, Array.Empty<IAppSettingsSectionForm>()));
        foreach (var form in forms.Items)
        {
            // Prefilling marks each form pristine, so IsDirty starts out false and the single edit
            // below is what makes it true.
            form.PrefillAndMarkAsPristine(settings);
        }

        Assert.False(forms.IsDirty);
        login.IsNumericKeyboardVisible = true;
        Assert.True(forms.IsDirty);

        forms.SaveEditableForms();

        // The login edit is read back from its module section; the culture read next is sk-SK
        // after the localization form was saved alongside it.
        var saved = settings.GetModuleSettings<LoginModuleSettingsDto>("Login");
        Assert.True(saved.IsNumericKeyboardVisible);
        Assert.Equal("sk-SK", ((IReadOnlyAppSettings)settings).Culture);

        login.ResetToFactorySettings();
        // The factory value of the keyboard option is false, so the reset undoes the edit on the
        // form.
        Assert.False(login.IsNumericKeyboardVisible);
    }

    [Fact]
    public void The_save_prompt_stays_on_cancel_or_a_failed_save_and_discards_and_leaves_on_zahodit_zmeny()
    {
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));
        var eventAggregator = new EventAggregator();
        var forms = new AppSettingsSectionFormCollection(settings, eventAggregator);
        var login = new LoginModuleSettingsViewModel();
        eventAggregator.GetEvent<AppSettingsFormsChangedEvent>()
            .Publish(new AppSettingsFormsChangedEventArgs(new IAppSettingsSectionForm[] { login }, Array.Empty<IAppSettingsSectionForm>()));
        login.PrefillAndMarkAsPristine(settings);
        // DispatchProxy.Create builds an IInteractionService whose calls go to Prompt.Invoke;
        // casting back to Prompt lets the test set each answer.
        var prompt = DispatchProxy.Create<IInteractionService, Prompt>();
        IConfirmNavigationRequest page = new SettingsViewModel(settings, prompt, forms, eventAggregator);
        bool? leaves = null;
        login.IsNumericKeyboardVisible = true;

        ((Prompt)(object)prompt).Answer = ConfirmationButtons.Cancel;
        // Cancel refuses the navigation, and the edit stays in the form.
        page.ConfirmNavigationRequest(new NavigationContext(null, new Uri("Menu", UriKind.Relative)), result => leaves = result);
        Assert.False(leaves);
        Assert.True(login.IsNumericKeyboardVisible);

        // A directory at the settings file's path makes the save fail, so Yes ends like Cancel:
        // the page stays and the edit is kept.
        Directory.CreateDirectory(Path.Combine(directory, "appsettings.json"));
        ((Prompt)(object)prompt).Answer = ConfirmationButtons.Yes;
        page.ConfirmNavigationRequest(new NavigationContext(null, new Uri("Menu", UriKind.Relative)), result => leaves = result);
        Assert.False(leaves);
        Assert.True(login.IsNumericKeyboardVisible);

        ((Prompt)(object)prompt).Answer = ConfirmationButtons.No;
        // No discards the edit and leaves the page, and the stored value stays null because
        // nothing was ever saved.
        page.ConfirmNavigationRequest(new NavigationContext(null, new Uri("Menu", UriKind.Relative)), result => leaves = result);
        Assert.True(leaves);
        Assert.False(login.IsNumericKeyboardVisible);
        Assert.Null(settings.GetModuleSettings<LoginModuleSettingsDto>("Login").IsNumericKeyboardVisible);
    }

    [Fact]
    public void Enabling_an_edited_form_again_brings_back_the_save_prompt()
    {
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));
        var eventAggregator = new EventAggregator();
        var forms = new AppSettingsSectionFormCollection(settings, eventAggregator);
        var form = new Form();
        eventAggregator.GetEvent<AppSettingsFormsChangedEvent>()
            .Publish(new AppSettingsFormsChangedEventArgs(new IAppSettingsSectionForm[] { form }, Array.Empty<IAppSettingsSectionForm>()));

        // While the form is disabled, its edit does not count toward the collection's IsDirty.
        form.SetEnabled(false);
        form.Edit();
        Assert.False(forms.IsDirty);

        // Enabling the form again makes the earlier edit count, so the save prompt would return.
        form.SetEnabled(true);
        Assert.True(forms.IsDirty);
    }

    [Fact]
    public void Closing_the_save_prompt_without_a_button_counts_as_cancel()
    {
        // ButtonResult.None is the result of closing the dialog without pressing a button.
        Assert.Equal(ConfirmationButtons.Cancel, ButtonResult.None.ToConfirmationButton());
    }

    /// <summary>A settings form that the signed-in user's rights enable or disable.</summary>
    public sealed class Form : AppSettingsSectionForm
    {
        public override string SectionTitle => "Form";

        /// <summary>
        /// Exposes the inherited IsEnabled setter and MarkAsDirty to the test.
        /// </summary>
        public void SetEnabled(bool value) => IsEnabled = value;

        public void Edit() => MarkAsDirty();

        /// <summary>
        /// Prefill, binding and reset do nothing, so only the dirty and enabled state matters for
        /// this form.
        /// </summary>
        public override void Prefill(IReadOnlyAppSettings appSettings) { }

        public override void BindTo(IAppSettingsPatch patch) { }

        public override void ResetToFactorySettings() { }
    }

    /// <summary>The interaction service: the confirmation prompt answers <see cref="Answer"/> at once.</summary>
    public class Prompt : DispatchProxy
    {
        public ConfirmationButtons Answer { get; set; }

        /// <summary>
        /// Only RaiseConfirmationAsync returns the configured Answer; every other call on the
        /// service gets a completed Task.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            targetMethod?.Name == nameof(IInteractionService.RaiseConfirmationAsync) ? Task.FromResult(Answer) : Task.CompletedTask;
    }
}
