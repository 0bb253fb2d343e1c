using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Link.Business.Builders;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class StockTransferBuilderTests
{
    [Fact]
    public void A_built_stock_transfer_records_when_it_was_created()
    {
        // The local clock is read before and after, so CreatedAt must fall between the two
        // readings.
        var before = DateTime.Now;

        var transfer = new StockTransferBuilder(PortosPrincipal.CreateAnonymous(), "EUR", StockTransferType.Income).Build();

        Assert.InRange(transfer.CreatedAt, before, DateTime.Now);
    }
}
