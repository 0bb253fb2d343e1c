/*
 * Checks copies of models from two assemblies, the one referenced directly and the one under the
 * portos extern alias. DeepClone must leave unset Preferences and Roles null and give lists and
 * nested objects their own instances. It must also keep equality, the version and the credit
 * transaction numbering, and ToModel must carry _v over as the version. Each test builds a small
 * model, copies it, then compares or changes the copy.
 */
extern alias portos;

using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using Xunit;
using PortosBackOfficeDevice = portos::CyroRex.Portos.Core.Models.BackOfficeDevice;
using PortosCashRegisterDevice = portos::CyroRex.Portos.Core.Models.CashRegisterDevice;
using P = portos::CyroRex.Portos.Core.Models;
using PortosToolDevice = portos::CyroRex.Portos.Core.Models.ToolDevice;
using PortosUserProfileDto = portos::CyroRex.Portos.Core.DTOs.UserProfileDto;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Copies of the core models (006 and 051): deep clones and models read back from their transfer objects.
/// </summary>
public class ModelCopyTests
{
    [Fact]
    public void DeepClone_DeviceWithoutPreferencesAndRoles_KeepsThemMissing()
    {
        // The bare names are the directly referenced models and the Portos-prefixed aliases the
        // portos ones, so each device kind is cloned from both assemblies.
        var cashRegister = new CashRegisterDevice { Name = "POS1" }.DeepClone();
        var pda = new PDADevice { Name = "PDA1" }.DeepClone();
        var portosCashRegister = new PortosCashRegisterDevice { Name = "POS2" }.DeepClone();
        var backOffice = new BackOfficeDevice { Name = "BO1" }.DeepClone();
        var tool = new ToolDevice { Name = "TOOL1" }.DeepClone();
        var portosBackOffice = new PortosBackOfficeDevice { Name = "BO2" }.DeepClone();
        var portosTool = new PortosToolDevice { Name = "TOOL2" }.DeepClone();

        Assert.Equal("POS1", cashRegister.Name);
        Assert.Null(cashRegister.Preferences);
        Assert.Equal("PDA1", pda.Name);
        Assert.Null(pda.Roles);
        Assert.Equal("POS2", portosCashRegister.Name);
        Assert.Null(portosCashRegister.Preferences);
        Assert.Null(backOffice.Preferences);
        Assert.Null(tool.Roles);
        Assert.Null(portosBackOffice.Preferences);
        Assert.Null(portosTool.Preferences);
    }

    [Fact]
    public void DeepClone_OfCodeOrEndpointList_TakesNewItems()
    {
        // Each clone grows from one item to two. Only the clones are counted here; the sources
        // aren't checked.
        var codes = new PluCodes(new[] { "8585000000017" }).DeepClone();
        var endpoints = new OrderEndpointNames(new[] { "Kitchen" }).DeepClone();

        codes.Add("8585000000024");
        endpoints.Add("Bar");

        Assert.Equal(2, codes.Count);
        Assert.Equal(2, endpoints.Count);
    }

    [Fact]
    public void DeepClone_ReceiptItemWithArticle_KeepsACopyOfTheArticle()
    {
        var item = new PluReceiptItemDto { Plu = new PluDto { Name = "Coffee" } };
        var clone = item.DeepClone();

        Assert.Equal("Coffee", clone.Plu?.Name);
        // NotSame shows the article was copied into a new object and not shared.
        Assert.NotSame(item.Plu, clone.Plu);
    }

    [Fact]
    public void DeepClone_Order_TakesNewEndpointStatuses()
    {
        var order = new Order { Items = new OrderItems { new OrderItem { Endpoints = new OrderItemEndpoints { new OrderItemEndpoint("Kitchen") } } } };
        var clone = order.DeepClone();

        // Changing the clone's status leaves the source's at Unknown, which shows the endpoint
        // items are separate objects.
        clone.Items[0].SetStatus("Kitchen", OrderStatus.Created);

        Assert.Equal(OrderStatus.Unknown, order.Items[0].Endpoints[0].OrderItemStatus);
        Assert.Equal(OrderStatus.Created, clone.Items[0].Endpoints[0].OrderItemStatus);
    }

    [Fact]
    public void UserDevice_DeepClone_EqualsItsSource()
    {
        // A device with roles and preferences, so equality and the hash code cover both
        // collections.
        var device = new P.UserDevice(new P.Device(new P.DeviceCreateContext
        {
            Name = "POS1",
            EnvName = "CashRegister",
            Roles = new P.RoleNames(new[] { "Cashier" }),
            Preferences = new P.DevicePreferences(new Dictionary<string, string> { ["Printer"] = "P1" }),
        }));
        var clone = device.DeepClone();

        Assert.Equal(device, clone);
        Assert.Equal(device.GetHashCode(), clone.GetHashCode());
    }

    [Fact]
    public void Customer_DeepClone_GivesANewTransactionTheNextId()
    {
        // Local helper building a deposit of the given amount in EUR.
        P.CreateCustomerCreditTransaction Deposit(decimal amount) => new() { Amount = new P.Price(amount, "EUR"), Type = P.CustomerCreditTransactionType.Deposit, CreationTime = DateTime.UtcNow };
        var customer = new P.Customer(new P.Customer.CreateCustomer { Id = "C1", CreditCurrencyLabel = "EUR", Meta = new() });
        customer.TryAddCreditTransaction(Deposit(10m), out _);
        customer.TryAddCreditTransaction(Deposit(5m), out _);

        // After two deposits, the clone is expected to hand out id "3", continuing the source's
        // numbering.
        Assert.True(customer.DeepClone().TryAddCreditTransaction(Deposit(1m), out var added));
        Assert.Equal("3", added.Id);
    }

    [Fact]
    public void StockTaking_DeepClone_KeepsTheVersion()
    {
        // Built through the DTO's ToModel, so _v = 4 becomes the version the clone must keep.
        var stockTaking = new portos::CyroRex.Portos.Core.DTOs.StockTakingDto { Id = "S1", CreatedBy = new portos::CyroRex.Portos.Core.DTOs.UserInfoDto { Name = "Anna", UserName = "anna" }, CurrencyLabel = "EUR", _v = 4 }.ToModel();

        Assert.Equal(4, stockTaking.DeepClone().GetVersion());
    }

    [Fact]
    public void UserProfileDto_ToModel_KeepsTheVersion()
    {
        var profile = new UserProfileDto { UserName = "anna", _v = 7 }.ToModel();
        var portosProfile = new PortosUserProfileDto { Id = "anna", UserName = "anna", _v = 7 }.ToModel();

        // The expected values are written as 7u and 7 to match the version types of the two
        // models.
        Assert.Equal(7u, profile.GetVersion());
        Assert.Equal(7, portosProfile.GetVersion());
    }
}
