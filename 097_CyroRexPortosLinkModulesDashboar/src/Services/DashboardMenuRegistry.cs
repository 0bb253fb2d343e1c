/*
 * Keeps the dashboard tiles in one observable collection. Other code adds or removes tiles through
 * IDashboardMenuRegistry, and the view reads them through IDashboardMenu. Every change to Items is
 * sent to the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Ioc;

namespace CyroRex.Portos.Link.Modules.Dashboard.Services;

internal class DashboardMenuRegistry : IDashboardMenu, IDashboardMenuRegistry
{
	private readonly IContainerProvider containerProvider;
	/// <summary>
	/// Serializes callers that add, remove or search Items.
	/// </summary>
	private readonly object itemsLock = new();

	public DashboardMenuRegistry(IContainerProvider containerProvider)
	{
		this.containerProvider = containerProvider ?? throw new ArgumentNullException(nameof(containerProvider));
		Items = new();
	}

	#region IDashboardMenu

	public ObservableCollection<IDashboardMenuItem> Items { get; }

	#endregion IDashboardMenu

	#region IDashboardMenuRegistry

	public IDashboardMenuRegistry AddItem(IDashboardMenuItem item)
	{
		if (item is null) throw new ArgumentNullException(nameof(item));

		lock (itemsLock)
		{
			DispatcherHelper.InvokeOnUI(() => Items.Add(item));
		}

		return this;
	}

	public IDashboardMenuRegistry AddItem<T>() where T : IDashboardMenuItem
	{
		// The tile instance comes from the container, so T must be resolvable there.
		return AddItem(containerProvider.Resolve<T>());
	}

	public bool RemoveItem(IDashboardMenuItem item)
	{
		if (item is null) throw new ArgumentNullException(nameof(item));

		bool removed = false;

		lock (itemsLock)
		{
			DispatcherHelper.InvokeOnUI(() => removed = Items.Remove(item));
		}

		if (removed)
		{
			// Only an item that was actually removed gets disposed, so a tile that is not in the
			// list stays untouched.
			if (item is IDisposable d) d.Dispose();
		}

		return removed;
	}

	public bool RemoveItem<T>() where T : IDashboardMenuItem
	{
		IDashboardMenuItem? item;

		lock (itemsLock)
		{
			// Matches the exact runtime type, so a subclass of T is not found, and only the first
			// match is taken.
			item = Items.FirstOrDefault(i => i.GetType() == typeof(T));
		}

		// Returns false without removing anything when no item of type T is present.
		return item is not null && RemoveItem(item);
	}

	#endregion IDashboardMenuRegistry
}
