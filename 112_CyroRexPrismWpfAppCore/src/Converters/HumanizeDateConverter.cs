/*
 * Formats a DateTime with a composite format chosen by how many calendar days it lies from today
 * in local time. It falls back to FallbackFormat when the matching format is unset, and returns
 * NullValue for anything that is not a DateTime.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace CyroRex.PrismWpfApp.Core.Converters;

public class HumanizeDateConverter : MarkupExtension, IValueConverter
{
	public string NullValue { get; set; } = "";

	public string FallbackFormat { get; set; } = "";

	public string? FormatFuture { get; set; }

	public string? FormatTomorrow { get; set; }

	public string? FormatToday { get; set; }

	public string? FormatYesterday { get; set; }

	public string? FormatFewDaysAgo { get; set; }

	public string? FormatPast { get; set; }

	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is DateTime datetime)
		{
			var localDateTime = datetime.ToLocalTime();
			// Only dates are compared, so 23:59 yesterday counts as -1 even one minute later; -2
			// to -4 use FormatFewDaysAgo, -5 or less FormatPast, and 2 or more FormatFuture.
			var days = (localDateTime.Date - DateTime.Today).Days;
			var format = days switch
			{
				1 => FormatTomorrow,
				0 => FormatToday,
				-1 => FormatYesterday,
				-2 or -3 or -4 => FormatFewDaysAgo,
				_ => days > 0 ? FormatFuture : FormatPast
			};

			format ??= FallbackFormat;

			// The local time is argument {0}, so a format such as "{0:t}" shows its time.
			return string.Format(culture, format, localDateTime);
		}

		return NullValue;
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
