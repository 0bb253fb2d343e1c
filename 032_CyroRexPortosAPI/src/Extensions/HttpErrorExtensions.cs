/*
 * Converts between an HttpError's key-to-message entries and an ASP.NET Core ModelStateDictionary.
 * SetModelState writes each invalid model-state key as an array of MemberHttpError (code plus
 * message) into a nested HttpError stored under the model-state key. ToModelState reads an
 * HttpError of that shape back into ModelErrorEx values, so error codes survive in both
 * directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.Portos.API.Models;

namespace CyroRex.Portos.API.Extensions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class HttpErrorExtensions
    {
        /// <summary>
        /// Walks every entry of self: an enumerable value yields one model error per element, and
        /// any other value yields one error from its ToString. Example: "Name" →
        /// [MemberHttpError("Required", "Name is required")] gives one ModelErrorEx with Code
        /// "Required", while "Age" → 5 gives one error with message "5".
        /// </summary>
        internal static ModelStateDictionary ToModelState(this HttpError self)
        {
            var modelState = new ModelStateDictionary();

            foreach (var item in self)
            {
                var key = item.Key;
                var errorValue = item.Value;

                // this seems to be a limitation or bug in .NET's System.Web.Http.HttpError.ctor(NameValueCollection validationResults, bool includeErrorDetail)
                // besides strings it can also include messages of type (IEnumerable) "member error" which are really of type (IEnumerable<ModelError>)

                if (errorValue == null) continue;

                // A string is itself IEnumerable, so string values are excluded here and handled
                // as a single message below.
                if (errorValue is IEnumerable memberErrors && !(errorValue is string))
                {
                    foreach (var memberError in memberErrors)
                    {
                        if (memberError == null) continue;

                        ModelErrorEx modelError;

                        // Plain string elements carry no code, so Code stays null on the resulting
                        // error.
                        if (memberError is string memberErrorMessage)
                        {
                            modelError = new ModelErrorEx(errorMessage: memberErrorMessage);
                        }
                        else
                        {
                            if (memberError is MemberHttpError memberHttpError)
                            {
                                modelError = new ModelErrorEx(memberHttpError.Code, memberHttpError.Message);
                            }
                            else
                            {
                                // Only strings and MemberHttpError are understood; any other
                                // element type stops the whole conversion.
                                throw new NotSupportedException("Unsupported member error value of type " + memberError.GetType().Name + ".");
                            }
                        }

                        modelState.TryAddModelError(key, modelError);
                    }
                }
                else
                {
                    var modelError = new ModelErrorEx(errorValue.ToString());
                    modelState.TryAddModelError(key, modelError);
                }
            }

            return modelState;
        }

        internal static void SetModelState(this HttpError self, ModelStateDictionary modelState, bool includeErrorDetail)
        {
            if (modelState == null) throw new ArgumentNullException(nameof(modelState));
            // A valid state is rejected, so callers must pass only state that already holds
            // errors.
            if (modelState.IsValid) throw new ArgumentException("Model state is valid.", nameof(modelState));

            var error = new HttpError();

            foreach (var modelStateItem in modelState)
            {
                var key = modelStateItem.Key;
                var errors = modelStateItem.Value.Errors;
                var memberErrors = new MemberHttpError[errors.Count];

                if (errors != null && errors.Count > 0)
                {
                    for (var i = 0; i < errors.Count; i++)
                    {
                        var modelError = errors[i];
                        string code = null;
                        string message;

                        // Exception text is exposed only when error detail is requested. Otherwise
                        // the stored message is used, or a fixed generic text when that message is
                        // empty.
                        if (includeErrorDetail && modelError.Exception != null)
                        {
                            message = modelError.Exception.Message;
                        }
                        else
                        {
                            message = string.IsNullOrEmpty(modelError.ErrorMessage)
                                ? "An error has occured."
                                : modelError.ErrorMessage;
                        }

                        // The code comes only from ModelErrorEx; plain ModelError entries get a
                        // null code.
                        if (modelError is ModelErrorEx ex)
                            code = ex.Code;

                        var memberError = new MemberHttpError(code, message);
                        memberErrors[i] = memberError;
                    }

                    // Keys with no errors are left out, and the array order matches the
                    // model-state error order.
                    error.Add(key, memberErrors);
                }
            }

            // Assigning through the indexer replaces any earlier model-state entry on self instead
            // of merging with it.
            self[HttpErrorKeys.ModelStateKey] = error;
        }
    }
}
