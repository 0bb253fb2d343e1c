extern alias portos;

using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Primitives;
using Xunit;
using LegacyOrderQuery = CyroRex.mPOS.Core.Models.Queries.Legacy.V1.OrderQuery;
using P = portos::CyroRex.Portos.Core.Models;
using PortosOrderEndpointNames = portos::CyroRex.Portos.Core.Models.OrderEndpointNames;
using PortosRoleNames = portos::CyroRex.Portos.Core.Models.RoleNames;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Equality of the core models (006 and 051): equal objects hash alike, and range equality.
/// </summary>
public class ModelEqualityTests
{
    /// <summary>
    /// The devices differ only by name, so the order of items is the only thing that differs within
    /// each pair.
    /// </summary>
    private static UserDevice Device(string name) => new UserDevice { Name = name, EnvName = "Sale" };

    [Fact]
    public void EqualObjects_HashAlike()
    {
        var deposit = new CashTransfer(new Money(20m, "EUR"), new DateTime(2024, 5, 1), new UserInfo("Anna", "anna"));
        var withdrawal = new CashTransfer(new Money(-5m, "EUR"), new DateTime(2024, 5, 2), new UserInfo("Anna", "anna"));
        var cash = new TicketPayment(new TicketPaymentTypeInfo(1, true, "Cash", PaymentTypeCategory.Cash), new MoneyInfo(10m));
        var card = new TicketPayment(new TicketPaymentTypeInfo(2, false, "Card", PaymentTypeCategory.CreditCard), new MoneyInfo(5m));
        var low = new VatIncome(1, 10, new Money(11m, "EUR"), new Money(1m, "EUR"));
        var high = new VatIncome(2, 20, new Money(12m, "EUR"), new Money(2m, "EUR"));
        var lowPortos = new P.VatIncome(new P.VatCategory(1), new P.VatRate(10), new P.Price(11m, "EUR"), new P.Price(1m, "EUR"));
        var highPortos = new P.VatIncome(new P.VatCategory(2), new P.VatRate(20), new P.Price(12m, "EUR"), new P.Price(2m, "EUR"));

        // The lists compare equal whatever the order of their items.
        var pairs = new (object, object)[]
        {
            (new CashTransfers(new List<CashTransfer> { deposit, withdrawal }), new CashTransfers(new List<CashTransfer> { withdrawal, deposit })),
            (new DeviceRoles(new[] { "Cashier", "Manager" }), new DeviceRoles(new[] { "Manager", "Cashier" })),
            (new OrderEndpointNames(new[] { "Kitchen", "Bar" }), new OrderEndpointNames(new[] { "Bar", "Kitchen" })),
            (new PluCodes(new[] { "8585000000017", "8585000000024" }), new PluCodes(new[] { "8585000000024", "8585000000017" })),
            (new PortosRoleNames(new[] { "Cashier", "Manager" }), new PortosRoleNames(new[] { "Manager", "Cashier" })),
            (new PortosOrderEndpointNames(new[] { "Kitchen", "Bar" }), new PortosOrderEndpointNames(new[] { "Bar", "Kitchen" })),
            (new TicketItemPluOrderEndpointNames(new[] { "Bar", "Kitchen" }), new TicketItemPluOrderEndpointNames(new[] { "Kitchen", "Bar" })),
            (new TicketPayments(new[] { cash, card }), new TicketPayments(new[] { card, cash })),
            (new VatIncomes(new[] { low, high }), new VatIncomes(new[] { high, low })),
            (new P.VatIncomes(new[] { lowPortos, highPortos }), new P.VatIncomes(new[] { highPortos, lowPortos })),
            (new UserDeviceList(new[] { Device("POS1"), Device("POS2") }), new UserDeviceList(new[] { Device("POS2"), Device("POS1") })),
            (new UserProfile { UserName = "anna", Name = "Anna", Devices = new[] { Device("POS1"), Device("POS2") } },
                new UserProfile { UserName = "anna", Name = "Anna", Devices = new[] { Device("POS2"), Device("POS1") } }),
            // Two queries for the same tickets, each with its own array.
            (new LegacyOrderQuery { TicketIds = new[] { "T1", "T2" } }, new LegacyOrderQuery { TicketIds = new[] { "T1", "T2" } }),
        };

        // Each pair must be equal and share a hash code. The type name in the message tells which
        // pair failed.
        foreach (var (first, second) in pairs)
        {
            Assert.True(first.Equals(second), first.GetType().Name);
            // An order-independent Equals needs an order-independent hash, or lists that compare
            // equal would hash apart.
            Assert.True(first.GetHashCode() == second.GetHashCode(), first.GetType().Name);
        }
    }

    [Fact]
    public void DateTimeOffsetRange_TwoRangesOfTheSameBoundsAreEqual()
    {
        var from = new DateTimeOffset(2024, 5, 1, 0, 0, 0, TimeSpan.Zero);
        var to = new DateTimeOffset(2024, 5, 31, 0, 0, 0, TimeSpan.Zero);

        // Two separately built ranges with the same bounds must compare equal with ==.
        Assert.True(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, to));
        // The same start with a different end must not be equal.
        Assert.False(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, from));
    }
}
