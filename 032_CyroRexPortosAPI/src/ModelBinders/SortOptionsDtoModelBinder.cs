/*
 * Binds SortOptionsDto from the $sort request value. Every $sort value is split on commas, and
 * each entry becomes a field name with a sort order. An entry is marked descending by a leading
 * "-" or a trailing ":desc", ascending by ":asc", and has no marker otherwise, in which case
 * DefaultSortOrder applies. The first invalid entry adds a model error and stops binding without a
 * result. When $sort is absent, Result is left unset.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Data.Querying;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.Portos.API.Extensions;

namespace CyroRex.Portos.API.ModelBinders
{
    internal class SortOptionsDtoModelBinder : IModelBinder
    {
        public SortOrder DefaultSortOrder { get; } = SortOrder.Ascending;
        const string DescOrderPrefix = "-";
        const string DescOrderPostfix = ":desc";
        const string AscOrderPostfix = ":asc";

        const string SortUrlParamName = "$sort";
        const char SortParamValueSeparator = ',';

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            var isSortOptionsDtoType = bindingContext.ModelType == typeof(SortOptionsDto);

            if (!isSortOptionsDtoType)
                return;

            var vpResult = bindingContext.ValueProvider.GetValue(SortUrlParamName);

            if (vpResult != ValueProviderResult.None)
            {
                // Repeated parameters and comma lists are flattened. For example,
                // "?$sort=name,-date&$sort=id:desc" yields the entries name, -date and id:desc.
                var values = vpResult.SelectMany(i => i.Split(SortParamValueSeparator));
                var items = new List<SortOptionDto>();

                foreach (var value in values)
                {
                    // An empty entry, such as the one produced by "name,,date" or a trailing
                    // comma, fails here.
                    if (TryParse(value, out var sortOptionDto))
                    {
                        items.Add(sortOptionDto);
                    }
                    else
                    {
                        bindingContext.ModelState.AddModelError(SortUrlParamName, $"Parameter $sort obsahuje neplatné dáta: {value}.");
                        // Returning before Result is set means no SortOptionsDto is bound, even if
                        // earlier entries parsed.
                        return;
                    }
                }

                var result = new SortOptionsDto(items ?? Enumerable.Empty<SortOptionDto>());
                bindingContext.Result = ModelBindingResult.Success(result);
            }
        }

        /// <summary>
        /// The markers are tried in a fixed order: the "-" prefix, then ":asc", then ":desc". The
        /// first one that matches decides both the order and the remaining field name. Matching is
        /// case-insensitive, so ":DESC" also counts.
        /// </summary>
        protected virtual bool TryParse(string rawValue, out SortOptionDto sortOption)
        {
            if (!string.IsNullOrEmpty(rawValue))
            {
                SortOrder sortOrder;
                string fieldName;

                if (rawValue.RemovePrefix(DescOrderPrefix, StringComparison.OrdinalIgnoreCase, out fieldName))
                {
                    sortOrder = SortOrder.Descending;
                }
                else if (rawValue.RemovePostfix(AscOrderPostfix, StringComparison.OrdinalIgnoreCase, out fieldName))
                {
                    sortOrder = SortOrder.Ascending;
                }
                else if (rawValue.RemovePostfix(DescOrderPostfix, StringComparison.OrdinalIgnoreCase, out fieldName))
                {
                    sortOrder = SortOrder.Descending;
                }
                else
                {
                    // With no marker, the whole text is the field name, so "name" becomes name
                    // with DefaultSortOrder, which is Ascending.
                    sortOrder = DefaultSortOrder;
                    fieldName = rawValue;
                }

                // A marker that leaves an empty field name makes the entry invalid.
                if (!string.IsNullOrEmpty(fieldName))
                {
                    sortOption = new SortOptionDto(fieldName, sortOrder);
                    return true;
                }
            }

            sortOption = null;
            return false;
        }
    }
}
