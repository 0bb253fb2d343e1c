using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.NData;
using CyroRex.NData.Edm;
using CyroRex.NData.Edm.Converters;
using CyroRex.NData.Edm.Mapping;
using CyroRex.NData.Edm.Parsers;
using CyroRex.NData.Operations;
using CyroRex.NData.Operations.Factories;

namespace CyroRex.Portos.API.ModelBinders
{
    /// <summary>
    /// Binds a query filter (e.g. DeviceQueryFilter) from the query keys the registered NData model maps for its type,
    /// in the form QueryFilterSerializer writes: "Name=eq:POS2", operations joined by ';' ("Rate=gt:0;lt:20"). A plain
    /// value is the argument of the member's default operation ("IsActive=true"), and a comma list of a member that
    /// takes several values is an "in" ("Name=POS1,POS2"). A type the model doesn't map is left unbound.
    /// </summary>
    internal class QueryFilterModelBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            var services = bindingContext.HttpContext.RequestServices;
            var definition = services.GetRequiredService<INDataQueryFilterMappingBuilderFactory>().GetEdmModel().FindFilterDefinition(bindingContext.ModelType);

            if (definition == null)
                return;

            var operationFactory = services.GetRequiredService<CompositeQueryModelFilterOperationFactory>();
            var operations = new List<KeyValuePair<string, IQueryModelFilterOperation>>();

            foreach (var element in definition.Elements)
            {
                var vpResult = bindingContext.ValueProvider.GetValue(element.QueryKey);

                // A missing or empty value leaves the member unfiltered; a repeated key adds the operations of each value.
                foreach (var value in vpResult.Where(i => !string.IsNullOrEmpty(i)))
                {
                    var created = CreateOperations(element, new StringValueProviderResult(value, vpResult.Culture, Converter.Instance), operationFactory);

                    if (created == null)
                    {
                        // As the sort binder: the first bad value stops binding, so the model state answers 400.
                        bindingContext.ModelState.AddModelError(element.QueryKey, $"Parameter {element.QueryKey} obsahuje neplatné dáta: {value}.");
                        return;
                    }

                    operations.AddRange(created.Select(i => new KeyValuePair<string, IQueryModelFilterOperation>(element.FilterName, i)));
                }
            }

            // The filter takes each member's operations from the provider under the member's name.
            var filter = Activator.CreateInstance(bindingContext.ModelType, new HttpQueryModelFilterOperationProvider(operations));
            bindingContext.Result = ModelBindingResult.Success(filter);
        }

        /// <summary>
        /// The operations one value gives, or null when the value can't be parsed for the member.
        /// </summary>
        private static List<IQueryModelFilterOperation> CreateOperations(NDataEdmQueryModelFilterDefinition element, StringValueProviderResult input, CompositeQueryModelFilterOperationFactory operationFactory)
        {
            IEnumerable<QueryModelFilterOperationParseResult> descriptions = null;
            bool isNData = element.AllowsNData && QueryMemberFilterExpressionParser.TryParse(input, out descriptions);

            if (!isNData)
            {
                var argument = new QueryModelFilterOperationArgument(input.Value, input.Culture, input.Converter);
                var name = element.AllowsMultiValue && argument.AsArray().Count() > 1 ? QueryModelFilterOperations.In.Name : element.DefaultOperationName;
                descriptions = new[] { new QueryModelFilterOperationParseResult(name, new QueryModelFilterOperationArguments(argument)) };
            }

            var operations = new List<IQueryModelFilterOperation>();

            foreach (var description in descriptions)
            {
                try
                {
                    var operation = CreateOperation(element, description, isNData ? element.AllowsMultiValueNData : element.AllowsMultiValue, operationFactory);

                    if (operation == null)
                        return null;

                    operations.Add(operation);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is NotSupportedException)
                {
                    // A value that doesn't convert to the member's type, or an argument the operation refuses.
                    return null;
                }
            }

            return operations;
        }

        private static IQueryModelFilterOperation CreateOperation(NDataEdmQueryModelFilterDefinition element, QueryModelFilterOperationParseResult description, bool allowsMultiValue, CompositeQueryModelFilterOperationFactory operationFactory)
        {
            var name = description.OperationName;
            var valueType = element.ValueType;

            // Every operation takes one argument: a single value, or for in and nin a list.
            if (description.Args.Count != 1)
                return null;

            var arg = description.Args[0];

            if (name == QueryModelFilterOperations.In || name == QueryModelFilterOperations.NotIn)
            {
                if (!allowsMultiValue)
                    return null;

                var values = arg.AsArray().Select(i => i.GetValue(valueType)).ToList();

                return name == QueryModelFilterOperations.In
                    ? new InQueryModelFilterOperation(valueType, values)
                    : new NinQueryModelFilterOperation(valueType, values);
            }

            // A named operation (e.g. "Plu.Search") is the member's own, created by the factory and given its argument.
            if (name == element.DefaultOperationName && operationFactory.Create(name) is { } namedOperation)
            {
                var argProperty = namedOperation.GetType().GetProperty(nameof(SingleArgumentQueryModelFilterOperation.Arg));
                argProperty.SetValue(namedOperation, ConvertArgument(arg, argProperty.PropertyType));
                return namedOperation;
            }

            var value = ConvertArgument(arg, valueType);

            if (name == QueryModelFilterOperations.Equal)
                return new EqQueryModelFilterOperation(valueType, value);
            if (name == QueryModelFilterOperations.NotEqual)
                return new NeqQueryModelFilterOperation(valueType, value);
            if (name == QueryModelFilterOperations.GreaterThan)
                return new GtQueryModelFilterOperation(valueType, (IComparable)value);
            if (name == QueryModelFilterOperations.GreaterThanOrEqual)
                return new GteQueryModelFilterOperation(valueType, (IComparable)value);
            if (name == QueryModelFilterOperations.LowerThan)
                return new LtQueryModelFilterOperation(valueType, (IComparable)value);
            if (name == QueryModelFilterOperations.LowerThanOrEqual)
                return new LteQueryModelFilterOperation(valueType, (IComparable)value);

            return null;
        }

        /// <summary>
        /// A comma list converts only to an array type; any other type takes exactly one value.
        /// </summary>
        private static object ConvertArgument(IQueryModelFilterOperationArgumentDescription arg, Type type)
        {
            return type.IsArray || arg.AsArray().Count() == 1 ? arg.ConvertTo(type) : throw new FormatException("One value expected.");
        }

        /// <summary>
        /// Converts query text as MVC's simple type binder does (the type's TypeConverter, in the value's culture); an
        /// array type takes a comma list of items.
        /// </summary>
        private sealed class Converter : IConverter
        {
            public static Converter Instance { get; } = new Converter();

            public object Convert(string value, Type type) => Convert(value, type, CultureInfo.InvariantCulture);

            public object Convert(string value, Type type, CultureInfo cultureInfo)
            {
                if (value == null || !type.IsArray)
                    return value == null ? null : TypeDescriptor.GetConverter(type).ConvertFrom(null, cultureInfo, value);

                ArrayArgumentParser.Instance.TryParse(value, out var items);
                var array = Array.CreateInstance(type.GetElementType(), items.Length);

                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Convert(items[i], type.GetElementType(), cultureInfo), i);

                return array;
            }
        }
    }
}
