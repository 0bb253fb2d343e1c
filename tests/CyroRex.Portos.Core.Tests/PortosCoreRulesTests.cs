/*
 * Checks rules of two model assemblies without a host: the portos-aliased one and the one under
 * the M alias. The rules cover combined discount rates and DiscountRate limits, summing foreign
 * payments, price subtraction and formatting, and range intersection. They also cover average
 * purchase price, cash transfer totals, constraint lookup, required-name codes, change after
 * rounding, the discount filter and the delete-customer right. NullProxy gives the two
 * CustomerService classes do-nothing dependencies, so the delete tests depend only on the right
 * carried by the principal.
 */
extern alias portos;

using portos::CyroRex.Calrevo.Core.Validation;
using portos::CyroRex.Portos.Core.Helpers;
using portos::CyroRex.Portos.Core.Models;
using CyroRex.Validation.Extensions;
using System.Reflection;
using System.Security.Claims;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using M = CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Rules of the Portos core (051): discounts, foreign payments, stock value, cash transfers and validation constraint kinds;
/// with the mPOS core (006): the change of a rounded ticket, the ticket discount filter and the right to delete customers.
/// </summary>
public class PortosCoreRulesTests
{
    [Fact]
    public void CombinedDiscountRate_AppliesTheRatesOneAfterAnother()
    {
        // 100 less 50 % is 50, less 20 % is 40: a combined discount of 60 %, not 70 %.
        var combined = DiscountRateHelper.GetCombinedDiscountRate(new DiscountRate(50m), new DiscountRate(20m));

        Assert.Equal(60m, (decimal)combined);
    }

    [Fact]
    public void CombinedDiscountRate_MissingTicketRateCountsAsNoDiscount()
    {
        // A null ticket rate counts as 0 %, so the combined rate equals the item rate, 12.5.
        var combined = DiscountRateHelper.GetCombinedDiscountRate(new DiscountRate(12.5m), null);

        Assert.Equal(12.5m, (decimal)combined);
    }

