/*
 * Hands out one shared instance per validator type, created on first use.
 */
namespace WellaLio.Core.Validation.Helpers
{
	public static class ValidatorCache
	{
		private static readonly InstanceCache cache = new InstanceCache();

		public static T GetOrCreate<T>() where T : IValidator
		{
			return (T)cache.GetOrCreateInstance(typeof(T));
		}
	}
}
