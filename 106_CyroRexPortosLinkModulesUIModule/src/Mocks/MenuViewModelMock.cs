/*
 * Builds a menu model with five identical items, wraps them in the default WPF collection view and
 * preselects the first. Bindings therefore see a populated menu with a selection. Neither command
 * is assigned, so both stay null.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace CyroRex.Portos.Link.Modules.UIModule.Mocks
{
    public class MenuViewModelMock : IMenuViewModel
    {
        public MenuViewModelMock()
        {
            var items = new ObservableCollection<IMenuItem>()
            {
                new MenuItemMock(),
                new MenuItemMock(),
                new MenuItemMock(),
                new MenuItemMock(),
                new MenuItemMock(),
            };

            // The default view tracks the ObservableCollection, so later changes to the list would
            // show up in Items.
            Items = CollectionViewSource.GetDefaultView(items);
            // Index 0 is valid because the list always starts with five entries.
            SelectedMenuItem = items[0];
        }

        public ICollectionView Items { get; set; }
        public IMenuItem SelectedMenuItem { get; set; }
        /// <summary>
        /// Fixed true, which matches the item preselected in the constructor.
        /// </summary>
        public bool IsMenuItemSelected => true;
        public DelegateCommand<IMenuItem> SelectItemCommand { get; set; }
        public DelegateCommand CloseItemCommand { get; set; }
    }
}
