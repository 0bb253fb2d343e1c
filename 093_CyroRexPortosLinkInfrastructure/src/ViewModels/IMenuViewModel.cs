/*
 * Menu view model: items as an ICollectionView, the current selection and a selected flag, plus
 * select and close commands.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using Prism.Commands;
using System.ComponentModel;

namespace CyroRex.Portos.Link.Infrastructure.ViewModels
{
    public interface IMenuViewModel
    {
        ICollectionView Items { get; }

        IMenuItem SelectedMenuItem { get; }

        bool IsMenuItemSelected { get; }

        DelegateCommand<IMenuItem> SelectItemCommand { get; }

        DelegateCommand CloseItemCommand { get; }
    }
}
