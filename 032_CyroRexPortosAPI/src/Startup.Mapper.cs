/*
 * Builds an AutoMapper mapper for Startup by running the CreateMappings callback inside a new
 * MapperConfiguration and creating the mapper from it.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using AutoMapper;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using CyroRex.Data;
using CyroRex.Data.MongoDB;
using CyroRex.EventAggregator;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validation;
using CyroRex.mPOS.Data.MongoDB;
using CyroRex.mPOS.FiscalManager;
using CyroRex.mPOS.OrderManagement;
using CyroRex.NData;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using Serilog;
using Swashbuckle.AspNetCore.ReDoc;
using Swashbuckle.AspNetCore.Swagger;
using Core = CyroRex.Portos.API.Core;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        /// <summary>
        /// Each call builds a new configuration and mapper, with nothing cached here, so callers
        /// that want one shared instance must keep the result.
        /// </summary>
        private static IMapper CreateMapper()
        {
            // CreateMappings is passed as a method group, which AutoMapper invokes during
            // construction to register the type maps.
            var mapperConfiguration = new MapperConfiguration(CreateMappings);
            // The mapper uses the maps registered by that callback for its Map calls.
            return mapperConfiguration.CreateMapper();
        }
    }
}
