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
    [Fact]
    public void The_command_line_overrides_the_settings_file()
    {
        const string elsewhere = "mongodb://127.0.0.1:1/elsewhere";
        using var host = Program.CreateWebHostBuilder([$"--Database:ConnectionString={elsewhere}"]).Build();

        Assert.Equal(elsewhere, host.Services.GetRequiredService<IConfiguration>()["Database:ConnectionString"]);
    }
}
