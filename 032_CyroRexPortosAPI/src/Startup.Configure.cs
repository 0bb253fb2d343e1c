/*
 * Sets up the service container and the request pipeline. ConfigureServices registers the mapper,
 * settings and application services, then authentication with a JWT bearer scheme and two custom
 * schemes, then MVC with Newtonsoft JSON and FluentValidation, versioning, Swagger and
 * notifications. It copies everything into an Autofac container and returns a provider over it.
 * Configure hooks the lifetime events and orders the middleware.
 */
using System;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.NData.Edm.Mapping;
using CyroRex.NData.Operations.Factories;
using CyroRex.Portos.API.Handlers;
using CyroRex.Portos.API.Infrastructure.Configuration;
using CyroRex.Portos.API.Middlewares;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        public IServiceProvider ConfigureServices(IServiceCollection services)
        {
            var mapper = CreateMapper();
            // The mapper is created once, so RegisterServices receives the same instance that is
            // registered as a singleton.
            services.AddSingleton(mapper);
            services.Configure<ApiSettings>(BindApiSettings);
            RegisterServices(services, mapper);

            services.AddAuthentication(ConfigureAuthentication)
                .AddJwtBearer(ConfigureJwtBearerAuthentication)
                .AddScheme<NWS2AuthenticationOptions, NWS2AuthenticationHandler>(NWS2AuthenticationDefaults.AuthenticationScheme, ConfigureNWS2Authentication)
                .AddScheme<NWS4AuthenticationOptions, NWS4AuthenticationHandler>(NWS4AuthenticationDefaults.AuthenticationScheme, ConfigureNWS4Authentication);
            services.AddAuthorization(ConfigureAuthorization);

            // Endpoint routing is turned off because the pipeline below calls UseMvc, which
            // ASP.NET Core accepts only when EnableEndpointRouting is false.
            services.AddMvc(options => { ConfigureMvc(options); options.EnableEndpointRouting = false; options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true; })
                .AddWebApiConventions()
                .AddNewtonsoftJson(ConfigureJson)
                .AddFluentValidation(ConfigureFluentValidation);
            services.Configure<ApiBehaviorOptions>(ConfigureApiBehavior);
            services.AddApiVersioning(options => options.AssumeDefaultVersionWhenUnspecified = true);
            services.AddSwaggerGen(ConfigureSwaggerGen);
            services.AddSwaggerGenNewtonsoftSupport();
            AddSwaggerExamples(services);
            services.AddNotifications(ConfigureNotifications);
            services.Configure<Microsoft.AspNetCore.Builder.RequestLocalizationOptions>(ConfigureRequestLocalization);

            // Both NData factories are configured before registration, so every resolution gets
            // these already-configured instances.
            var filterOperationFactory = new CompositeQueryModelFilterOperationFactory();
            var filterBuilder = new NDataQueryFilterMappingBuilderFactory();
            ConfigureNData(filterOperationFactory, filterBuilder);
            services.AddSingleton(filterOperationFactory);
            services.AddSingleton<INDataQueryFilterMappingBuilderFactory>(filterBuilder);

            var builder = new ContainerBuilder();
            // Populate must come after every registration above, because services added later
            // would not reach the Autofac container.
            builder.Populate(services);
            this.ApplicationContainer = builder.Build();
            return new AutofacServiceProvider(this.ApplicationContainer);
        }

        public void Configure(IApplicationBuilder app, IApplicationLifetime lifetime)
        {
            lifetime.ApplicationStarted.Register(OnApplicationStarted);
            lifetime.ApplicationStopping.Register(() => OnApplicationStopping(app.ApplicationServices));

            // The exception handler runs first so it wraps everything after it.
            // XAccessTokenToBearerAuthMiddleware runs before UseAuthentication, so the
            // authentication handlers see any change it makes to the request.
            app.UseMiddleware<GlobalExceptionHandlerMiddleware>();
            app.UseRequestLocalization();
            app.UseMiddleware<XAccessTokenToBearerAuthMiddleware>();
            app.UseAuthentication();
            // UseLicence and UseNotifications run after authentication has already processed the
            // request.
            app.UseLicence();
            app.UseNotifications();
            app.UseMvc();
            app.UseSwagger(ConfigureSwagger);
            app.UseReDoc(ConfigureReDoc);
            ConfigureStaticWebServer(app, this.env);
        }
    }
}
