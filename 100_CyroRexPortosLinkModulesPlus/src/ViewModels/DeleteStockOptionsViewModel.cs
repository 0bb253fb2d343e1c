/*
 * Presents a StockContextMaskOptions flag set as one bool property per flag for binding, and
 * GetModel returns the combined mask. Every bool reads from the single private Model, so Clear
 * resets it to None and raises change notification for all properties at once.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.PrismWpfApp.Core.Mvvm;

namespace CyroRex.Portos.Link.Modules.Plus.ViewModels;

internal sealed class DeleteStockOptionsViewModel : BindableBaseEx, IDeleteStockOptionsViewModel
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	private StockContextMaskOptions Model
	{
		get => model;
		set => SetProperty( ref model, value );
	}
	private StockContextMaskOptions model = StockContextMaskOptions.None;

	public bool ArticleCategories
	{
		get => Model.HasFlag( StockContextMaskOptions.ArticleCategories );
		set => Set( StockContextMaskOptions.ArticleCategories, value );
	}

	public bool Companies
	{
		get => Model.HasFlag( StockContextMaskOptions.Companies );
		set => Set( StockContextMaskOptions.Companies, value );
	}

	public bool OrderEndpoints
	{
		get => Model.HasFlag( StockContextMaskOptions.OrderEndpoints );
		set => Set( StockContextMaskOptions.OrderEndpoints, value );
	}

	public bool Plus
	{
		get => Model.HasFlag( StockContextMaskOptions.Plus );
		set => Set( StockContextMaskOptions.Plus, value );
	}

	public bool Stocks
	{
		get => Model.HasFlag( StockContextMaskOptions.Stocks );
		set => Set( StockContextMaskOptions.Stocks, value );
	}

	public bool Vats
	{
		get => Model.HasFlag( StockContextMaskOptions.Vats );
		set => Set( StockContextMaskOptions.Vats, value );
	}

	public StockContextMaskOptions GetModel()
	{
		return Model;
	}

	public void Clear()
	{
		Model = StockContextMaskOptions.None;
		RaiseAllPropertiesChanged();
	}

	/// <summary>
	/// The compiler fills memberName with the calling property's name, so each setter notifies only
	/// its own binding.
	/// </summary>
	private void Set( StockContextMaskOptions flag, bool value, [CallerMemberName] string memberName = "" )
	{
		// Example: with Model = Companies, setting Stocks to true gives Companies | Stocks, and
		// then setting Companies to false clears only that bit, leaving Stocks.
		Model = value ? Model | flag : Model & ~flag;
		RaisePropertyChanged( memberName );
	}
}
