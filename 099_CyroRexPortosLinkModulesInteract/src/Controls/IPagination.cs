using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Core.Controls;

/// <summary>
/// Paging of a list: the page size picked from the options, the current page and the page count.
/// </summary>
public interface IPagination : INotifyPropertyChanged
{
    IReadOnlyList<int> PageSizeOptions { get; }

    int PageSize { get; set; }

    /// <summary>
    /// Zero-based.
    /// </summary>
    int PageIndex { get; }

    int PagesCount { get; }

    long? TotalCount { get; }

    ICommand PreviousPageCommand { get; }

    ICommand NextPageCommand { get; }
}
