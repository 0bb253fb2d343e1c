/*
 * Converts a TimeSpan to a DateTime on the default date, and back to its time of day.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CyroRex.PrismWpfApp.Core.Converters;
public sealed class TimeSpanToDateTimeConverter : IValueConverter
{
	public static readonly TimeSpanToDateTimeConverter Instance = new();


	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is not DateTime date)
		{
			return Binding.DoNothing;
		}

		return date.TimeOfDay;
	}

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is not TimeSpan timeSpan)
		{
			return Binding.DoNothing;
		}

		// A span of a day or more moves the date, so 26 hours reads back as 2 hours; a negative
		// span throws.
		return new DateTime().Add(timeSpan);
	}
}
