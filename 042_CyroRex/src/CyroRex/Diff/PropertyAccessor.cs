/*
 * Adapts a reflected property to the member-accessor base, exposing its type and read/write
 * ability and passing typed getter creation to the property's CreateGetter extension.
 */
using System;
using System.Reflection;

namespace CyroRex.Diff;

internal sealed class PropertyAccessor : MemberAccessor {
	
	public PropertyAccessor(PropertyInfo propertyInfo) : base(propertyInfo) {
		// Read and write ability come from CanRead and CanWrite, fixed at construction.
		IsReadable = propertyInfo.CanRead;
		IsWritable = propertyInfo.CanWrite;
		PropertyInfo = propertyInfo;
	}


	public override bool IsReadable { get; }


	public override bool IsWritable { get; }


	public PropertyInfo PropertyInfo { get; }


	public override Type ValueType => PropertyInfo.PropertyType;

	
	internal override Func<TSource, TValue> CreateGetter<TSource, TValue>()
		=> PropertyInfo.CreateGetter<TSource, TValue>();
	
}
