namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services
{
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    /// The whole stock setup as read from the server or from a file.
    /// </summary>
    public class StockContext : IStockContext
    {
        public ArticleCategory[] ArticleCategories { get; set; }

        public Plu[] Plus { get; set; }

        public OrderEndpoint[] OrderEndpoints { get; set; }

        public Stock[] Stocks { get; set; }

        public Vat[] Vats { get; set; }

        public Company[] Companies { get; set; }
    }
}
