extern alias portos;

using CyroRex.mPOS.Core.Models;
using Xunit;
using P = portos::CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Edits of a ticket item and their rollback.
/// </summary>
public class TicketItemEditTests
{
    /// <summary>
    /// The mPOS and Portos item classes are held to the same rule: CancelEdit puts back the Plu
    /// held at BeginEdit and drops the one set since.
    /// </summary>
    [Fact]
    public void TicketItem_CancelEdit_RestoresThePlu()
    {
        var item = new TicketItem(new TicketItemPlu(new TicketItemPluData { Name = "Coffee" }));
        item.BeginEdit();
        item.Plu = new TicketItemPlu(new TicketItemPluData { Name = "Tea" });
        item.CancelEdit();
        Assert.Equal("Coffee", item.Plu.Name);

        var portosItem = new P.TicketItem(new P.TicketItemPlu(new P.TicketItemPluData { Name = "Coffee" }));
        portosItem.BeginEdit();
        portosItem.Plu = new P.TicketItemPlu(new P.TicketItemPluData { Name = "Tea" });
        portosItem.CancelEdit();
        // The Portos Plu is nullable, hence the null-forgiving operator.
        Assert.Equal("Coffee", portosItem.Plu!.Name);
    }
}
