/*
 * Backs the confirmation dialog shown before a stock delta context is applied, turning the context
 * into one summary row per entity kind. The dialog is created empty, filled in OnDialogOpened from
 * options the caller placed in the dialog parameters, and emptied again in OnDialogClosed. Each
 * row counts how many entries of that kind will be created, updated or deleted, as computed by
 * StockDeltaContextSummaryItem.Create.
 */
using System.Collections.ObjectModel;
using CyroRex.Collections.Extensions;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Core.Models;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation
{
    internal class StockDeltaContextConfirmationDialogViewModel
        : DialogViewModelBase,
        IStockDeltaContextConfirmationDialogViewModel
    {
        private const string PositiveActionNameFallbackValue = "Pokračovať";

        private string description;
        private string positiveActionName;

        /// <summary>
        /// Starts with an empty title and description and the fallback button label, so bindings
        /// have values before the dialog opens.
        /// </summary>
        public StockDeltaContextConfirmationDialogViewModel()
            : base("", null)
        {
            description = "";
            positiveActionName = PositiveActionNameFallbackValue;

            Items = new ObservableCollection<IStockDeltaContextSummaryItem>();
        }

        public ObservableCollection<IStockDeltaContextSummaryItem> Items { get; }

        public string Description
        {
            get => description;
            private set => SetProperty(ref description, value);
        }

        public string PositiveActionName
        {
            get => positiveActionName;
            private set => SetProperty(ref positiveActionName, value);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            base.OnDialogOpened(parameters);

            // Throws InvalidOperationException when the options are absent, so opening this dialog
            // requires SetStockDeltaContextConfirmationDialogOptions first.
            var options = parameters.GetStockDeltaContextConfirmationDialogOptions();

            Title = options.Title;
            Description = options.Description;
            // A null label from the options becomes the fallback text; an empty string is kept as
            // it is.
            PositiveActionName = options.PositiveActionName ?? PositiveActionNameFallbackValue;

            var stockDeltaContext = options.StockDeltaContext;

            // If any of the context's collections is null, Create throws ArgumentNullException
            // before any row is added.
            var pluDeltaItem = StockDeltaContextSummaryItem.Create<
                PluDelta, Plu, IPartialPlu>(
                    name: "Tovary",
                    deltaCollection: stockDeltaContext.Plus);

            var articleCategoryDeltaItem = StockDeltaContextSummaryItem.Create<
                ArticleCategoryDelta, ArticleCategory, IPartialArticleCategory>(
                    name: "Tovarové skupiny",
                    deltaCollection: stockDeltaContext.ArticleCategories);

            var stockDelta = StockDeltaContextSummaryItem.Create<
                StockDelta, Stock, IPartialStock>(
                    name: "Sklady",
                    deltaCollection: stockDeltaContext.Stocks);

            var orderEndpointDelta = StockDeltaContextSummaryItem.Create<
                OrderEndpointDelta, OrderEndpoint, IPartialOrderEndpoint>(
                    name: "Objednávkové zariadenia",
                    deltaCollection: stockDeltaContext.OrderEndpoints);

            var companyDelta = StockDeltaContextSummaryItem.Create<
                CompanyDelta, Company, IPartialCompany>(
                    name: "Obchodní partneri",
                    deltaCollection: stockDeltaContext.Companies);

            var vatDelta = StockDeltaContextSummaryItem.Create<
                VatDelta, VatModel, IPartialVat>(
                    name: "Sadzby DPH",
                    deltaCollection: stockDeltaContext.Vats);

            // The array fixes the row order shown in the dialog, and the mock view model lists the
            // same names in the same order.
            var itemsToAdd = new IStockDeltaContextSummaryItem[]
            {
                pluDeltaItem,
                articleCategoryDeltaItem,
                stockDelta,
                orderEndpointDelta,
                companyDelta,
                vatDelta
            };

            // Rows are appended, not replaced, so opening again without the clearing in
            // OnDialogClosed would show both sets of rows.
            Items.AddRange(itemsToAdd);
        }

        public override void OnDialogClosed()
        {
            base.OnDialogClosed();

            Items.Clear();
        }
    }
}
