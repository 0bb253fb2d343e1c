using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;


namespace CyroRex.Portos.API.Infrastructure.Configuration
{
    /// <summary>
    /// This validator declares no rules of its own. Any checks come from BaseFluentValidator.
    /// </summary>
    internal sealed class ApiSettingsValidator : BaseFluentValidator<ApiSettings>
    {
        public ApiSettingsValidator()
        {
        }

        /// <summary>
        /// A single instance is shared by every ApiSettings object, so the validator must not hold
        /// per-call state.
        /// </summary>
        public static ApiSettingsValidator Instance { get; } = new ApiSettingsValidator();
    }

    /// <summary>
    ///     API settings.
    /// </summary>
    public class ApiSettings : IValidatableObject
    {
        #region Static Properties

        /// <summary>
        ///     Gets or sets a static initializer of <see cref="ApiSettings" /> instance.
        /// </summary>
        /// <remarks>
        ///     This initializer will be invoked everytime we try to build a final
        ///     <see cref="ApiSettings" /> object.
        /// </remarks>
        public static Action<ApiSettings> Initializer { get; set; } = settings => { };

        #endregion

        /// <summary>
        /// This stays null when the parameterless constructor is used. Reload then does nothing.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly ApiSettingsValidator validator = ApiSettingsValidator.Instance;

        #region Constructors

        /// <summary>
        ///     Creates a <see cref="ApiSettings" /> instance.
        /// </summary>
        public ApiSettings()
        {
            // The child settings are created once and have no setters. Binding and the initializer
            // fill these same objects in place.
            Server = new ServerSettings();
            Sessions = new SessionsSettings();
            Notifications = new NotificationServerSettings();
            Database = new DatabaseSettings();
        }

        /// <summary>
        ///     Creates a <see cref="ApiSettings" /> instance with specified <paramref name="configuration" />.
        /// </summary>
        /// <param name="configuration">
        ///     The <see cref="IConfiguration" /> object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="configuration" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        public ApiSettings(IConfiguration configuration) : this(self => { }, configuration)
        {
        }

        /// <summary>
        /// The initializer runs before Bind, so values from configuration override anything the
        /// initializer sets. The configuration is checked first, so a null configuration throws
        /// before the initializer runs.
        /// </summary>
        private ApiSettings(Action<ApiSettings> initializer, IConfiguration configuration) : this()
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

            if (initializer == null)
            {
                throw new ArgumentNullException(nameof(initializer));
            }

            // A throwing initializer aborts construction before any configuration is bound.
            initializer(this);

            Bind(configuration);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Server settings.
        /// </summary>
        public ServerSettings Server { get; }

        /// <summary>
        ///     Sessions settings.
        /// </summary>
        public SessionsSettings Sessions { get; }

        /// <summary>
        ///     General server settings.
        /// </summary>
        public NotificationServerSettings Notifications { get; }

        /// <summary>
        ///     Database configuration.
        /// </summary>
        public DatabaseSettings Database { get; }

        #endregion

        #region Instance Methods

        /// <summary>
        ///     When implemented in a class, gets the notification that can be used to limit processing.
        /// </summary>
        /// <returns>An <see cref="IChangeToken" /> instance.</returns>
        public IChangeToken GetReloadToken()
        {
            // Always returns a token that never fires. Changes in the configuration are picked up
            // only by calling Reload.
            return NullChangeToken.Singleton;
        }

        /// <summary>
        ///     Reloads configuration.
        /// </summary>
        public void Reload()
        {
            if (configuration != null)
            {
                // Binding again overwrites only the keys present in configuration. Values that are
                // missing keep their previous value, and ListenOn entries are added on top of the
                // existing ones.
                Bind(configuration);
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        ///     Creates a <see cref="ApiSettings" /> instance with default values.
        /// </summary>
        /// <returns>A <see cref="ApiSettings" /> instance.</returns>
        public static ApiSettings CreateDefault()
        {
            ApiSettings options = new ApiSettings();
            // The static Initializer is applied here too, so CreateDefault with or without
            // configuration starts from the same defaults.
            Initializer(options);
            return options;
        }

        /// <summary>
        ///     Creates a <see cref="ApiSettings" /> instance with specified <paramref name="configuration" />.
        /// </summary>
        /// <param name="configuration">
        ///     The <see cref="IConfiguration" /> object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="configuration" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        /// <returns>A <see cref="ApiSettings" /> instance.</returns>
        public static ApiSettings CreateDefault(IConfiguration configuration)
        {
            // Captures the current value of the static Initializer. A null Initializer throws
            // ArgumentNullException in the constructor.
            return new ApiSettings(Initializer, configuration);
        }

        #endregion

        #region [Private] Instance Methods

        private void Bind(IConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // Binding fills public properties whose names match configuration keys, such as
            // "Sessions:TimeToLive" into Sessions.TimeToLive.
            ConfigurationBinder.Bind(configuration, this);
        }

        #endregion

        /// <summary>
        ///     Gets a value indicating whether the current object is valid.
        /// </summary>
        /// <param name="context">
        ///     The validation context.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="context" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        /// <returns>A <see cref="ValidationResult" /> instance.</returns>
        public ValidationResult Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // When a member name is given, only that property is validated. Otherwise the whole
            // object is checked.
            if (!string.IsNullOrEmpty(context.MemberName))
            {
                return validator.Validate(this, context.MemberName);
            }

            return validator.Validate(this);
        }
    }
}
