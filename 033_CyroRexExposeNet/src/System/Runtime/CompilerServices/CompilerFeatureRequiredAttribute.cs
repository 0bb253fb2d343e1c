/*
 * Declares the attribute the C# compiler puts on code that depends on a language feature, such as
 * ref structs or required members. Compilers that do not know the named feature then refuse to use
 * that code unless IsOptional is true.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
internal sealed class CompilerFeatureRequiredAttribute : Attribute
{
	public const string RefStructs = "RefStructs";

	public const string RequiredMembers = "RequiredMembers";

	public CompilerFeatureRequiredAttribute(string featureName)
	{
		this.FeatureName = featureName;
	}

	public string FeatureName { get; }

	public bool IsOptional { get; init; }
}
