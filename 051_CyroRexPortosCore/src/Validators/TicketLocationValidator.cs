/*
 * Accepts a TicketLocation only when both TableName and ZoneName are neither null nor empty.
 * Otherwise it reports TicketLocationIsInvalid, and its Name includes the validated type T.
 */
using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class TicketLocationValidator<T> : PropertyValidator<T, TicketLocation>
    {
        public override bool IsValid(ValidationContext<T> context, TicketLocation value)
        {
            return value.TableName.IsNotNullNorEmpty() && value.ZoneName.IsNotNullNorEmpty();
        }

        protected override string GetDefaultMessageTemplate(string errorCode) => ValidationMessages.TicketLocationIsInvalid;

        public override string Name { get; } = $"TicketLocationValidator<{typeof(T)}>";
    }
}
