/*
 * Declares what a Prism dialog view model exposes for picking a Plu from a filtered, paged,
 * observable list, with optional confirm and cancel labels and a load task.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Mvvm;

using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;

internal interface IPluSelectDialogViewModel : IDialogAware
{
    ICommand SelectFirstPluCommand { get; }
    IPlusFilter Filter { get; }
    ObservableCollection<Plu> Plus { get; }
    Plu? SelectedPlu { get; set; }
    IPagination Pagination { get; }
    INotificationTask LoadPlusTask { get; }
    string? ConfirmationActionName { get; }
    string? CancelActionName { get; }
}


/// <summary>
/// Search text and nullable type criteria, observable through INotifyPropertyChanged, that can be
/// reset and bound to a PluQueryFilter.
/// </summary>
internal interface IPlusFilter : INotifyPropertyChanged
{
    string? Search { get; set; }
    PluType? Type { get; set; }

    void ResetAll();
    void BindTo(PluQueryFilter filter);
}
