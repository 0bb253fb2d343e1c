/*
 * Holds an error body returned by the API and tests it. A non-null ModelState marks a validation
 * error, and its per-member entries carry their own codes. All codes are compared as the decimal
 * text of an enum value.
 */
using CyroRex.mPOS.Core;
using System.Collections.Generic;

namespace CyroRex.mPOS.ApiClient.Models
{
	public class ApiError
	{
		public string Code { get; set; }
		public string Message { get; set; }
		public ApiModelError ModelState { get; set; }
		public string MessageDetail { get; set; }
		public string ExceptionMessage { get; set; }
		public string ExceptionType { get; set; }
		public string StackTrace { get; set; }
		public ApiError InnerException { get; set; }

        public bool IsValidationError()
        {
	        return this.ModelState != null;
        }

        public bool HasCode(ErrorCodes errorCode)
        {
	        // The code is matched as text, so an ErrorCodes member with value 12 matches only the
	        // string "12", and a null Code never matches.
	        return this.Code == ((int) errorCode).ToString();
        }
	}

    public sealed class ApiModelError : Dictionary<string, ApiModelMemberError[]>
    {
    }

    public sealed class ApiModelMemberError
    {
	    public string Code { get; set; }
	    public string Message { get; set; }

	    public bool HasCode(CyroRex.mPOS.Core.Validation.ValidationConstraints validationConstraint)
	    {
		    return this.Code == ((int) validationConstraint).ToString();
	    }
    }
}
