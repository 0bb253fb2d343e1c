/*
 * Implements IValidator as a validator that accepts everything: both Validate overloads return
 * ValidationResult.Success for any model or property name, and one shared instance is exposed.
 */
using System;
using WellaLio.Core.Validation;

namespace WellaLio.Validation
{
    public sealed class NullValidator : IValidator
    {
        private static readonly NullValidator m_instance = new NullValidator();

        public ValidationResult Validate(Object model) => ValidationResult.Success;

        public ValidationResult Validate(Object model, String propertyName) => ValidationResult.Success;

        public static NullValidator Instance => m_instance;
    }
}
