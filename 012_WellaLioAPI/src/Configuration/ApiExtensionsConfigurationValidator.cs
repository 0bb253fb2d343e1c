/*
 * Validates an API extensions configuration by running each registered extension's own validator
 * against options built for that extension, then merging every failure into one result with member
 * names prefixed by the extension name. The core Validate(configuration, propertyPath) walks the
 * catalog from the injected options, building each extension's options instance through the
 * service provider, filling it from the DTO when the DTO has an entry, and resolving the validator
 * type named by the registration. The FluentValidation interface members turn a validation
 * context's property chain into a root member name plus a remaining path. They call the core
 * method and prefix its failures with that root name.
 */
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValidationResult = WellaLio.Core.Validation.ValidationResult;

namespace WellaLio.API.Configuration
{
   public class ApiExtensionsConfigurationValidator :
      Validation.Validator<ApiExtensionsConfigurationDto>,
      IValidator<ApiExtensionsConfigurationDto>
   {
      /// <summary>
      /// Read through Value on each Validate call to get the catalog of extension registrations,
      /// each with a name, an options type and a validator type.
      /// </summary>
      private readonly IOptions<ApiExtensionsOptions> apiExtensionOptions;
      /// <summary>
      /// Used both to construct each extension's options object and to resolve that extension's
      /// validator.
      /// </summary>
      private readonly IServiceProvider serviceProvider;

      public ApiExtensionsConfigurationValidator(IOptions<ApiExtensionsOptions> apiExtensionOptions, IServiceProvider serviceProvider)
      {
         this.apiExtensionOptions = apiExtensionOptions ?? throw new ArgumentNullException(nameof(apiExtensionOptions));
         this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
      }

      public override ValidationResult Validate(ApiExtensionsConfigurationDto configuration, string propertyPath)
      {
         if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));
         if (propertyPath == null)
            throw new ArgumentNullException(nameof(propertyPath));
         var failures = new List<Validation.MemberValidationFailure>();
         // With an empty path every registration in the catalog is validated and the path passed
         // down stays empty.
         IEnumerable<ApiExtensionRegistration> registrations = apiExtensionOptions.Value.Catalog;
         if (!string.IsNullOrEmpty(propertyPath))
         {
            // The first segment selects the extension by exact ordinal name and the rest goes to
            // that extension's validator: "Auth.Users.0" keeps only the registration named "Auth"
            // and passes "Users.0"; "Auth" alone passes "".
            var parts = propertyPath.Split(".");
            var propertyName = parts[0];
            registrations = registrations.Where(registration => StringComparer.Ordinal.Equals(registration.Name, propertyName));
            propertyPath = string.Join(".", parts.Skip(1));
         }

         // Build a combined validation result from all extensions.
         foreach (var registration in registrations)
         {
            // Obtain extension configuration or use the default extension configuration.
            var deferredOptions = configuration.Find(registration.Name);
            // A new options instance is created on every call, with constructor dependencies taken
            // from the service provider, so when the DTO has no entry for this extension the
            // type's own defaults are what gets validated.
            var extensionOptions = (ApiExtensionOptions)ActivatorUtilities.CreateInstance(serviceProvider, registration.Configuration.Type);

            if (deferredOptions != null)
               deferredOptions.Populate(extensionOptions);

            // Obtain the api extension's validator
            var validator = (Validation.IValidator)ServiceProviderServiceExtensions
               .GetRequiredService(serviceProvider, registration.Configuration.ValidatorType);

            // If the extension does not have validation, continue
            if (validator == null)
               continue;

            // Validate the "api extension options member"
            var validationResult = validator.Validate(extensionOptions, propertyPath);

            // Each failure is renamed under the extension: an error on "Users" from extension
            // "Auth" becomes "Auth.Users", so failures from different extensions stay apart in the
            // merged result.
            if (validationResult.HasErrors)
            {
               // Keep the error information, and prepend the api extension's ValueName property path.
               // Finally, the result is made combining properties from all "api extensions options member"s.
               foreach (var error in validationResult.Errors)
               {
                  var memberName = registration.Name + "." + error.MemberName;
                  var failure = new Validation.MemberValidationFailure(memberName, error.Message, error.Value);
                  failures.Add(failure);
               }

               // If "stop on first failure" then exit the loop as soon as any error has been reported.
               if (StopOnFirstFailure)
               {
                  break;
               }
            }
         }

