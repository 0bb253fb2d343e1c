/*
 * Checks an OrderEndpoint: Name and Type must be non-empty, and Address is required only while
 * IsActive is true.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using System;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class OrderEndpointValidator : BaseFluentValidator<OrderEndpoint>
    {
        public OrderEndpointValidator()
        {
            RuleFor(m => m.Name).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);
            RuleFor(m => m.Type).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);
            // Inactive endpoints skip the Address rule entirely, so an empty address passes for
            // them; an active endpoint with no address fails with the PrinterAddr message.
            When(printer => printer.IsActive, () =>
            {
                RuleFor(printer => printer.Address).NotEmpty().WithMessage(Resources.ValidationMessages.PrinterAddr);
            });
        }
    }
}
