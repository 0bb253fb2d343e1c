/*
 * Exercises the validation library. Validator.Validate on a list names each item's failures by
 * collection name and index. ValidateAndThrow puts both the result and the model into the
 * exception. A ValidatorAttribute chooses which validator runs for a type, and
 * MemberValidationFailure checks its arguments. Line validates itself through IValidatableObject,
 * while OrderValidator is attached only to AttributedOrder.
 */
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace CyroRex.Libraries.Tests;

public class ValidationTests
{
    public class Line : IValidatableObject
    {
        public string? Name { get; set; }

        public ValidationResult Validate(ValidationContext context) =>
            string.IsNullOrEmpty(Name)
                ? ValidationResult.Create(new[] { new MemberValidationFailure(nameof(Name), "Name is required.") })
                : ValidationResult.Success;
    }

    public class Order
    {
        public Line? Customer { get; set; }
    }

    public class OrderValidator : IValidator<Order>
    {
        /// <summary>
        /// Fails only when Customer is null. It names the member with the expression o =&gt;
        /// o.Customer.Name, which the test expects to read as "Customer.Name". The other overloads
        /// forward here, casting object models to Order.
        /// </summary>
        public ValidationResult Validate(Order model) =>
            model.Customer == null
                ? ValidationResult.Create(new[] { MemberValidationFailure.Create<Order>(o => o.Customer!.Name!, "Customer is required.") })
                : ValidationResult.Success;

        public ValidationResult Validate(Order model, string propertyName) => Validate(model);

        public ValidationResult Validate(object model) => Validate((Order)model);

        public ValidationResult Validate(object model, string propertyName) => Validate((Order)model);
    }

    [Validator(typeof(OrderValidator))]
    public class AttributedOrder : Order
    {
    }

    [Fact]
    public void Collection_failures_are_named_by_item_index()
    {
        // The second Line has no Name, so the single failure comes from index 1: "Name" becomes
        // "Lines[1].Name".
        var result = Validator.Validate(new List<Line> { new() { Name = "a" }, new() }, "Lines");

        var failure = Assert.Single(result.Errors);
        Assert.Equal("Lines[1].Name", failure.MemberName);
        Assert.Equal("Name is required.", failure.Message);
    }

    [Fact]
    public void ValidateAndThrow_carries_the_result_and_the_model()
    {
        var order = new Order();

        var ex = Assert.Throws<ValidationException>(() => Validator.ValidateAndThrow<Order, OrderValidator>(order));

        Assert.Same(order, ex.Model);
        Assert.Equal("Customer.Name", Assert.Single(ex.ValidationResult.Errors).MemberName);
        // Customer is set, so OrderValidator finds nothing even though that Line has no Name. This
        // call is expected not to throw.
        Validator.ValidateAndThrow<Order, OrderValidator>(new Order { Customer = new Line() });
    }

    [Fact]
    public void The_validator_attribute_selects_the_validator()
    {
        Assert.True(Validator.Validate(new AttributedOrder()).HasErrors);
        // Plain Order has no ValidatorAttribute, and the test expects InvalidOperationException.
        // The attribute itself refuses string as a validator type with ArgumentException.
        Assert.Throws<InvalidOperationException>(() => Validator.Validate(new Order()));
        Assert.Throws<ArgumentException>(() => new ValidatorAttribute(typeof(string)));
    }

    [Fact]
    public void A_failure_needs_a_member_and_a_message_or_code()
    {
        Assert.Throws<ArgumentNullException>(() => new MemberValidationFailure("", "message"));
        Assert.Throws<ArgumentException>(() => new MemberValidationFailure("Name", ""));
        // A null message is accepted when a code is given, and ToItemFailure keeps that code on
        // the item failure.
        Assert.Equal("E1", new MemberValidationFailure("Name", null!, "E1", null).Code);
        Assert.Equal("E1", new MemberValidationFailure("Name", "", "E1", null).ToItemFailure(1, "Lines").Code);
    }
}