         var result = ValidationResult.Create(failures);
         return result;
      }

      /// <summary>
      /// Defaults to false, so every selected extension runs; when true, the loop ends after the
      /// first extension that reports errors, keeping only the failures gathered up to that point.
      /// </summary>
      private bool StopOnFirstFailure { get; set; }

      bool IValidator.CanValidateInstancesOfType(Type type)
      {
         // Accepts the DTO type and any type derived from it.
         return type.IsAssignableTo(typeof(ApiExtensionsConfigurationDto));
      }

      IValidatorDescriptor IValidator.CreateDescriptor()
      {
         throw new NotImplementedException();
      }

      private FluentValidation.Results.ValidationResult Validate(IValidationContext context)
      {
         if (context == null)
            throw new ArgumentNullException(nameof(context));
         var instance = (ApiExtensionsConfigurationDto)context.InstanceToValidate;

         string rootMemberName;
         string memberPath;

         // A one-element chain such as "Config" gives root "Config" and an empty path, so all
         // extensions are validated. A longer chain "Config.Auth.X" gives root "Config" and path
         // "Auth.X". That path limits validation to the "Auth" extension.
         if (context.PropertyChain.Count == 1)
         {
            rootMemberName = context.PropertyChain.ToString();
            memberPath = string.Empty;
         }
         else
         {
            rootMemberName = GetRootMemberName(context.PropertyChain);
            memberPath = GetMemberPath(context.PropertyChain);
         }

         // Failure names from the core method already carry the extension prefix;
         // CreateValidationResult then adds the root name in front, e.g. "Config" + "." +
         // "Auth.Users".
         ValidationResult result = Validate(instance, memberPath);
         var validationResult = CreateValidationResult(result, rootMemberName);
         return validationResult;
      }

      private static FluentValidation.Results.ValidationResult CreateValidationResult(ValidationResult validationResult, string rootMemberName)
      {
         if (validationResult.HasErrors)
         {
            // Converts each core failure into a FluentValidation failure with the root-prefixed
            // name, keeping message and attempted value.
            var failures = validationResult.Errors.Select(error => new ValidationFailure(rootMemberName + "." + error.MemberName, error.Message, error.Value));
            var result = new FluentValidation.Results.ValidationResult(failures);
            return result;
         }
         else
         {
            return new FluentValidation.Results.ValidationResult();
         }
      }

      private static string GetRootMemberName(PropertyChain chain)
      {
         // An empty chain renders as "", so the split yields one empty element and the root name
         // is empty.
         var path = chain.ToString().Split(".");
         var memberName = path.First();
         return memberName;
      }

      private string GetMemberPath(PropertyChain chain)
      {
         // Drops only the first segment: "Config.Auth.X" yields "Auth.X", and a single segment
         // yields "".
         var path = chain.ToString().Split(".");
         var remaining = path.Skip(1);
         var fullPath = string.Join(".", remaining);
         return fullPath;
      }

      private FluentValidation.Results.ValidationResult ValidateInstance(ApiExtensionsConfigurationDto instance)
      {
         // A fresh context has an empty property chain, so both root name and path come out empty
         // and every extension is validated.
         var context = new ValidationContext<ApiExtensionsConfigurationDto>(instance);
         var result = Validate(context);
         return result;
      }

      FluentValidation.Results.ValidationResult IValidator<ApiExtensionsConfigurationDto>.Validate(ApiExtensionsConfigurationDto instance) => ValidateInstance(instance);
      /// <summary>
      /// The async forms run the synchronous work on the thread pool; the token only prevents the
      /// task from starting and does not stop validation already under way.
      /// </summary>
      Task<FluentValidation.Results.ValidationResult> IValidator<ApiExtensionsConfigurationDto>.ValidateAsync(ApiExtensionsConfigurationDto instance, CancellationToken cancellation) => Task.Run(() => ValidateInstance(instance), cancellation);
      FluentValidation.Results.ValidationResult IValidator.Validate(IValidationContext context) => Validate(context);
      Task<FluentValidation.Results.ValidationResult> IValidator.ValidateAsync(IValidationContext context, CancellationToken cancellation) => Task.Run(() => Validate(context), cancellation);
   }
}
