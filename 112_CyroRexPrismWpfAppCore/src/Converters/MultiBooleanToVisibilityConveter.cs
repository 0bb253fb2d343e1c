/*
 * Reduces several bound bools to one Visibility: all true and all false each have an optional
 * result, and every other case, including one whose result is unset, returns ElseReturn.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public sealed class MultiBooleanToVisibilityConveter : MarkupExtension, IMultiValueConverter
{
	public Visibility ElseReturn { get; set; } = Visibility.Collapsed;

	public Visibility? WhenAllTrueReturn { get; set; }

	public Visibility? WhenAllFalseReturn { get; set; }

	public object Convert(object[]? values, Type targetType, object? parameter, CultureInfo culture)
	{
		// Checked before the type test so that bindings not yet resolved give ElseReturn instead
		// of throwing.
		if (values == null || values.Any(i => i == DependencyProperty.UnsetValue))
		{
			return ElseReturn;
		}

		if (values.Any(val => val is not bool))
		{
			throw new ArgumentException($"{nameof(MultiBooleanToVisibilityConveter)} received non-boolean value to convert", nameof(values));
		}

		// An empty array passes both All checks, so WhenAllTrueReturn wins if it is set, and
		// WhenAllFalseReturn otherwise.
		if (values.All(value => (bool)value!))
		{
			if (WhenAllTrueReturn.HasValue)
			{
				return WhenAllTrueReturn.Value;
			}
		}

		if (values.All(value => (bool)value! == false))
		{
			if (WhenAllFalseReturn.HasValue)
			{
				return WhenAllFalseReturn;
			}
		}

		return ElseReturn;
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
