/*
 * Carries a customer identifier with its type and maps to and from the core Customer model. The
 * ValidatableObject base is given the shared validator, so ToModel checks the Id before building a
 * Customer. The validator applies at most one type-specific format rule, chosen by Type, and then
 * a general CustomerId check for every type.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CustomerDTO : ValidatableObject
	{
		public CustomerDTO()
			: base(CustomerDTOValidator.Instance)
		{ }

		/// <summary>
		/// Chains to the parameterless constructor so the validator is attached, and rejects a null
		/// model with ArgumentNullException.
		/// </summary>
		public CustomerDTO(Customer customer)
			: this()
		{
			if (customer == null)
				throw new System.ArgumentNullException(nameof(customer));
			Id = customer.Id;
			Type = customer.Type;
		}

		[JsonProperty(Required = Required.Always)]
		public string Id { get; set; }

		[JsonProperty(Required = Required.Always)]
		public CustomerIdType Type { get; set; }

		public Customer ToModel()
		{
			EnsureValidity();
			return new Customer(Id, Type);
		}
	}

	public sealed class CustomerDTOValidator : FluentValidator<CustomerDTO>
	{
		public static CustomerDTOValidator Instance { get; } = new CustomerDTOValidator();

		public CustomerDTOValidator()
		{
			// For example, Type ICO runs only ICO.IsValid here and then CustomerId.IsValid below.
			RuleFor(m => m.Id).Must(DIC.IsValid)
				.When(m => m.Type == CustomerIdType.DIC, ApplyConditionTo.AllValidators);

			RuleFor(m => m.Id).Must(ICDPH.IsValid)
				.When(m => m.Type == CustomerIdType.ICDPH, ApplyConditionTo.AllValidators);

			RuleFor(m => m.Id).Must(ICO.IsValid)
				.When(m => m.Type == CustomerIdType.ICO, ApplyConditionTo.AllValidators);

			// final check of id
			RuleFor(m => m.Id).Must(CustomerId.IsValid);
		}
	}
}
