/*
 * Holds the API's configuration as four sections (server, sessions, notifications, database),
 * created empty by the parameterless constructor and filled by binding an IConfiguration onto this
 * object. The configuration constructors run an initializer first and bind afterwards, so
 * configured values win over anything the initializer set. CreateDefault() without configuration
 * runs only the static Initializer. Reload rebinds the stored configuration, and Validate passes
 * the whole object, or one named member, to a shared validator.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;
using System;

namespace CyroRex.Portos.API.Configuration
{
    internal sealed class ApiSettingsValidator : BaseFluentValidator<ApiSettings>
    {
        public static ApiSettingsValidator Instance { get; } = new ApiSettingsValidator();

        public ApiSettingsValidator()
        {
        }
    }

    public class ApiSettings : IValidatableObject
    {
        private readonly IConfiguration configuration;
        /// <summary>
        /// One shared validator instance serves every settings object.
        /// </summary>
        private readonly ApiSettingsValidator validator = ApiSettingsValidator.Instance;

        public ApiSettings()
        {
            Server = new ServerSettings();
            Sessions = new SessionsSettings();
            Notifications = new NotificationServerSettings();
            Database = new DatabaseSettings();
        }

        /// <summary>
        /// Passes a no-op initializer, so, unlike CreateDefault(IConfiguration), the static
        /// Initializer is not applied here.
        /// </summary>
        public ApiSettings(IConfiguration configuration)
            : this (_ => { }, configuration)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the get-only sections already exist
        /// when Bind fills them.
        /// </summary>
        private ApiSettings(Action<ApiSettings> initializer, IConfiguration configuration)
            : this ()
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _ = initializer ?? throw new ArgumentNullException(nameof(initializer));
            initializer (this);
            Bind(configuration);
        }

        public ServerSettings Server { get; }

        public SessionsSettings Sessions { get; }

        public NotificationServerSettings Notifications { get; }

        public DatabaseSettings Database { get; }

        /// <summary>
        /// Always the null change token, so no change callback ever fires from it.
        /// </summary>
        public IChangeToken GetReloadToken() => Microsoft.Extensions.FileProviders.NullChangeToken.Singleton;

        public void Reload ()
        {
            // Instances built without configuration keep their values, since there is nothing to
            // rebind from.
            if (configuration is not null)
                Bind (configuration);
        }

        public static ApiSettings CreateDefault()
        {
            var settings = new ApiSettings ();
            Initializer (settings);
            return settings;
        }

        public static ApiSettings CreateDefault (IConfiguration configuration) => new ApiSettings (Initializer, configuration);

        public static Action<ApiSettings> Initializer { get; set; } = settings => { };

        private void Bind (IConfiguration configuration)
        {
            _ = configuration ?? throw new ArgumentNullException (nameof (configuration));
            configuration.Bind (this);
        }

        public ValidationResult Validate (ValidationContext context)
        {
            if (context is null)
                throw new ArgumentNullException (nameof (context));

            // A null or empty member name validates the whole object; otherwise only that member
            // is checked.
            return
                string.IsNullOrEmpty (context.MemberName) ?
                    validator.Validate (this) :
                    validator.Validate (this, context.MemberName);
        }
    }
}
