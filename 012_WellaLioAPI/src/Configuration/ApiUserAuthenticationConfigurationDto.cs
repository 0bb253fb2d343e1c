/*
 * Serializable, mutable counterpart of the user credentials, with no checks in its setters, so any
 * combination of values can be held until a validator examines it. Copy constructors build it from
 * another DTO or from the validated configuration, and DeepClone uses the former.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using WellaLio.API.Extensions;
using WellaLio.Validation;
using System;

namespace WellaLio.API.Configuration
{
   public sealed class ApiUserAuthenticationConfigurationDto :
      IDeepCloneable<ApiUserAuthenticationConfigurationDto>
   {
      public string UserName { get; set; }
      public string Password { get; set; }
      /// <summary>
      /// When null, PlainTextPassword is left out of serialized JSON, while UserName and Password
      /// are written even when null.
      /// </summary>
      [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
      public string PlainTextPassword { get; set; }

      public ApiUserAuthenticationConfigurationDto()
      { }

      public ApiUserAuthenticationConfigurationDto(ApiUserAuthenticationConfigurationDto dto)
      {
         // Throws ArgumentNullException when dto is null.
         Guard.IsNotNull(dto);

         UserName = dto.UserName;
         Password = dto.Password;
         PlainTextPassword = dto.PlainTextPassword;
      }

      /// <summary>
      /// Copies a configuration that has already passed its constructor checks, so the resulting
      /// DTO holds exactly one of the two password fields.
      /// </summary>
      public ApiUserAuthenticationConfigurationDto(ApiUserAuthenticationConfiguration configuration)
      {
         if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));

         UserName = configuration.UserName;
         Password = configuration.Password;
         PlainTextPassword = configuration.PlainTextPassword;
      }

      public ApiUserAuthenticationConfigurationDto DeepClone()
         => new ApiUserAuthenticationConfigurationDto(this);

      object IDeepCloneable.DeepClone()
         => DeepClone();
   }
}
