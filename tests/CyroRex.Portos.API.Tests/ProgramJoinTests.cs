using System.Text;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.Data.Querying;
using CyroRex.Math;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// What the Program and its Startup join: the order of the configuration sources, the code pages the order slips are
/// written in, and the maps the controllers ask the mapper for.
/// </summary>
[Collection("api")]
public class ProgramJoinTests(ApiFixture api)
{
    /// <summary>
    /// Tests of the configuration order, the code page of the order slips, and the sort-option
    /// mapping.
    /// </summary>
    [Fact]
    public void The_command_line_overrides_the_settings_file()
    {
        const string elsewhere = "mongodb://127.0.0.1:1/elsewhere";
        // The host is only built, not started, and the address is only read back from the
        // configuration.
        using var host = Program.CreateWebHostBuilder([$"--Database:ConnectionString={elsewhere}"]).Build();

        // The command-line value wins over the settings file's value for the same key.
        Assert.Equal(elsewhere, host.Services.GetRequiredService<IConfiguration>()["Database:ConnectionString"]);
    }

    [Fact]
    public async Task A_text_file_order_endpoint_of_the_started_program_appends_the_slip_once_and_marks_its_items_processed()
    {
        // The slip is written in code page 852, which the program's start makes available.
        var path = Path.Combine(Path.GetTempPath(), $"order-endpoint-{Guid.NewGuid():N}.txt");
        var name = $"kitchen-{Guid.NewGuid():N}";
        var endpoints = api.Get<IOrderEndpointManager>();
        // The endpoint is attached at run time under a unique name and writes to a temporary file.
        endpoints.AttachDevice(new OrderEndpoint { Name = name, Type = "TextFile", Address = path, IsActive = true, Settings = new OrderEndpointSettings() });

        var user = new UserInfo("Jana", "jana");
        var order = new Order { Id = "o1", Number = 7, DeviceName = "P01", User = user, Ticket = new OrderTicketInfo("t1", "Stol 4", null, PurchaseType.WalkIn, null) };
        var itemEndpoint = new OrderItemEndpoint(name);
        itemEndpoint.SetStatus(OrderStatus.Created);
        order.Items.Add(new OrderItem { Id = 1, Plu = new OrderItemPlu("Guláš", 12, "Kuchyňa", null), Quantity = new Quantity(2m), Endpoints = new OrderItemEndpoints(new[] { itemEndpoint }) });
        var context = new EndpointOrderContext(order, user, name);

        try
        {
            var device = await endpoints.GetDevice(name, CancellationToken.None);
            await device.ProcessOrderAsync(context, CancellationToken.None);
            // This call uses a new context for the same, already processed order, and the slip
            // must not be appended again.
            await device.ProcessOrderAsync(new EndpointOrderContext(order, user, name), CancellationToken.None);

            // The file is read with the same code page, so "á" and "ň" come back as written.
            var text = File.ReadAllText(path, Encoding.GetEncoding("ibm852"));
            Assert.Contains("#  7", text);
            // Splitting on n occurrences gives n + 1 pieces, so this counts exactly one
            // occurrence.
            Assert.Equal(1, text.Split("2x Guláš").Length - 1);
            Assert.True(context.IsProcessed);
            Assert.True(order.IsProcessed);
        }
        finally
        {
            // The temporary file is removed even when an assertion fails.
            File.Delete(path);
        }
    }

    [Fact]
    public void The_sessions_sort_options_map_through_the_session_dto_the_controller_names()
    {
        var sortOptions = new SortOptionsDto { new SortOptionDto("SessionId", SortOrder.Descending) };

        // "SessionId" names the member on SessionDto, and the mapper carries it over to Session.
        var sort = sortOptions.ToModel<CyroRex.mPOS.API.Infrastructure.DTOs.SessionDto, Session>(api.Get<IMapper>());

        Assert.Equal(new SortOption(typeof(Session), "SessionId", SortOrder.Descending), Assert.Single(sort));
    }
}
