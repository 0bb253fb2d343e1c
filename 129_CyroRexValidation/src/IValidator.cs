namespace CyroRex.Validation
{
    /// <summary>
    /// The generic form also has to implement the object-based members, because ValidatorAttribute
    /// and Validator.Validate(object) call those.
    /// </summary>
    public interface IValidator<TModel> : IValidator
    {
        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <returns>A <see cref="ValidationResult"/> object containing any validation failures.</returns>
        ValidationResult Validate(TModel model);


        /// <summary>
        /// Validates specific property of the specified instance.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <param name="propertyName">The name of the property to be validated.</param>
        /// <returns>A <see cref="ValidationResult"/> object containing any validation failures.</returns>
        ValidationResult Validate(TModel model, string propertyName);
    }



    /// <summary>
    /// Implementations need a public parameterless constructor to be created through
    /// ValidatorAttribute or ValidatorCache.
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <returns>A <see cref="ValidationResult"/> object containing any validation failures.</returns>
        ValidationResult Validate(object model);


        /// <summary>
        /// Validates specific property of the given instance.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <param name="propertyName">The name of the property to be validated.</param>
        /// <returns>A <see cref="ValidationResult"/> object containing any validation failures.</returns>
        ValidationResult Validate(object model, string propertyName);
    }
}
