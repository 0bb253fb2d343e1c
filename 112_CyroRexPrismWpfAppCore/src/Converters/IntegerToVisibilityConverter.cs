/*
 * Maps a number to a Visibility by its sign, with a separate case for exactly one. Int, decimal,
 * float and double values are compared as decimal, and null uses NullVisibility. Any case whose
 * property is unset, and any other value type, ends at FallbackVisibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public class IntegerToVisibilityConverter : MarkupExtension, IValueConverter
{
	public Visibility? NegativeVisibility { get; set; }

	public Visibility? ZeroVisibility { get; set; }

	public Visibility? OneVisibility { get; set; }

	public Visibility? PositiveVisibility { get; set; }

	public Visibility? NullVisibility { get; set; }

	public Visibility FallbackVisibility { get; set; }

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		Visibility? result = null;

		switch (value)
		{
			case null:
				result = NullVisibility;
				break;

			case int v:
				result = Convert(v);
				break;

			case decimal v: 
				result = Convert(v);
				break;

			case float v:
				// Floats and doubles outside decimal's range, NaN or infinity make the decimal
				// constructor throw OverflowException.
				result = Convert(new decimal(v));
				break;

			case double v:
				result = Convert(new decimal(v));
				break;
		}

		return result ?? FallbackVisibility;
	}

	private Visibility? Convert(decimal intValue)
	{
		if (intValue < 0)
		{
			return NegativeVisibility;
		}

		if (intValue == 0)
		{
			return ZeroVisibility;
		}

		if (intValue == 1)
		{
			// Example: with OneVisibility unset, 1 takes PositiveVisibility, while 0.5 goes
			// straight to PositiveVisibility.
			return OneVisibility ?? PositiveVisibility;
		}

		return PositiveVisibility;
	}

	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		return Convert(value, targetType, parameter, culture);
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		return this;
	}
}
