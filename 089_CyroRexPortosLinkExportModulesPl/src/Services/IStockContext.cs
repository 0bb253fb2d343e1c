namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services
{
    using System;
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    ///     Representation of the whole context of stock 
    ///     and Plus module from PORTOS.
    /// </summary>
    public interface IStockContext
    {
        /// <summary>
        ///     Data about article categories.
        ///     An <see cref="Array"/> of <see cref="ArticleCategory"/>.
        /// </summary>
        ArticleCategory[] ArticleCategories { get; }

        /// <summary>
        ///     Data about PLUS.
        ///     An <see cref="Array"/> of <see cref="Plu"/>
        /// </summary>
        Plu[] Plus { get; }

        /// <summary>
        ///     Data about printers.
        ///     An <see cref="Array"/> of <see cref="OrderEndpoint"/>
        /// </summary>
        OrderEndpoint[] OrderEndpoints { get; }

        /// <summary>
        ///     Data about stocks.
        ///     An <see cref="Array"/> of <see cref="Stock"/>
        /// </summary>
        Stock[] Stocks { get; }

        /// <summary>
        ///     Data about Vats.
        ///     An <see cref="Array"/> of <see cref="Vat"/>
        /// </summary>
        Vat[] Vats { get; }

        /// <summary>
        ///     Data about company/purchaser/supplier.
        ///     An <see cref="Array"/> of <see cref="Company"/>
        /// </summary>
        Company[] Companies { get; }
    }
}
