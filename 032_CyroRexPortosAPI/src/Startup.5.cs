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
using CyroRex.mPOS.API.Infrastructure.ActionFilters;
using CyroRex.mPOS.API.Infrastructure.ActionResults;
using CyroRex.mPOS.API.Modules.Licences.Models;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Json;
using CyroRex.mPOS.Core.Validation;
using CyroRex.mPOS.Core.Validation.Members;
using CyroRex.mPOS.Data.MongoDB;
using CyroRex.mPOS.FiscalManager;
using CyroRex.mPOS.OrderManagement;
using CyroRex.NData;
using CyroRex.NData.Infrastructure;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Modules.AuthenticationModule.Filters;
using CyroRex.Portos.API.Modules.DebugModule;
using CyroRex.Portos.API.Modules.SaftModule;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using CyroRex.Portos.Notifications.Core;
using Serilog;
using Swashbuckle.AspNetCore.ReDoc;
using Swashbuckle.AspNetCore.Swagger;
using AuthenticationModuleService = CyroRex.Portos.API.Modules.AuthenticationModule.Services;
using CatalogsFoodCourtModuleService = CyroRex.Portos.API.Modules.CatalogsFoodCourtModule.Services;
using CatalogsModuleService = CyroRex.mPOS.API.Modules.Catalogs.Services;
using Core = CyroRex.Portos.API.Core;
using FiscalPrinterService = CyroRex.mPOS.API.Modules.Fiscal;
using LicenceModuleService = CyroRex.mPOS.API.Modules.Licences.Services;
using NotificationsModuleService = CyroRex.Portos.API.Modules.NotificationsModule.Services;
using OdataV4Service = CyroRex.Data.MongoDB.Services;
using OrdersIntegrationModuleService = CyroRex.Portos.API.Modules.OrdersIntegrationModule.Services;
using OrderManagementService = CyroRex.mPOS.OrderManagement.Services;
using PortosService = CyroRex.Portos.API.Modules.Portos.Services;
using ReportsModuleService = CyroRex.Portos.API.Modules.ReportsModule.Services;
using SaftModuleService = CyroRex.Portos.API.Modules.SaftModule.Services;
using SynchronizationModuleService = CyroRex.Portos.API.Modules.SynchronizationModule.Services;
using SystemModuleService = CyroRex.Portos.API.Modules.SystemModule.Services;
using StaticFilesOptions = CyroRex.mPOS.FiscalManager.StaticFilesOptions;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        /// <summary>
        /// Builds the single object mapper for the service from the shared mapping rules in
        /// CreateMappings. The rules are read once, so a rule added or changed later has no effect
        /// on a mapper that has already been built.
        /// </summary>
        private static IMapper CreateMapper()
        {
            // The constructor runs CreateMappings right away against a fresh configuration
            // expression. An exception thrown by a rule there stops this method, and the mapper is
            // never created.
            var mapperConfiguration = new MapperConfiguration(CreateMappings);
            // The returned IMapper only reads the finished configuration. Create it once and share
            // it rather than calling this method per request, because each call rebuilds every
            // mapping rule. Mappings are checked when they are first used, not here, unless
            // something else asserts the configuration is valid.
            var mapper = mapperConfiguration.CreateMapper();
            return mapper;
        }
    }
}
