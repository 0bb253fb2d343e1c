using System.Text;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers;
using Xunit;

namespace CyroRex.Portos.Tests
{
    public class OrderEndpointTests
    {
        [Fact]
        public async Task TextFileEndpointAppendsTheOrderSlipAndMarksItsItemsProcessed()
        {
            // The slips are written in code page 852, which .NET serves through the code pages provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var path = Path.Combine(Path.GetTempPath(), $"order-endpoint-{Guid.NewGuid():N}.txt");
            var endpoint = new OrderEndpoint { Name = "kitchen", Type = "TextFile", Address = path, IsActive = true, Settings = new OrderEndpointSettings() };
            var initializer = new TextFileOrderEndpointDeviceInitializer();
            Assert.True(initializer.CanInitialize(endpoint));

            var user = new UserInfo("Jana", "jana");
            var order = new Order { Id = "o1", Number = 7, DeviceName = "P01", User = user, Ticket = new OrderTicketInfo("t1", "Stol 4", null, PurchaseType.WalkIn, null) };
            var itemEndpoint = new OrderItemEndpoint("kitchen");
            itemEndpoint.SetStatus(OrderStatus.Created);
            order.Items.Add(new OrderItem { Id = 1, Plu = new OrderItemPlu("Guláš", 12, "Kuchyňa", null), Quantity = new Quantity(2m), Endpoints = new OrderItemEndpoints(new[] { itemEndpoint }) });
            var context = new EndpointOrderContext(order, user, "kitchen");

            try
            {
                var device = initializer.Initialize(endpoint);
                await device.ProcessOrderAsync(context, CancellationToken.None);
                await device.ProcessOrderAsync(new EndpointOrderContext(order, user, "kitchen"), CancellationToken.None);

                var text = File.ReadAllText(path, Encoding.GetEncoding("ibm852"));
                Assert.Contains("#  7", text);
                Assert.Contains("2x Guláš", text);
                Assert.Equal(1, text.Split("2x Guláš").Length - 1);
                Assert.True(context.IsProcessed);
                Assert.True(order.IsProcessed);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
