/*
 * Turns a bool binding value into a Visibility, either through the shared static instance or
 * written inline in XAML, where ProvideValue hands back the configured object itself. The instance
 * Convert first picks the bool, with null becoming NullFallbackValue. It then picks the mode,
 * where ConverterParameter overrides BooleanVisibility, checks the target type, and delegates to
 * the static Convert, which other code can also call directly.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public class BooleanToVisibilityConverter : MarkupExtension, IValueConverter
{
	public static readonly BooleanToVisibilityConverter Instance = new();

	public BooleanToVisibilityConverter()
	{
		BooleanVisibility = BooleanVisibilityConversionMode.VisibleOnTrueCollapsedOnFalse;
		// With these defaults a null source shows the element: null becomes true, which maps to
		// Visible.
		NullFallbackValue = true;
	}

	public BooleanVisibilityConversionMode BooleanVisibility { get; set; }

	public bool NullFallbackValue { get; set; }

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		bool val;
		BooleanVisibilityConversionMode param;

		if (value == null)
		{
			val = NullFallbackValue;
		}
		else if (value is bool booleanValue)
		{
			val = booleanValue;
		}
		else
		{
			throw new NotSupportedException($"{nameof(BooleanToVisibilityConverter)} received non-boolean value to convert.");
		}

		// The parameter has to be a boxed BooleanVisibilityConversionMode; a plain string, such as
		// one written in XAML, is not parsed and throws below.
		if (parameter == null)
		{
			param = BooleanVisibility;
		}
		else if (parameter is BooleanVisibilityConversionMode mode)
		{
			param = mode;
		}
		else
		{
			throw new ArgumentException($"The parameter must be of {nameof(BooleanVisibility)} type", nameof(parameter));
		}

		if (targetType != typeof(Visibility) && targetType != typeof(Visibility?))
		{
			throw new ArgumentException("Expected Visibility target type, received: " + targetType.Name + ".", nameof(targetType));
		}

		return Convert(val, param);
	}

	public static Visibility Convert(bool val, BooleanVisibilityConversionMode param)
	{
		// The discard arm also covers VisibleOnTrueCollapsedOnFalse; for example,
		// VisibleOnFalseHiddenOnTrue with true yields Hidden.
		return param switch
		{
			BooleanVisibilityConversionMode.VisibleOnTrueHiddenOnFalse
				=> val ? Visibility.Visible : Visibility.Hidden,

			BooleanVisibilityConversionMode.VisibleOnFalseCollapsedOnTrue
				=> val ? Visibility.Collapsed : Visibility.Visible,

			BooleanVisibilityConversionMode.VisibleOnFalseHiddenOnTrue
				=> val ? Visibility.Hidden : Visibility.Visible,

			_ => val ? Visibility.Visible : Visibility.Collapsed,
		};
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
