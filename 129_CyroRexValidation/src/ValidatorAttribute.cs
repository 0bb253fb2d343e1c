/*
 * Binds a class to the validator type that Validator.GetValidator instantiates. The type is
 * checked against IValidator when the attribute is constructed, so a wrong type fails at attribute
 * creation rather than during validation.
 */
using System;
using System.Reflection;

namespace CyroRex.Validation
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ValidatorAttribute : Attribute
    {
        public Type Type { get; }


        public ValidatorAttribute(Type validatorType)
        {
            if (validatorType == null)
                throw new ArgumentNullException(nameof(validatorType));


            var supportedType = typeof(IValidator);
            var validatorInfo = validatorType.GetTypeInfo();

            if (!supportedType.GetTypeInfo().IsAssignableFrom(validatorInfo))
                throw new ArgumentException("Validator is not " + supportedType.Name + " type.", nameof(validatorType));


            this.Type = validatorType;
        }


        internal IValidator CreateValidator()
        {
            // Requires a public parameterless constructor; otherwise Activator throws.
            return (IValidator) Activator.CreateInstance(this.Type);
        }
    }
}
