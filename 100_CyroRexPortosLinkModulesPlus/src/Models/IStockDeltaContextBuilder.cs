/*
 * Fluent builder for a delta context: each Add method takes the partial records of one entity kind
 * and returns a builder so that calls can be chained, and Build produces the resulting delta
 * context.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IStockDeltaContextBuilder
{
    IStockDeltaContextBuilder AddArticleCategories(IEnumerable<IPartialArticleCategory> articleCategories);

    IStockDeltaContextBuilder AddCompanies(IEnumerable<IPartialCompany> companies);

    IStockDeltaContextBuilder AddOrderEndpoints(IEnumerable<IPartialOrderEndpoint> orderEndpoints);

    IStockDeltaContextBuilder AddPlus(IEnumerable<IPartialPlu> plus);

    IStockDeltaContextBuilder AddStocks(IEnumerable<IPartialStock> stocks);

    IStockDeltaContextBuilder AddVats(IEnumerable<IPartialVat> vats);

    IStockDeltaContext Build();
}
