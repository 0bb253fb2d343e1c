using CyroRex.mPOS.Core.Models;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// The status history of an order item at an order endpoint.
/// </summary>
public class OrderStatusTests
{
    [Fact]
    public void SetStatus_FollowsTheOrderFromCreatedToProcessed()
    {
        var endpoint = new OrderItemEndpoint("Kitchen");

        // Walks every step in sequence, with each SetStatus checked against the previous status.
        foreach (var status in new[] { OrderStatus.Created, OrderStatus.Sent, OrderStatus.Delivered, OrderStatus.Accepted, OrderStatus.Processed })
            endpoint.SetStatus(status);

        Assert.Equal(OrderStatus.Processed, endpoint.OrderItemStatus);
        Assert.True(endpoint.IsProcessed);
    }

    [Fact]
    public void SetStatus_SkippedStepIsRefusedAndLeavesTheHistory()
    {
        var endpoint = new OrderItemEndpoint("Bar");
        endpoint.SetStatus(OrderStatus.Created);

        // Going from Created to Delivered skips Sent. The step is refused, and the status stays
        // Created.
        Assert.Throws<InvalidOperationException>(() => endpoint.SetStatus(OrderStatus.Delivered));
        Assert.Equal(OrderStatus.Created, endpoint.OrderItemStatus);
    }

    [Theory]
    [InlineData(OrderStatus.Failed, OrderStatus.Failed, true)]
    [InlineData(OrderStatus.Refused, OrderStatus.Processed, false)]
    [InlineData(OrderStatus.Processed, OrderStatus.Failed, false)]
    [InlineData(OrderStatus.Unknown, OrderStatus.Failed, true)]
    public void IsAllowedTransitionTo_RetriesFailuresAndEndsAtFinalStates(OrderStatus from, OrderStatus to, bool allowed)
    {
        Assert.Equal(allowed, from.IsAllowedTransitionTo(to));
    }

    [Fact]
    public void OrderStatus_AcceptedComesAfterFailedAndBeforeTheFinalStates()
    {
        // Orders count as at least accepted from Accepted on, which needs Failed below it.
        Assert.True(OrderStatus.Failed < OrderStatus.Accepted);
        // Both final states rank above Accepted, so a check for at least Accepted includes them.
        Assert.True(OrderStatus.ProcessSkipped > OrderStatus.Accepted && OrderStatus.Processed > OrderStatus.Accepted);
    }
}
