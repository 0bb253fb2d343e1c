/*
 * Turns every "$include" request value into a list of IncludeOptionDto items by splitting each
 * value on commas. Binding always succeeds for IncludeOptionsDto, even when the parameter is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.Portos.API.ModelBinders
{
    internal class IncludeOptionsDtoModelBinder : IModelBinder
    {
        private const string IncludeUrlParamName = "$include";
        private const char IncludeParamValueSeparator = ',';

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            bool isTargetType = 
                bindingContext.ModelType == typeof(IncludeOptionsDto);

            if (!isTargetType)
                return;

            IEnumerable<IncludeOptionDto> includeOptions = null;

            // Each occurrence of a repeated "$include" parameter is a separate value here, and all
            // of them are used.
            var vpInclude = bindingContext.ValueProvider.GetValue(IncludeUrlParamName);
            if (vpInclude != ValueProviderResult.None)
            {
                // "$include=a,b&$include=c" gives a, b and c. Parts are not trimmed or filtered,
                // so "a,,b" yields an empty-string option. The query is lazy, so it runs when the
                // result is enumerated.
                includeOptions = 
                    vpInclude.SelectMany(i => i.Split(IncludeParamValueSeparator))
                             .Select(i => new IncludeOptionDto(i));
            }
            
            // An empty sequence replaces null, so the bound IncludeOptionsDto never receives a
            // null collection.
            var result = new IncludeOptionsDto(includeOptions ?? Enumerable.Empty<IncludeOptionDto>());
            bindingContext.Result = ModelBindingResult.Success(result);
        }
    }
}
