/*
 * One-way WPF converter that turns a PluType into its Slovak display label. It is also usable from
 * code through the static Convert overload and the shared Instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Shared.Converters
{
    public sealed class PluTypeDescriptionConverter : IValueConverter
    {
        public static PluTypeDescriptionConverter Instance { get; } = new PluTypeDescriptionConverter();


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not PluType pluType)
            {
                // Any value that is not a PluType, null included, returns Binding.DoNothing, so
                // the binding keeps its current target value instead of showing an error.
                return Binding.DoNothing;
            }
            return Convert(pluType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Any PluType value without a case here throws NotImplementedException, so each new enum
        /// member needs its own label.
        /// </summary>
        public static string Convert(PluType pluType) =>
            pluType switch
            {
                PluType.StockItem => "Skladová karta",
                PluType.Recipe => "Receptúra",
                PluType.Service => "Služba",
                _ => throw new NotImplementedException("Unknown plu type.")
            };
    }
}
