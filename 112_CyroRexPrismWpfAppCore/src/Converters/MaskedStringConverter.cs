/*
 * Picks one of two strings from a multi-binding, where values[0] is a string, values[1] a bool and
 * values[2] an optional string. The bool, flipped when Invert is set, chooses values[2] when true
 * and values[0] when false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public class MaskedStringConverter : MarkupExtension, IMultiValueConverter
{
	public static readonly MaskedStringConverter Instance = new();

	public static readonly MaskedStringConverter InvertedInstance = new() { Invert = true };

	public bool Invert { get; set; }

	public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
	{
		// Fewer than two values or wrong types leave the target unchanged, but a missing or
		// non-string third value yields null.
		if (values is null || values.Length < 2
		 || values[0] is not string trueValue || values[1] is not bool showTrueValue)
		{
			return Binding.DoNothing;
		}

		if (Invert)
		{
			showTrueValue = !showTrueValue;
		}

		if (showTrueValue)
		{
			if (values.Length <= 2 || values[2] is not string value)
			{
				return null;
			}

			return value;
		}

		return trueValue;
	}

	public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		return this;
	}
}
