using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using System;
using System.Threading;

namespace WellaLio.API.Configuration
{
   /// <summary>
   /// Tells the options monitor of <typeparamref name="TOptions"/> to recompute its value each time
   /// the API configuration is saved.
   /// </summary>
   internal sealed class ApiConfigurationChangeTokenSource<TOptions> : IOptionsChangeTokenSource<TOptions>, IDisposable
   {
      /// <summary>
      /// Subscribed in the constructor and removed in Dispose, so the manager does not keep this
      /// source alive after disposal.
      /// </summary>
      private readonly ApiConfigurationManager apiConfigurationManager;
      private CancellationTokenSource changeTokenSource = new();

      public ApiConfigurationChangeTokenSource(string name, ApiConfigurationManager apiConfigurationManager)
      {
         // A null name falls back to the default options name, so the source also applies to
         // unnamed options.
         Name = name ?? Options.DefaultName;
         this.apiConfigurationManager = apiConfigurationManager ?? throw new ArgumentNullException(nameof(apiConfigurationManager));
         this.apiConfigurationManager.Updated += ApiConfigurationUpdated;
      }

      public string Name { get; }

      public IChangeToken GetChangeToken() => new CancellationChangeToken(changeTokenSource.Token);

      private void ApiConfigurationUpdated(ApiConfigurationChanged changed)
      {
         // The new source is swapped in before the old one is cancelled. A consumer that asks for
         // a token from its change callback then gets one that has not already fired.
         var fired = Interlocked.Exchange(ref changeTokenSource, new CancellationTokenSource());
         fired.Cancel();
         fired.Dispose();
      }

      public void Dispose()
      {
         apiConfigurationManager.Updated -= ApiConfigurationUpdated;
         changeTokenSource.Dispose();
      }
   }
}
