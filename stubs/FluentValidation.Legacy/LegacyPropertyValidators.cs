// Stand-in for the FluentValidation 8 property validator API: only the members the mPOS core calls.
using System.Collections;
using FluentValidation.Resources;
using FluentValidation.Results;

namespace FluentValidation.Resources
{
    public interface IStringSource
    {
        string GetString(object context);
    }

    public sealed class StaticStringSource : IStringSource
    {
        private readonly string message;

        public StaticStringSource(string message)
        {
            this.message = message;
        }

        public string GetString(object context) => this.message;
    }
}

namespace FluentValidation.Validators
{
    public sealed class PropertyValidatorContext
    {
        public PropertyValidatorContext(object instance, string propertyName, object propertyValue)
        {
            this.Instance = instance;
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
        }

        public object Instance { get; }

        public string PropertyName { get; }

        public object PropertyValue { get; }
    }

    public sealed class PropertyValidatorOptions
    {
        public Func<PropertyValidatorContext, object> CustomStateProvider { get; set; }

        public IStringSource ErrorMessageSource { get; set; }
    }

    /// <summary>
    /// A validator of one property value, whatever the type of the object that holds it.
    /// </summary>
    public abstract class PropertyValidator
    {
        protected PropertyValidator() : this(null)
        {
        }

        protected PropertyValidator(string errorMessage)
        {
            this.Options = new PropertyValidatorOptions();
            if (errorMessage != null)
            {
                this.Options.ErrorMessageSource = new StaticStringSource(errorMessage);
            }
        }

        public PropertyValidatorOptions Options { get; }

        protected abstract bool IsValid(PropertyValidatorContext context);

        public virtual IEnumerable<ValidationFailure> Validate(PropertyValidatorContext context)
        {
            return this.IsValid(context) ? Enumerable.Empty<ValidationFailure>() : new[] { this.CreateValidationError(context) };
        }

        protected virtual ValidationFailure CreateValidationError(PropertyValidatorContext context)
        {
            return new ValidationFailure(context.PropertyName, this.Options.ErrorMessageSource?.GetString(context), context.PropertyValue)
            {
                CustomState = this.Options.CustomStateProvider?.Invoke(context)
            };
        }
    }

    /// <summary>
    /// Fails on a null value.
    /// </summary>
    public class NotNullValidator : PropertyValidator
    {
        public NotNullValidator() : base("'{PropertyName}' must not be empty.")
        {
        }

        protected override bool IsValid(PropertyValidatorContext context) => context.PropertyValue != null;
    }

    /// <summary>
    /// Fails on null, on the default value of the type, on a blank string and on an empty collection.
    /// </summary>
    public class NotEmptyValidator : PropertyValidator
    {
        private readonly object defaultValueForType;

        public NotEmptyValidator(object defaultValueForType) : base("'{PropertyName}' must not be empty.")
        {
            this.defaultValueForType = defaultValueForType;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            switch (context.PropertyValue)
            {
                case null:
                case string s when string.IsNullOrWhiteSpace(s):
                case ICollection c when c.Count == 0:
                case IEnumerable e when !e.Cast<object>().Any():
                    return false;
                default:
                    return !Equals(context.PropertyValue, this.defaultValueForType);
            }
        }
    }

    /// <summary>
    /// Runs a legacy property validator as a FluentValidation 11 validator of the rule.
    /// </summary>
    internal sealed class LegacyPropertyValidator<T, TProperty> : PropertyValidator<T, TProperty>
    {
        private readonly PropertyValidator validator;

        public LegacyPropertyValidator(PropertyValidator validator)
        {
            this.validator = validator ?? throw new ArgumentNullException(nameof(validator));
        }

        public override string Name => this.validator.GetType().Name;

        public override bool IsValid(ValidationContext<T> context, TProperty value)
        {
            var failure = this.validator.Validate(new PropertyValidatorContext(context.InstanceToValidate, context.PropertyPath, value)).FirstOrDefault();
            if (failure == null)
            {
                return true;
            }

            context.MessageFormatter.AppendArgument("LegacyMessage", failure.ErrorMessage);
            return false;
        }

        protected override string GetDefaultMessageTemplate(string errorCode) => "{LegacyMessage}";
    }
}

// In the global namespace, as FluentValidation 8 took a legacy validator through a rule's own SetValidator method,
// so that every rule sees it without a using directive.
public static class LegacyPropertyValidatorExtensions
{
    /// <summary>
    /// Puts a legacy property validator on the rule. Its custom state provider carries over; a later WithMessage
    /// or WithState on the rule takes precedence.
    /// </summary>
    public static FluentValidation.IRuleBuilderOptions<T, TProperty> SetValidator<T, TProperty>(this FluentValidation.IRuleBuilder<T, TProperty> rule, FluentValidation.Validators.PropertyValidator validator)
    {
        var options = rule.SetValidator(new FluentValidation.Validators.LegacyPropertyValidator<T, TProperty>(validator));
        var customState = validator.Options.CustomStateProvider;
        return customState == null
            ? options
            : FluentValidation.DefaultValidatorOptions.WithState(options, (instance, value) => customState(new FluentValidation.Validators.PropertyValidatorContext(instance, null, value)));
    }
}
