/*
 * Registers behavior type T under its simple type name unless that key is already present, and
 * returns the factory so calls can be chained.
 */
namespace Prism.Regions
{
    public static class IRegionBehaviorFactoryExtensions
    {
        public static IRegionBehaviorFactory AddIfMissing<T>(this IRegionBehaviorFactory self)
          where T : IRegionBehavior
        {
            var behaviorType = typeof(T);
            var behaviorKey = behaviorType.Name;

            self.AddIfMissing(behaviorKey, behaviorType);

            return self;
        }
    }
}
