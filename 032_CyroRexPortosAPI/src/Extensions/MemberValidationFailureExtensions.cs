/*
 * Turns a validation failure into a ModelError. It picks ModelErrorEx when a code exists, so the
 * code can later reach MemberHttpError; otherwise it returns a plain ModelError with only the
 * message.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.Validation;
using CyroRex.Portos.API.Models;

namespace CyroRex.Portos.API.Extensions
{
    internal static class MemberValidationFailureExtensions
    {
        public static ModelError ToModelError(this MemberValidationFailure self)
        {
            var modelError = self.Code != null
                ? new ModelErrorEx(self.Code, self.Message)
                : new ModelError(self.Message);

            return modelError;
        }
    }
}