    [Fact]
    public void DiscountRate_OutOfRangeOrOverPreciseIsRefused()
    {
        // 100.01 is over 100. 10.005 is in range but has a third decimal, and is refused too.
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiscountRate(100.01m));
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiscountRate(10.005m));
    }

    [Fact]
    public void ForeignPayments_AreSummedInTheDomesticCurrency()
    {
        // 110 USD at rate 1.1 is 110 / 1.1 = 100 EUR, plus 5 EUR already domestic, giving 105.
        var payments = new[] { new ForeignPrice(110m, "USD", "EUR", 1.1m), new ForeignPrice(new Price(5m, "EUR")) };

        // Called by its full aliased name, since the aliased assembly's System.Linq namespace
        // isn't imported here.
        var total = portos::System.Linq.IEnumerableExtensions.SumToDomesticPriceOrDefault(payments, "EUR");

        Assert.Equal(105m, total.Amount);
        Assert.Equal("EUR", total.CurrencyLabel);
    }

    [Fact]
    public void Subtract_FromMissingPrice_GivesTheNegatedPrice()
    {
        Price? noPrice = null;
        UnitPrice? noUnitPrice = null;

        // Subtracting from a null price gives 0 - 5 = -5 and not null, for both Price and
        // UnitPrice.
        Assert.Equal(-5m, (noPrice - new Price(5m, "EUR")).Amount);
        Assert.Equal(-5m, (noUnitPrice - new UnitPrice(5m, "EUR")).Amount);
    }

    [Fact]
    public void Intersection_OfUnboundedAndBoundedRange_IsTheBoundedRange()
    {
        var march = new portos::CyroRex.Portos.Core.Models.Primitives.DateTimeOffsetRange(
            new DateTimeOffset(2024, 3, 1, 0, 0, 0, TimeSpan.Zero), new DateTimeOffset(2024, 3, 31, 0, 0, 0, TimeSpan.Zero));

        // A default range has no bounds, so intersecting it with march gives march unchanged.
        Assert.Equal(march, new portos::CyroRex.Portos.Core.Models.Primitives.DateTimeOffsetRange().Intersection(march));
    }

    [Fact]
    public void ToString_PriceWithoutCurrencyLabel_WritesTheAmount()
    {
        // Invariant culture fixes "." as the separator; a null label still writes the amount with
        // two decimals.
        Assert.StartsWith("5.00", new Price(5m, (string)null!).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.StartsWith("5.00", new UnitPrice(5m, (string)null!).ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void Plu_AveragePurchasePrice_IsStockValueOverQuantityOnlyForPositiveStock()
    {
        // 100 / 4 gives 25.
        var plu = new Plu { StockValue = new UnitPrice(100m, "EUR"), StockQuantity = new CyroRex.Math.Quantity(4m, "ks") };
        Assert.Equal(25m, plu.AveragePurchasePrice!.Value.Amount);

        // With zero stock there is no average, so the result is null and no division by zero
        // happens.
        plu.StockQuantity = new CyroRex.Math.Quantity(0m, "ks");
        Assert.Null(plu.AveragePurchasePrice);
    }

    [Fact]
    public void DailySalesReport_CountsPositiveCashTransfersAsDepositsTheOthersAsWithdrawals()
    {
        // 20 counts as a deposit, and -5 as a withdrawal whose amount keeps its minus sign.
        var report = new DailySalesReport
        {
            CurrencyLabel = "EUR",
            CashTransfers = new CashTransfers(new List<CashTransfer>
            {
                new CashTransfer(new Price(20m, "EUR"), DateTime.UtcNow, null),
                new CashTransfer(new Price(-5m, "EUR"), DateTime.UtcNow, null),
            }),
        };

        Assert.Equal(20m, report.DepositsAmount.Amount);
        Assert.Equal(1u, report.WithdrawalsCount);
        Assert.Equal(-5m, report.WithdrawalsAmount.Amount);
    }

    [Fact]
    public void ValidationConstraint_KindsAreFoundByNameAndValue()
    {
        // Lookups by name and by value; TryParse on an unknown name returns false instead of
        // throwing.
        Assert.Equal(ValidationConstraint.Unique, ValidationConstraint.FromName("Unique"));
        Assert.Equal(ValidationConstraint.Required, ValidationConstraint.FromValue(1));
        Assert.False(ValidationConstraint.TryParse("Missing", out _));
    }

    [Fact]
    public void Validate_TicketWithoutName_FailsWithTheRequiredCode()
    {
        // Both tickets have an empty Name, and each gives exactly one failure on Name.
        var failure = new Ticket("EUR") { Name = "" }.Validate().Errors.Single(e => e.MemberName == nameof(Ticket.Name));
        var mposFailure = new CyroRex.mPOS.Core.Models.Ticket { Name = "" }.Validate().Errors.Single(e => e.MemberName == nameof(Ticket.Name));

        // The portos ticket codes the failure by name and the M ticket by number.
        Assert.Equal("Required", failure.Code);
        Assert.Equal("1", mposFailure.Code);
    }

    [Fact]
    public void GetAmountToReturn_CountsTheRoundingAsIsPaidDoes()
    {
        // 9.98 rounded up by 0.02 and paid with 10.00 in cash leaves no change.
        var cash = new M.TicketPaymentTypeInfo(1, true, "Cash", M.PaymentTypeCategory.Cash);
        // Adding the 0.02 rounding to 9.98 makes 10.00 due.
        var ticket = new M.Ticket("EUR", "POS1", null) { RoundingAmount = new CyroRex.Math.Money(0.02m, "EUR") };
        ticket.Items.Add(new M.TicketItem(new M.TicketItemPlu(new M.TicketItemPluData { Name = "Coffee" }))
        {
            UnitPriceBrutto = new CyroRex.Math.Money(9.98m, "EUR"),
            Quantity = new CyroRex.Math.Quantity(1m),
        });
        // Exactly 10.00 paid in cash.
        ticket.Payments.Add(new M.TicketPayment(cash, new CyroRex.Math.MoneyInfo(new CyroRex.Math.Money(10m, "EUR"))));
        // Same amounts for the portos ticket, whose items and payments go through its constructor.
        var portosTicket = new Ticket("EUR",
            new[] { new TicketItem(new TicketItemPlu(new TicketItemPluData { Name = "Coffee" })) { UnitPrice = new UnitPrice(9.98m, "EUR"), Quantity = new CyroRex.Math.Quantity(1m) } },
            new[] { new TicketPayment(new TicketPaymentTypeInfo(1, true, "Cash", PaymentTypeCategory.Cash), new ForeignPrice(new Price(10m, "EUR"))) })
        { RoundingAmount = new Price(0.02m, "EUR") };

        // IsPaid and GetAmountToReturn must agree: the ticket is paid and the change is zero.
        Assert.True(ticket.IsPaid);
        Assert.Equal(0m, ticket.GetAmountToReturn().Amount);
        Assert.True(portosTicket.IsPaid);
        Assert.Equal(0m, portosTicket.GetAmountToReturn().Amount);
    }

    [Fact]
    public void TicketHasDiscountFilter_MatchesDiscountedNotReturnedLines()
    {
        // Local builder for a one-line ticket at 2 EUR with the given quantity and discount rate.
        M.Ticket TicketWith(decimal quantity, decimal discountRate)
        {
            var ticket = new M.Ticket("EUR", "POS1", null);
            ticket.Items.Add(new M.TicketItem(new M.TicketItemPlu(new M.TicketItemPluData { Name = "Coffee" }))
            {
                UnitPriceBrutto = new CyroRex.Math.Money(2m, "EUR"),
                Quantity = new CyroRex.Math.Quantity(quantity),
                DiscountRate = discountRate,
            });
            return ticket;
        }
        var hasDiscount = new CyroRex.mPOS.Core.Models.Queries.TicketHasDiscountFilterOperation(true);

        // A sold line with a 10 % discount passes.
        Assert.True(hasDiscount.Passes(TicketWith(1m, 10m)));
        // A returned line with negative quantity fails; it also has no discount.
        Assert.False(hasDiscount.Passes(TicketWith(-1m, 0m)));
    }

    /// <summary>
    /// DispatchProxy for any interface T. A call returning Task gets a finished task, and a
    /// Task&lt;T&gt; call gets one whose result is null. Any other call returns null.
    /// </summary>
    public class NullProxy<T> : DispatchProxy
    {
        public static T Create() => DispatchProxy.Create<T, NullProxy<T>>();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            var type = targetMethod!.ReturnType;
            if (type == typeof(Task))
                return Task.CompletedTask;
            // Builds Task.FromResult for the awaited type at run time by reflection. A null
            // argument becomes the default value when that type is a value type.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new object?[] { null });
            return null;
        }
    }

    /// <summary>
    /// Claims for a user with one role claim and the two device claims.
    /// </summary>
    private static IEnumerable<Claim> UserWithRight(string right) => new[]
    {
        new Claim(ClaimTypes.NameIdentifier, "1"),
        new Claim(ClaimTypes.Name, "anna"),
        new Claim(ClaimTypes.Role, right),
        new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim", "BO1"),
        new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim", "BackOffice"),
    };

    [Fact]
    public async Task DeleteCustomer_NeedsTheCustomerDeleteRight()
    {
        // Every dependency except the logger factory and locker is a NullProxy, so repository
        // calls give null results.
        var service = new CyroRex.mPOS.Core.Services.CustomerService(NullLoggerFactory.Instance,
            NullProxy<CyroRex.mPOS.Core.Interfaces.Events.IEventAggregator>.Create(), NullProxy<CyroRex.mPOS.Core.Interfaces.INotificationService>.Create(),
            NullProxy<CyroRex.mPOS.Core.Interfaces.Repositories.ICustomerRepository>.Create(), new CyroRex.mPOS.Core.Services.ResourceLocker());
        var portosService = new portos::CyroRex.Portos.Core.Services.CustomerService(NullLoggerFactory.Instance,
            NullProxy<portos::CyroRex.Portos.Core.Interfaces.Events.IEventAggregator>.Create(), NullProxy<portos::CyroRex.Portos.Core.Interfaces.INotificationService>.Create(),
            NullProxy<portos::CyroRex.Portos.Core.Interfaces.Repositories.ICustomerRepository>.Create(), new portos::CyroRex.Portos.Core.Services.ResourceLocker(NullLoggerFactory.Instance));
        // Local builders of a principal holding only the given right, one for each assembly.
        M.Security.PortosPrincipal User(string right) => new(new M.Security.PortosIdentity(UserWithRight(right), "test"));
        portos::CyroRex.Portos.Core.Models.Security.PortosPrincipal PortosUser(string right) => new(new portos::CyroRex.Portos.Core.Models.Security.PortosIdentity(UserWithRight(right), "test"));

        // customerDelete allows the call; with the proxied repository returning null, the result
        // is null.
        Assert.Null(await service.DeleteByCardId(User("customerDelete"), "C1", CancellationToken.None));
        // userDelete isn't the customer delete right, so UnauthorizedException is expected.
        await Assert.ThrowsAsync<CyroRex.mPOS.Core.Exceptions.UnauthorizedException>(() => service.DeleteByCardId(User("userDelete"), "C1", CancellationToken.None));
        Assert.Null(await portosService.Delete(PortosUser("customerDelete"), "C1", CancellationToken.None));
        Assert.Null(await portosService.DeleteByExternalId(PortosUser("customerDelete"), "C1", CancellationToken.None));
        await Assert.ThrowsAsync<portos::CyroRex.Portos.Core.Exceptions.UnauthorizedException>(() => portosService.Delete(PortosUser("userDelete"), "C1", CancellationToken.None));
        await Assert.ThrowsAsync<portos::CyroRex.Portos.Core.Exceptions.UnauthorizedException>(() => portosService.DeleteByExternalId(PortosUser("userDelete"), "C1", CancellationToken.None));
    }
}
