using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

/// <summary>
/// Converter of a <see langword="double"/> to a <see cref="GridLength" />.
/// </summary>
public sealed class GridLengthToDoubleConverter : MarkupExtension, IValueConverter
{
	/// <summary>
	/// The UnitType of the <see cref="GridLength" />.
	/// Default is <see cref="GridUnitType.Pixel"/>.
	/// </summary>
	public GridUnitType UnitType { get; set; } = GridUnitType.Pixel;

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		// Only a GridLength target is allowed; binding to any other property type throws rather
		// than returning a value.
		if (targetType != typeof(GridLength))
		{
			throw new InvalidOperationException("Unexpected target type.");
		}

		if (value is double doubleValue)
		{
			return new GridLength(doubleValue, UnitType);
		}

		return Binding.DoNothing;
	}

	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		// A length in a different unit, such as Star when UnitType is Pixel, is not written back,
		// so the source keeps its value.
		if (value is GridLength gridLength && gridLength.GridUnitType == UnitType)
		{
			return gridLength.Value;
		}

		return Binding.DoNothing;
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		return this;
	}
}
