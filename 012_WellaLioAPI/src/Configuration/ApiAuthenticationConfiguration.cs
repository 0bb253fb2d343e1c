using CommunityToolkit.Diagnostics;
using WellaLio.Validation;
using System;
using System.Linq;

namespace WellaLio.API.Configuration
{
   /// <summary>
   /// Whether the API asks for Basic authentication, and the users it accepts.
   /// </summary>
   public sealed class ApiAuthenticationConfiguration :
      IDeepCloneable<ApiAuthenticationConfiguration>
   {
      private ApiUserAuthenticationConfiguration[] users = Array.Empty<ApiUserAuthenticationConfiguration>();

      public ApiAuthenticationConfiguration()
      { }

      public ApiAuthenticationConfiguration(ApiAuthenticationConfiguration configuration)
      {
         Guard.IsNotNull(configuration);

         Enabled = configuration.Enabled;
         // Each user is cloned, so changing the copy leaves the source's users untouched.
         Users = configuration.Users.Select(i => i.DeepClone()).ToArray();
      }

      public bool Enabled { get; set; }

      public ApiUserAuthenticationConfiguration[] Users
      {
         get => users;
         // Null becomes an empty array, so Users is never null and the copy constructor can
         // enumerate it.
         set => users = value ?? Array.Empty<ApiUserAuthenticationConfiguration>();
      }

      public ApiAuthenticationConfiguration DeepClone()
         => new ApiAuthenticationConfiguration(this);

      object IDeepCloneable.DeepClone()
         => DeepClone();
   }
}
