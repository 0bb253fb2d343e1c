/*
 * Tags a validation failure with the name of the constraint it broke, stored as its Code.
 */
using CyroRex.Calrevo.Core.Validation;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Extensions
{
  internal static class MemberValidationFailureExtensions
  {
    public static void SetCode(this MemberValidationFailure self, ValidationConstraint constraint)
    {
      self.Code = constraint.Name;
    }
  }
}
