namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters
{
    using System;
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    ///     Actualize valores de los <see cref="CompanyType" />s al formate preparado
    ///     para actualizar los datos en formato *.xls.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Gestionado por usuario en los métodos de metodos
    ///     <see cref="Convert(char)"/> y <see cref="Convert(CompanyType)"/> si se le pasa
    ///     <see cref="CompanyType"/> desconocida. 
    /// </exception>
    internal class CompanyTypeConverter
    {
        /// <summary>
        /// Each member's value is the letter written to the exported file, so changing one breaks
        /// reading of files written earlier.
        /// </summary>
        private enum RawCompanyTypes
        {
            Unknown = 'N',
            Supplier = 'D',
            Purchaser = 'O'
        }

        /// <summary>
        /// The discard arm throws for values outside the declared members, such as a cast integer
        /// that has no name.
        /// </summary>
        public static char Convert(CompanyType companyType) =>
            (char)(companyType switch
            {
                CompanyType.Purchaser => RawCompanyTypes.Purchaser,
                CompanyType.Supplier => RawCompanyTypes.Supplier,
                CompanyType.Unknown => RawCompanyTypes.Unknown,
                _ => throw new ArgumentOutOfRangeException(
                    nameof(companyType),
                    $"Cannot convert unknown company type '{companyType}' to raw format.")
            });

        public static CompanyType Convert(char value)
        {
            // Enum.IsDefined takes the char's code as an int, so only the letters N, D and O pass,
            // case-sensitively; 'n' or ' ' throws.
            RawCompanyTypes rawCompanyType = Enum.IsDefined(
                typeof(RawCompanyTypes),
                (int)value) ?
                (RawCompanyTypes)value :
                throw new ArgumentOutOfRangeException(
                    nameof(value),
                    $"Company type has unknown value that cannot be converted: '{value}'.");

            // Unknown ('N') falls to the discard arm, so every letter that passed the check maps
            // back to a company type.
            return rawCompanyType switch
            {
                RawCompanyTypes.Supplier => CompanyType.Supplier,
                RawCompanyTypes.Purchaser => CompanyType.Purchaser,
                _ => CompanyType.Unknown
            };
        }
    }
}
