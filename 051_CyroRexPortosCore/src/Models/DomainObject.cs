/*
 * Base for domain models that fixes which validator the inherited ValidatableObject uses; the
 * parameterless constructor supplies NullValidator.Instance.
 */
using CyroRex.Validation;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models
{
    public abstract class DomainObject : ValidatableObject
    {
        protected DomainObject() : this(NullValidator.Instance)
        { }

        protected DomainObject(DomainObject domainModel) : base(domainModel)
        { }
        protected DomainObject(IValidator validator) : base(validator)
        { }
    }
}
