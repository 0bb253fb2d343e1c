/*
 * Accepts a ticket location only when both the table name and the zone name are non-empty. Any
 * other value, including null or a different type, fails with the invalid-location message.
 */
namespace CyroRex.mPOS.Core.Validators;

using FluentValidation.Validators;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

public sealed class TicketLocationValidator : PropertyValidator
{
    public TicketLocationValidator() : base(ValidationMessages.TicketLocationIsInvalid) { }

    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.PropertyValue is TicketLocation ticketLocation)
        {
            if (ticketLocation.TableName.IsNotNullNorEmpty() && ticketLocation.ZoneName.IsNotNullNorEmpty())
                return true;
        }

        return false;
    }
}
