using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CyroRex.Data.Querying;
using Prism.Commands;
using Prism.Mvvm;

namespace CyroRex.PrismWpfApp.Core.Controls;

/// <summary>
/// Paging of a query: Model is the skip/take of the current page, ModelChanged tells when the user
/// moves to another page or picks another page size, and BindFrom takes the total count of a result.
/// </summary>
public sealed class PaginationViewModel : BindableBase, IPagination
{
    private int pageSize;
    private int pageIndex;
    private long? totalCount;

    public PaginationViewModel(IReadOnlyList<int> pageSizeOptions)
    {
        if (pageSizeOptions is null || pageSizeOptions.Count == 0)
            throw new ArgumentException("At least one page size is required.", nameof(pageSizeOptions));

        PageSizeOptions = pageSizeOptions;
        // The first option is the initial size, which is why the list must not be empty.
        pageSize = pageSizeOptions[0];
        // Enabled only past the first page.
        PreviousPageCommand = new DelegateCommand(() => MoveTo(pageIndex - 1), () => pageIndex > 0)
            .ObservesProperty(() => PageIndex);
        // Needs a known total: with no total PagesCount is 0, so next stays disabled.
        NextPageCommand = new DelegateCommand(() => MoveTo(pageIndex + 1), () => pageIndex + 1 < PagesCount)
            .ObservesProperty(() => PageIndex)
            .ObservesProperty(() => PagesCount);
    }

    public event EventHandler<CyroRex.Data.Pagination>? ModelChanged;

    public IReadOnlyList<int> PageSizeOptions { get; }

    public int PageSize
    {
        get => pageSize;
        set
        {
            if (SetProperty(ref pageSize, value))
            {
                // Another page size starts again at the first page.
                pageIndex = 0;
                // PageIndex has no setter, so its change has to be raised by hand.
                RaisePropertyChanged(nameof(PageIndex));
                RaisePropertyChanged(nameof(PagesCount));
                // One ModelChanged for the size change, already pointing at page 0.
                ModelChanged?.Invoke(this, Model);
            }
        }
    }

    public int PageIndex => pageIndex;

    /// <summary>
    /// Ceiling division. For example, 101 items at 25 per page give (101 + 24) / 25 = 5 pages. No
    /// total or a zero size gives 0.
    /// </summary>
    public int PagesCount => totalCount is long total && pageSize > 0 ? (int)((total + pageSize - 1) / pageSize) : 0;

    public long? TotalCount => totalCount;

    public ICommand PreviousPageCommand { get; }

    public ICommand NextPageCommand { get; }

    /// <summary>
    /// Skip is index times size. For example, page 2 at 25 per page skips 50 and takes 25.
    /// </summary>
    public CyroRex.Data.Pagination Model => new((uint)(pageIndex * pageSize), (uint)pageSize);

    public void BindFrom(IQueryResult queryResult)
    {
        if (queryResult is null) throw new ArgumentNullException(nameof(queryResult));

        // Uses TotalCount when the result has one, otherwise the number of items returned.
        totalCount = queryResult.TotalCount ?? queryResult.Count;
        RaisePropertyChanged(nameof(TotalCount));
        RaisePropertyChanged(nameof(PagesCount));
    }

    public void Reset()
    {
        pageIndex = 0;
        pageSize = PageSizeOptions[0];
        totalCount = null;
        // An empty name tells bindings that every property changed. ModelChanged is not raised.
        RaisePropertyChanged(string.Empty);
    }

    private void MoveTo(int index)
    {
        pageIndex = index;
        RaisePropertyChanged(nameof(PageIndex));
        // No range check here; the commands' can-execute conditions keep the index within the
        // pages.
        ModelChanged?.Invoke(this, Model);
    }
}

/// <summary>
/// Design-time paging: the first of two pages.
/// </summary>
public sealed class PaginationViewModelMock : BindableBase, IPagination
{
    public IReadOnlyList<int> PageSizeOptions { get; } = new[] { 25, 100 };

    public int PageSize { get; set; } = 25;

    public int PageIndex => 0;

    public int PagesCount => 2;

    /// <summary>
    /// 40 items at 25 per page give the two pages above.
    /// </summary>
    public long? TotalCount => 40;

    public ICommand PreviousPageCommand { get; } = new DelegateCommand(() => { });

    public ICommand NextPageCommand { get; } = new DelegateCommand(() => { });
}
