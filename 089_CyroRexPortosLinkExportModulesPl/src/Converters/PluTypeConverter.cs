namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters
{
    using System;
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    ///     Actualize valores de los <see cref="PluType" />s al formate preparado
    ///     para actualizar los datos en formato *.xls.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Gestionado por usuario en los métodos de metodos
    ///     <see cref="Convert(char)"/> y <see cref="Convert(PluType)"/> si se le pasa
    ///     <see cref="PluType"/> desconocida. 
    /// </exception>
    internal class PluTypeConverter
    {
        /// <summary>
        /// Each member's value is the letter stored in the exported file; the letters must stay
        /// distinct, since duplicates would make one member an alias of another.
        /// </summary>
        private enum RawPluTypes
        {
            Recipe = 'R',
            StockItem = 'K',
            Credit = 'C',
            Discount = 'D',
            Service = 'S'
        }

        /// <summary>
        /// Values outside the declared members, such as a cast integer, reach the discard arm and
        /// throw.
        /// </summary>
        public static char Convert(PluType pluType) =>
            (char)(pluType switch
            {
                PluType.Credit => RawPluTypes.Credit,
                PluType.Discount => RawPluTypes.Discount,
                PluType.Service => RawPluTypes.Service,
                PluType.Recipe => RawPluTypes.Recipe,
                PluType.StockItem => RawPluTypes.StockItem,
                _ => throw new ArgumentOutOfRangeException(
                    nameof(pluType),
                    $"Cannot convert unknown plu type '{pluType}' to raw format.")
            });

        public static PluType Convert(char value)
        {
            // The char's code is checked as an int, so only R, K, C, D and S in upper case are
            // accepted; any other letter throws here.
            RawPluTypes rawPluType = Enum.IsDefined(typeof(RawPluTypes), (int)value) ?
                (RawPluTypes)value :
                throw new ArgumentOutOfRangeException(
                    nameof(value),
                    $"PLU type has unknown value that cannot be converted: '{value}'.");

            // Every member is listed explicitly; the discard arm falls back to Recipe and is not
            // reached by a letter that passed the check.
            return rawPluType switch
            {
                RawPluTypes.Credit => PluType.Credit,
                RawPluTypes.Discount => PluType.Discount,
                RawPluTypes.Service => PluType.Service,
                RawPluTypes.StockItem => PluType.StockItem,
                RawPluTypes.Recipe => PluType.Recipe,
                _ => PluType.Recipe
            };
        }
    }
}
