/*
 * Configuration callbacks for the ASP.NET Core host, kept in a partial Startup class: settings
 * loading, Swagger and ReDoc documents, MVC model binders, JSON serialization, API error
 * responses, FluentValidation, request localization and static files. Settings go through
 * CreateApiSettings, which builds and validates them. OnConfigurationChanged replaces the
 * ApiSettings property with a freshly built instance. The Swagger document name "v1", the version
 * filter and the ReDoc spec URL must agree on the same version string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using AutoMapper;
using Autofac;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.StaticFiles.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using CyroRex.Data;
using CyroRex.Data.MongoDB;
using CyroRex.mPOS.Data.MongoDB.Repositories;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Infrastructure;
using CyroRex.Portos.API.Infrastructure.Configuration;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Portos.API.ModelBinding;
using CyroRex.Portos.API.Swagger;
using CyroRex.Validation.Extensions;
using Serilog;
using Swashbuckle.AspNetCore.Filters;
using Swashbuckle.AspNetCore.ReDoc;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.OpenApi.Models;

namespace CyroRex.Portos.API
{
	public partial class Startup
	{
		/// <summary>
		/// The settings object is returned only after ValidateAndThrow has run on it.
		/// </summary>
		private static ApiSettings CreateApiSettings(IConfiguration configuration)
		{
			var settings = new ApiSettings(configuration);
			settings.ValidateAndThrow();

			return settings;
		}

		/// <summary>
		/// The property is assigned only after CreateApiSettings returns, so a failing validation
		/// leaves the previous ApiSettings in place and the exception propagates to the caller.
		/// </summary>
		private void OnConfigurationChanged()
		{
			ApiSettings = CreateApiSettings(Configuration);
		}

		/// <summary>
		/// The old value is ignored; only the new settings are forwarded to the single-argument
		/// overload.
		/// </summary>
		private void OnApiSettingsChanged(ApiSettings value, ApiSettings oldValue)
		{
			OnApiSettingsChanged(value);
		}

		private void OnApiSettingsChanged(ApiSettings settings)
		{
		}

		private void AddSwaggerExamples(IServiceCollection services)
		{
			services.AddSwaggerExamples();
		}

		private void ConfigureSwaggerGen(SwaggerGenOptions options)
		{
			// The document name matters: the inclusion predicate below strips the leading 'v' and
			// parses the rest as an API version.
			options.SwaggerDoc("v1", new OpenApiInfo
			{
				Title = "Portos.API",
				Version = "v1",
				Description = "REST API rozhranie pre riešenie Portos.",
				Contact = new OpenApiContact
				{
					Name = "Example Company, s.r.o.",
					Email = "info@company.example",
					Url = new Uri("https://www.company.example")
				}
			});

			// The scheme is an ApiKey read from the Authorization header, so the UI sends the
			// entered text unchanged and the user must type the "Bearer " prefix.
			options.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
			{
				In = ParameterLocation.Header,
				Description = "Please insert JWT with Bearer into field",
				Name = "Authorization",
				Type = SecuritySchemeType.ApiKey
			});
			// Requires the Bearer scheme on every operation, with an empty scope list.
			options.AddSecurityRequirement(new OpenApiSecurityRequirement {
				{ new OpenApiSecurityScheme { Reference = new OpenApiReference { Type = ReferenceType.SecurityScheme, Id = "Bearer" } }, new List<string>() },
			});

			// The XML file is expected in the base directory and named after the assembly, so the
			// build must emit documentation output there.
			var xmlFile = $"{Path.Combine(AppContext.BaseDirectory, $"{typeof(Startup).GetTypeInfo().Assembly.GetName().Name}.xml")}";
			options.IncludeXmlComments(xmlFile);
			options.ExampleFilters();

			// Example: for doc "v1", "1" parses to version 1.0, and an action is listed only if
			// its controller lists 1.0 in an ApiVersionAttribute. Actions without method info, or
			// on controllers without that attribute, are left out.
			options.DocInclusionPredicate((docName, apiDesc) =>
			{
				if (!ApiVersion.TryParse(docName.TrimStart('v'), out var docApiVersion))
					return false;

				if (!apiDesc.TryGetMethodInfo(out var methodInfo))
					return false;

				// Only attributes on the declaring controller type, including inherited ones, are
				// read; versions placed on the action method itself are not considered.
				var actionApiVersionModel = methodInfo.DeclaringType
					.GetCustomAttributes(true)
					.OfType<ApiVersionAttribute>()
					.SelectMany(attr => attr.Versions);

				return actionApiVersionModel.Any(v => v == docApiVersion);
			});

			options.OperationFilter<RemoveVersionParameters>();
			options.DocumentFilter<SetVersionInPaths>();
		}

		private void ConfigureMvc(MvcOptions options)
		{
			AddFilters(options.Filters);

			// Each Insert(0) pushes earlier entries down, so the final order is the reverse of
			// this listing. The Pagination binder ends up first and ArrayModelBinderProvider last,
			// and all of them come ahead of the built-in providers.
			options.ModelBinderProviders.Insert(0, new ArrayModelBinderProvider());
			options.ModelBinderProviders.Insert(0, new QueryFilterModelBinderProvider());
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(CountOptions), new CountOptionsModelBinder()));
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(CountOptions?), new CountOptionsModelBinder()));
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(IncludeOptionsDto), new IncludeOptionsDtoModelBinder()));
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(SortOptionsDto), new SortOptionsDtoModelBinder()));
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(Pagination?), new PaginationModelBinder()));
			options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(Pagination), new PaginationModelBinder()));
		}

		private void AddFilters(FilterCollection filters)
		{
		}

		private void ConfigureJson(MvcNewtonsoftJsonOptions opts)
		{
			// Lets formatter exception messages reach ModelState, so clients see why a JSON body
			// failed to parse.
			opts.AllowInputFormatterExceptionMessages = true;

			// Dates are written in ISO form and converted to UTC, and date-like strings are read
			// as DateTime. DefaultContractResolver keeps property names as declared, and enums
			// travel as their names.
			opts.SerializerSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
			opts.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
			opts.SerializerSettings.DateParseHandling = DateParseHandling.DateTime;
			opts.SerializerSettings.ContractResolver = new DefaultContractResolver();
			opts.SerializerSettings.Converters.Add(new StringEnumConverter());
		}

		private void ConfigureApiBehavior(ApiBehaviorOptions options)
		{
			// Keeps client-error results mapped to ProblemDetails bodies, whose 404 title is set
			// below.
			options.SuppressMapClientErrors = false;
			// Invalid model state goes through the
			// factory below, which returns an HttpError body; in development that body includes
			// more detail than in other environments.


			options.ClientErrorMapping[404].Title = "Záznam sa nenašiel";

			options.InvalidModelStateResponseFactory = context =>
			{
				// The environment is checked on each invalid request, through the env field
				// captured by the lambda.
				var environmentIsDevelopment = this.env.IsDevelopment();
				var httpError = new System.Web.Http.HttpError(context.ModelState, environmentIsDevelopment);
				return new BadRequestObjectResult(httpError);
			};
		}

		private void ConfigureFluentValidation(FluentValidationMvcConfiguration configuration)
		{
			// Validation messages follow the current UI culture, which request localization sets.
			// DataAnnotations still run, and nested objects are validated only where a rule asks
			// for it explicitly.
			ValidatorOptions.Global.LanguageManager.Enabled = true;
			configuration.DisableDataAnnotationsValidation = false;
			configuration.ImplicitlyValidateChildProperties = false;

			// Validators are scanned from two assemblies, the one holding ApiRoutes and the one
			// holding Startup.
			configuration.RegisterValidatorsFromAssemblyContaining<ApiRoutes>();
			configuration.RegisterValidatorsFromAssemblyContaining<Startup>();
		}

		private void ConfigureRequestLocalization(RequestLocalizationOptions options)
		{
			// The same list serves formatting and UI cultures; a request for any other culture
			// falls back to sk-SK.
			var supportedCultures = new[]
			{
				new CultureInfo("sk-SK"),
				new CultureInfo("en-GB"),
			};

			options.DefaultRequestCulture = new RequestCulture("sk-SK");
			options.SupportedCultures = supportedCultures;
			options.SupportedUICultures = supportedCultures;
		}

		private void OnApplicationStarted()
		{
		}

		private void ConfigureSwagger(SwaggerOptions options)
		{
		}

		private void ConfigureReDoc(ReDocOptions options)
		{
			// ReDoc is served under /docs and reads the JSON of the "v1" document registered in
			// ConfigureSwaggerGen.
			options.RoutePrefix = "docs";
			options.SpecUrl = "/swagger/v1/swagger.json";
			options.DocumentTitle = "Portos.API v1";
		}

		private void ConfigureStaticWebServer(IApplicationBuilder app, IHostingEnvironment env)
		{
			var fileProvider = new SharedOptions();
			var staticOptions = new StaticFileOptions(fileProvider)
			{
				OnPrepareResponse = ctx =>
				{
					// Every file served with these options tells the browser not to cache it and
					// to refetch it each time.
					ctx.Context.Response.GetTypedHeaders().CacheControl = new CacheControlHeaderValue()
					{
						NoCache = true,
						NoStore = true,
						MustRevalidate = true,
					};
				}
			};

			// A second provider over the web root, with directory listings disabled.
			var fileServerFileProvider = new PhysicalFileProvider(env.WebRootPath);
			var fileServerOptions = new FileServerOptions
			{
				EnableDirectoryBrowsing = false,
				FileProvider = fileServerFileProvider,
			};
			app.UseDefaultFile("/index.html");
			app.UseDefaultFiles();
			app.UseStaticFiles(staticOptions);
			app.UseFileServer(fileServerOptions);
		}

		private void OnApplicationStopping(IServiceProvider applicationServices)
		{
		}

		/// <summary>
		/// Copies matching configuration keys onto the properties of the existing settings object
		/// rather than creating a new one.
		/// </summary>
		private void BindApiSettings(ApiSettings settings) => Configuration.Bind(settings);
	}
}
