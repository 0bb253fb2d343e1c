using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Media;

namespace CyroRex.PrismWpfApp.Core.Converters;

/// <summary>
/// Converts an RGB string to a <see cref="Brush"/>.
/// </summary>
public class RgbToBrushConverter : IValueConverter
{
	/// <summary>
	/// Only "#RGB" or "#RRGGBB" passes; names such as "Red" and alpha forms such as "#AARRGGBB"
	/// give the transparent default.
	/// </summary>
	private const string RgbHexPattern = "^#([A-Fa-f0-9]{6}|[A-Fa-f0-9]{3})$";

	private static readonly BrushConverter brushConverter = new();

	// Instead of returning null if it fails, return a default SolidColorBrush that has no color.
	private static readonly SolidColorBrush defaultResult = new(Colors.Transparent);

	public static RgbToBrushConverter Instance { get; } = new();

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		var stringRgb = value?.ToString();

		Brush? result = defaultResult;

		if (!string.IsNullOrEmpty(stringRgb)
		 && Regex.IsMatch(stringRgb, RgbHexPattern))
		{
			try
			{
				// Conversion errors are swallowed so a bad value shows as transparent instead of
				// breaking the binding.
				result = (Brush)brushConverter.ConvertFromString(stringRgb)!;
			}
			catch (Exception)
			{
			}
		}

		return result;
	}

	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}
}
