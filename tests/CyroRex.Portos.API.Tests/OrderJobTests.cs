using CyroRex.Math;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The order service the API registers, on the MongoDB stand-in.
/// </summary>
[Collection("api")]
public class OrderJobTests(ApiFixture api)
{
    [Fact]
    public async Task A_caller_without_a_signed_in_user_sets_no_order_status()
    {
        // A fresh endpoint name and order id keep this order apart from others stored through the
        // shared fixture.
        var name = $"kitchen-{Guid.NewGuid():N}";
        var user = new UserInfo("Jana", "jana");
        var order = new Order { Id = $"o-{Guid.NewGuid():N}", Number = 8, DeviceName = "P01", User = user, Ticket = new OrderTicketInfo("t1", "Stol 4", null, PurchaseType.WalkIn, null) };
        var itemEndpoint = new OrderItemEndpoint(name);
        itemEndpoint.SetStatus(OrderStatus.Created);
        order.Items.Add(new OrderItem { Id = 1, Plu = new OrderItemPlu("Guláš", 12, "Kuchyňa", null), Quantity = new Quantity(2m), Endpoints = new OrderItemEndpoints(new[] { itemEndpoint }) });
        await api.Get<IOrderRepository>().Create(order, CancellationToken.None);
        var orders = api.Get<IOrderService>();
        var anonymous = PortosPrincipal.CreateAnonymous();
        var sent = new OrderStatusContext { Status = OrderStatus.Sent };

        // Each SetStatus overload is refused: the whole order, item 1, and the items of one
        // endpoint.
        await Assert.ThrowsAsync<UnauthenticatedException>(() => orders.SetStatus(anonymous, order.Id, sent, CancellationToken.None));
        await Assert.ThrowsAsync<UnauthenticatedException>(() => orders.SetStatus(anonymous, order.Id, 1u, sent, CancellationToken.None));
        await Assert.ThrowsAsync<UnauthenticatedException>(() => orders.SetStatus(anonymous, order.Id, name, sent, CancellationToken.None));

        // Read back from the repository: the item is still Created, so no refused call changed
        // anything stored.
        var stored = await api.Get<IOrderRepository>().Get(order.Id, CancellationToken.None);
        Assert.Equal(OrderStatus.Created, stored.Items[0].Endpoints.GetByName(name).OrderItemStatus);
    }
}
