/*
 * Holds one user's credentials, immutably: a user name plus exactly one of Password or
 * PlainTextPassword, with the constructor rejecting any other combination. A copy constructor
 * backs DeepClone.
 */
using CommunityToolkit.Diagnostics;
using WellaLio.API.Extensions;
using WellaLio.Validation;
using System;

namespace WellaLio.API.Configuration
{
   public sealed class ApiUserAuthenticationConfiguration :
      IDeepCloneable<ApiUserAuthenticationConfiguration>
   {
      public string UserName { get; }
      public string Password { get; }
      public string PlainTextPassword { get; }

      public ApiUserAuthenticationConfiguration(string userName, string password, string plainTextPassword)
      {
         Guard.IsNotNullOrWhiteSpace(userName);

         // Both null: the guard on password throws ArgumentNullException naming password.
         if (password == null && plainTextPassword == null)
            Guard.IsNotNull(password);

         // Both set: the guard on plainTextPassword throws because it must be null when a password
         // is given.
         if (password != null && plainTextPassword != null)
            Guard.IsNull(plainTextPassword);

         UserName = userName;
         Password = password;
         PlainTextPassword = plainTextPassword;
      }

      /// <summary>
      /// Runs no checks, because the source instance already passed them in the main constructor.
      /// </summary>
      public ApiUserAuthenticationConfiguration(ApiUserAuthenticationConfiguration configuration)
      {
         if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));
         UserName = configuration.UserName;
         Password = configuration.Password;
         PlainTextPassword = configuration.PlainTextPassword;
      }

      public ApiUserAuthenticationConfiguration DeepClone()
         => new ApiUserAuthenticationConfiguration(this);

      object IDeepCloneable.DeepClone()
         => DeepClone();
   }
}
