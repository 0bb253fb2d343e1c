/*
 * Joins the items of a bound collection into one display string, with an optional separate
 * separator before the last item and an optional suffix; the instance Convert rejects values that
 * are not collections, and the public Convert overload does the joining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public class CollectionToStringConverter : MarkupExtension, IValueConverter
{
	public static CollectionToStringConverter Instance { get; } = new CollectionToStringConverter();

	public string Separator { get; set; } = ", ";

	public string? LastItemSeparator { get; set; }

	public string? Postfix { get; set; }

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		// A string is itself IEnumerable, so "ab" becomes "a, b"; any other value that is not
		// enumerable leaves the target unchanged.
		if (value is not IEnumerable collection)
		{
			return Binding.DoNothing;
		}

		return Convert(collection);
	}

	public string Convert(IEnumerable collection)
	{
		string result;

		// Materialized once so that Length and Last do not enumerate the source again.
		var asArray = collection.Cast<object>().ToArray();

		if (asArray.Length != 0)
		{
			var lastItemSeparator = LastItemSeparator;

			// Example: [a, b, c] with LastItemSeparator " and " gives "a, b and c"; a single item
			// ignores LastItemSeparator.
			if (asArray.Length > 1 && lastItemSeparator is not null)
			{
				result = $"{string.Join(Separator, asArray.Take(asArray.Length - 1))}{lastItemSeparator}{asArray.Last()}";
			}
			else
			{
				result = string.Join(Separator, asArray);
			}

			if (Postfix is null)
			{
				return result;
			}

			return result + Postfix;
		}

		// An empty collection yields an empty string, without Postfix.
		result = "";
		return result;
	}

	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		return this;
	}
}
