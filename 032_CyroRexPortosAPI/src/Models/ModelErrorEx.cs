/*
 * Extends ModelError with a read-only Code, so a validation failure can keep a machine-readable
 * code alongside its message. SetModelState copies that code into MemberHttpError.
 */
using System;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace CyroRex.Portos.API.Models
{
    public class ModelErrorEx : ModelError
    {
        public ModelErrorEx(Exception exception) : base(exception)
        {
        }

        /// <summary>
        /// Constructors without an errorCode leave Code null.
        /// </summary>
        public ModelErrorEx(string errorMessage) : base(errorMessage)
        {
        }

        public ModelErrorEx(Exception exception, string errorMessage) : base(exception, errorMessage)
        {
        }

        /// <summary>
        /// The code-bearing overloads mirror the base constructors, with the code passed first.
        /// </summary>
        public ModelErrorEx(string errorCode, Exception exception) : base(exception)
        {
            Code = errorCode;
        }

        public ModelErrorEx(string errorCode, string errorMessage) : base(errorMessage)
        {
            Code = errorCode;
        }

        public ModelErrorEx(string errorCode, Exception exception, string errorMessage) : base(exception, errorMessage)
        {
            Code = errorCode;
        }

        public string Code { get; }
    }
}
