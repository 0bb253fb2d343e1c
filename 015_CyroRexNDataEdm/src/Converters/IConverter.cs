/*
 * Declares a converter contract that turns a string into a requested type, optionally using a
 * given culture.
 */
namespace CyroRex.NData.Edm.Converters {
	using System;
	using System.Globalization;

	public interface IConverter {

		object Convert( string value, Type type );
		
		object Convert( string value, Type type, CultureInfo cultureInfo );
	}
}
