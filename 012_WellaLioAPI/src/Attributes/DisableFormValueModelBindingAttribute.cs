/*
 * Removes the form-based value providers from a request before model binding runs, so action
 * parameters are not bound from form fields. It works as a resource filter on a controller or
 * action; OnResourceExecuting does all the work, and OnResourceExecuted is empty.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Filters;

namespace WellaLio.API.Attributes
{
    // https://github.com/dotnet/AspNetCore.Docs/blob/4f634ec84042fdae1b53da4b9e42147db1f65507/aspnetcore/mvc/models/file-uploads/sample/FileUploadSample/DisableFormValueModelBindingAttribute.cs
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class DisableFormValueModelBindingAttribute : Attribute, IResourceFilter
    {
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Only the first factory of each type is removed; if none is registered, the list is
            // left unchanged.
            var formValueProviderFactory = context.ValueProviderFactories.OfType<Microsoft.AspNetCore.Mvc.ModelBinding.FormValueProviderFactory>().FirstOrDefault();

            if (formValueProviderFactory is not null)
                context.ValueProviderFactories.Remove(formValueProviderFactory);

            var jQueryFormValueProviderFactory = context.ValueProviderFactories.OfType<Microsoft.AspNetCore.Mvc.ModelBinding.JQueryFormValueProviderFactory>().FirstOrDefault();

            if (jQueryFormValueProviderFactory is not null)
                context.ValueProviderFactories.Remove(jQueryFormValueProviderFactory);
        }

        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
