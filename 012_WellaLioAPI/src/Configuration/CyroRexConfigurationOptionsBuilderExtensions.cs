/*
 * Binds an options type to the API configuration. Whenever the options are built, the stored
 * configuration is loaded and handed to a callback that copies values into them. A change-token
 * source is registered so that options monitors rebuild the options when the API configuration
 * signals a change.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using WellaLio.API.DependencyInjection;
using System;

namespace WellaLio.API.Configuration
{
   internal static class CyroRexConfigurationOptionsBuilderExtensions
   {
      public static OptionsBuilder<TOptions> DependsOnApiConfiguration<TOptions>(
         this OptionsBuilder<TOptions> self,
         Action<ApiConfiguration, TOptions> configure = default,
         string name = default)
         where TOptions : class
      {
         // Transient, so a fresh post-configure step is resolved each time the options are built;
         // a null name applies it to every named instance of TOptions.
         self.Services.AddTransient<IPostConfigureOptions<TOptions>>(serviceProvider =>
         {
            var apiConfigurationManager = serviceProvider.GetRequiredService<ApiConfigurationManager>();
            var postConfigurationOptions = new PostConfigureOptions<TOptions>(name, (opts) =>
            {
               var apiConfiguration = apiConfigurationManager.Load();
               // With no callback the configuration is still loaded but nothing is applied to the
               // options.
               configure?.Invoke(apiConfiguration, opts);
            });
            return postConfigurationOptions;
         });

         // Lets IOptionsMonitor and similar consumers discard cached options when the API
         // configuration changes, so the post-configure step runs again with the new values.
         self.Services.AddSingleton<IOptionsChangeTokenSource<TOptions>>(serviceProvider => new ApiConfigurationChangeTokenSource<TOptions>(name, serviceProvider.GetRequiredService<ApiConfigurationManager>()));
         return self;
      }
   }
}
