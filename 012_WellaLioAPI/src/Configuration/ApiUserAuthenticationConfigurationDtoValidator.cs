using FluentValidation;
using WellaLio.API.Extensions;
using WellaLio.Validation;

namespace WellaLio.API.Configuration
{
   internal sealed class ApiUserAuthenticationConfigurationDtoValidator : FluentValidator<ApiUserAuthenticationConfigurationDto>
   {
      public ApiUserAuthenticationConfigurationDtoValidator()
      {
         // Mirrors the guards in the ApiUserAuthenticationConfiguration constructor, so a DTO that
         // passes can be turned into one.
         RuleFor(m => m.UserName).NotNullNorWhiteSpace();

         // If PlainTextPassword is null, Password must not be null
         RuleFor(m => m.Password).NotNull().When(m => m.PlainTextPassword == null);

         RuleFor(m => m.Password).NotNull().When(m => m.Password != null);
         RuleFor(m => m.PlainTextPassword).NotNull().When(m => m.PlainTextPassword != null);

         // If Password is not null, PlainTextPassword must be null
         RuleFor(m => m.PlainTextPassword).Null().When(m => m.Password != null);
      }

      /// <summary>
      /// Shared instance. Rules are set up once in the constructor.
      /// </summary>
      public static readonly ApiUserAuthenticationConfigurationDtoValidator Instance = new();
   }
}
