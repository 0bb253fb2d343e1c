/*
 * Collects the settings section forms announced through AppSettingsFormsChangedEvent. It keeps
 * three aggregate flags over them and saves them through a single app settings patch. Each added
 * form gets handlers for its errors, dirty and enabled events, so any later change in one form
 * refreshes the flags. IsDirty and HasInvalidEditableItem look only at enabled forms, while
 * HasDisabledItems looks at all of them.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Abstractions.Models;
using CyroRex.PrismWpfApp.Modules.Configuration.Events;
using CyroRex.PrismWpfApp.Core.Mvvm;
using Prism.Events;
using System.ComponentModel;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Models;

/// <remarks>
/// Must be internal (according to Prism help: PRISM0005)
/// </remarks>
internal sealed class AppSettingsSectionFormCollection : BindableBaseEx, IAppSettingsSectionFormCollection
{
	private bool isDirty;
	private bool hasDisabledItems;
	private bool hasInvalidEditableItem;

	private readonly IAppSettings appSettings;
	private readonly List<IAppSettingsSectionForm> items;

	public AppSettingsSectionFormCollection(IAppSettings appSettings, IEventAggregator eventAggregator)
	{
		this.items = new List<IAppSettingsSectionForm>();

		this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));

		// The true argument keeps a strong reference to this subscriber, so the collection keeps
		// receiving form changes for as long as the event exists.
		eventAggregator
			.GetEvent<AppSettingsFormsChangedEvent>()
			.Subscribe(this.OnModuleSettingsSectionsChanged, true);
	}

	public IReadOnlyList<IAppSettingsSectionForm> Items => this.items;

	public bool IsDirty
	{
		get => this.isDirty;
		private set => this.SetProperty(ref this.isDirty, value, this.IsDirtyChanged);
	}

	public bool HasDisabledItems
	{
		get => this.hasDisabledItems;
		private set => this.SetProperty(ref this.hasDisabledItems, value);
	}

	public bool HasInvalidEditableItem
	{
		get => this.hasInvalidEditableItem;
		private set => this.SetProperty(ref this.hasInvalidEditableItem, value);
	}

	public event EventHandler<bool>? IsDirtyChanged;

	/// <summary>
	/// Includes disabled forms, unlike SaveEditableForms, which binds only enabled ones.
	/// </summary>
	public void SaveAll() => this.SaveInternal(this.items);

	public void SaveEditableForms() => this.SaveInternal(this.GetEditableForms());

	private void SaveInternal(IEnumerable<IAppSettingsSectionForm> forms)
	{
		// One patch gathers every form's values, and they are written by the single Apply call. If
		// any BindTo throws, Apply is never reached and the exception goes to the caller.
		var updater = this.appSettings.CreatePatch();

		foreach (var form in forms)
		{
			form.BindTo(updater);
		}

		updater.Apply();
	}

	/// <summary>
	/// Lazily evaluated, so each call reads every form's current IsEnabled.
	/// </summary>
	private IEnumerable<IAppSettingsSectionForm> GetEditableForms() => this.items.Where(i => i.IsEnabled);

	private void OnModuleSettingsSectionsChanged(AppSettingsFormsChangedEventArgs e)
	{
		if (e is null)
		{
			throw new ArgumentNullException(nameof(e));
		}

		// An event with nothing added or removed changes nothing and skips the refreshes.
		if (e.Added.Count is 0 && e.Removed.Count is 0)
		{
			return;
		}

		var list = this.items;
		foreach (var item in e.Added)
		{
			item.ErrorsChanged += this.OnModuleFormErrorsChanged;
			item.IsDirtyChanged += this.OnModuleFormIsDirtyChanged;
			item.IsEnabledChanged += this.OnModuleFormIsEnabledChanged;

			list.Add(item);
		}

		// Removals run after additions, so a form listed in both ends up unsubscribed and out of
		// the list. Remove drops only the first occurrence.
		foreach (var item in e.Removed)
		{
			item.ErrorsChanged -= this.OnModuleFormErrorsChanged;
			item.IsDirtyChanged -= this.OnModuleFormIsDirtyChanged;
			item.IsEnabledChanged -= this.OnModuleFormIsEnabledChanged;

			list.Remove(item);
		}

		// The flags are recomputed once, after the whole batch has been applied.
		this.RefreshIsDirty();
		this.RefreshHasDisabledItems();
		this.RefreshHasInvalidEditableItem();
	}

	private void OnModuleFormErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
	{
		this.RefreshHasInvalidEditableItem();
	}

	private void OnModuleFormIsDirtyChanged(object? sender, bool isDirty)
	{
		this.RefreshIsDirty();
	}

	private void OnModuleFormIsEnabledChanged(object? sender, bool e)
	{
		// A change in IsEnabled changes which forms are editable, so every derived state is
		// recomputed.
		this.RefreshIsDirty();
		this.RefreshHasDisabledItems();
		this.RefreshHasInvalidEditableItem();
	}

	private void RefreshIsDirty()
	{
		// Example: one enabled clean form plus one disabled dirty form gives IsDirty false,
		// because disabled forms are ignored.
		this.IsDirty = this.GetEditableForms().Any(i => i.IsDirty);
	}

	private void RefreshHasDisabledItems()
	{
		// Unlike the other two flags, this one looks at every form.
		this.HasDisabledItems = this.items.Any(i => !i.IsEnabled);
	}

	private void RefreshHasInvalidEditableItem()
	{
		this.HasInvalidEditableItem = GetEditableForms().Any(i => i.HasErrors);
	}
}
