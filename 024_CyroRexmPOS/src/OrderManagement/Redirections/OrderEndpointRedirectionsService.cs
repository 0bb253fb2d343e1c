/*
 * Loads redirection rules once from the OrderRedirections configuration section and, for each
 * order, collects the rules that apply to it. A missing section yields inactive, empty settings
 * silently. Invalid content is logged and replaced by the same defaults. TryGetRedirectionContext
 * filters the stored rules with IsApplicable and passes the matches, in configuration order, to an
 * OrderEndpointRedirectionContext that answers per-endpoint lookups.
 */
using FluentValidation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs;
using System;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    public sealed class OrderEndpointRedirectionsService : IOrderEndpointRedirectionsService
    {
        private readonly ILogger logger;
        private readonly OrderEndpointRedirectionsSettings settings;

        private const string ConfigurationSectionName = "OrderRedirections";

        public OrderEndpointRedirectionsService(IConfiguration configuration, ILoggerFactory loggerFactory)
        {
            // The logger has to exist before GetSettings runs, because GetSettings logs invalid
            // configuration.
            logger = loggerFactory.CreateLogger<OrderEndpointRedirectionsService>();
            settings = GetSettings(configuration);
        }

        public bool TryGetRedirectionContext(Order order, out IOrderEndpointRedirectionContext context)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // When redirection is switched off globally, no context is returned even if individual
            // rules are active.
            if (settings.IsActive)
            {
                var applicableRedirections = settings.Redirections.Where(i => i.IsApplicable(order)).ToList();

                // When no rule applies, the method returns false rather than an empty context.
                if (applicableRedirections.Count > 0)
                {
                    logger.LogDebug("{applicableRedirectionsCount} applicable redirection(s) found for order #{orderNumber}", applicableRedirections.Count, order.Number);

                    context = new OrderEndpointRedirectionContext(applicableRedirections);

                    return true;
                }
            }

            context = null;

            return false;
        }

        private OrderEndpointRedirectionsSettings GetSettings(IConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            var redirectionSettingsSection = configuration.GetSection(ConfigurationSectionName);

            if (!redirectionSettingsSection.Exists())
            {
                return OrderEndpointRedirectionsSettings.CreateDefault();
            }

            var redirectionsDto = new OrderEndpointRedirectionsSettingsDto();

            try
            {
                // Bind copies matching configuration keys onto the DTO. ToModel then validates the
                // result and may throw ValidationException.
                redirectionSettingsSection.Bind(redirectionsDto);

                return redirectionsDto.ToModel();
            }
            catch (ValidationException ex)
            {
                // Only validation failures fall back to defaults, so a bad section disables
                // redirection rather than stopping startup.
                logger.LogError(ex, "The configuration for order endpoint redirections (section name {sectionName}) is invalid, default (empty) settings will be used.", ConfigurationSectionName);

                return OrderEndpointRedirectionsSettings.CreateDefault();
            }
            catch (Exception ex)
            {
                // Any other error is wrapped and stops service construction. For example, an item
                // whose origin equals its destination passes validation but throws
                // InvalidOperationException from its constructor.
                throw new InvalidOperationException("Unexpected error when loading configuration for order endpoint redirection.", ex);
            }
        }
    }
}
