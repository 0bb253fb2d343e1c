extern alias portos;

using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Primitives;
using Xunit;
using LegacyOrderQuery = CyroRex.mPOS.Core.Models.Queries.Legacy.V1.OrderQuery;
using PortosOrderEndpointNames = portos::CyroRex.Portos.Core.Models.OrderEndpointNames;
using PortosRoleNames = portos::CyroRex.Portos.Core.Models.RoleNames;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Equality of the core models (006 and 051): equal objects hash alike, and range equality.
/// </summary>
public class ModelEqualityTests
{
    [Fact]
    public void EqualObjects_HashAlike()
    {
        var deposit = new CashTransfer(new Money(20m, "EUR"), new DateTime(2024, 5, 1), new UserInfo("Anna", "anna"));
        var withdrawal = new CashTransfer(new Money(-5m, "EUR"), new DateTime(2024, 5, 2), new UserInfo("Anna", "anna"));

        // The lists compare equal whatever the order of their items.
        var pairs = new (object, object)[]
        {
            (new CashTransfers(new List<CashTransfer> { deposit, withdrawal }), new CashTransfers(new List<CashTransfer> { withdrawal, deposit })),
            (new DeviceRoles(new[] { "Cashier", "Manager" }), new DeviceRoles(new[] { "Manager", "Cashier" })),
            (new OrderEndpointNames(new[] { "Kitchen", "Bar" }), new OrderEndpointNames(new[] { "Bar", "Kitchen" })),
            (new PluCodes(new[] { "8585000000017", "8585000000024" }), new PluCodes(new[] { "8585000000024", "8585000000017" })),
            (new PortosRoleNames(new[] { "Cashier", "Manager" }), new PortosRoleNames(new[] { "Manager", "Cashier" })),
            (new PortosOrderEndpointNames(new[] { "Kitchen", "Bar" }), new PortosOrderEndpointNames(new[] { "Bar", "Kitchen" })),
            // Two queries for the same tickets, each with its own array.
            (new LegacyOrderQuery { TicketIds = new[] { "T1", "T2" } }, new LegacyOrderQuery { TicketIds = new[] { "T1", "T2" } }),
        };

        foreach (var (first, second) in pairs)
        {
            Assert.True(first.Equals(second), first.GetType().Name);
            Assert.True(first.GetHashCode() == second.GetHashCode(), first.GetType().Name);
        }
    }

    [Fact]
    public void DateTimeOffsetRange_TwoRangesOfTheSameBoundsAreEqual()
    {
        var from = new DateTimeOffset(2024, 5, 1, 0, 0, 0, TimeSpan.Zero);
        var to = new DateTimeOffset(2024, 5, 31, 0, 0, 0, TimeSpan.Zero);

        Assert.True(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, to));
        Assert.False(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, from));
    }
}
