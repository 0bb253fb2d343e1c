// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public enum OpenDrawerMode
{
	/// <summary>
	/// Zero is the default value, so unset modes behave as Inherit.
	/// </summary>
	Inherit = 0,
	OpenForCashPaymentsOnly = 1
}
