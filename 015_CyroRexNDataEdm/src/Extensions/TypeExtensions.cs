/*
 * Reflection helpers that decide whether a type is an array or a collection, either non-generic
 * ICollection or any closed ICollection<T>. The generic check scans the type's interfaces, then
 * the type itself, then recurses into base types until none remain.
 */
namespace CyroRex.NData.Edm.Extensions {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;

	internal static class TypeExtensions {
		public static bool IsArrayOrCollectionType( this Type type ) {
			if( type == null ) {
				throw new ArgumentNullException( nameof( type ) );
			}

			return type.IsArray || IsCollectionType( type ) || IsGenericCollectionType( type );
		}

		internal static bool IsCollectionType( this Type type ) {
			return typeof( ICollection ).GetTypeInfo().IsAssignableFrom( type );
		}

		internal static bool IsGenericCollectionType( this Type type ) {
			return IsAssignableToGenericType( type, typeof( ICollection<> ) );
		}

		private static bool IsAssignableToGenericType( Type givenType, Type genericType ) {
			if( givenType == null ) {
				throw new ArgumentNullException( nameof( givenType ) );
			}

			var typeInfo = givenType.GetTypeInfo();
			Type baseType;
			foreach( var interfaceType in typeInfo.GetInterfaces() ) {
				var interfaceTypeInfo = interfaceType.GetTypeInfo();
				if( interfaceTypeInfo.IsGenericType && interfaceTypeInfo.GetGenericTypeDefinition() == genericType ) {
					return true;
				}
			}

			// Covers a type that is itself the generic definition, such as ICollection<int>, which
			// does not list itself among its own interfaces.
			if( typeInfo.IsGenericType && typeInfo.GetGenericTypeDefinition() == genericType ) {
				return true;
			}

			baseType = typeInfo.BaseType;
			if( baseType == null ) {
				return false;
			}

			return IsAssignableToGenericType( baseType, genericType );
		}
	}
}
