using System;
using AutoMapper;

namespace CyroRex.Portos.API
{
    /// <summary>
    /// The mappings are written for AutoMapper 8, whose ConstructUsing took the destination factory as a plain function
    /// of the source; later versions take a function of the source and the resolution context.
    /// </summary>
    internal static class IMappingExpressionExtensions
    {
        public static IMappingExpression<TSource, TDestination> ConstructUsing<TSource, TDestination>(this IMappingExpression<TSource, TDestination> self, Func<TSource, TDestination> ctor)
            => self.ConstructUsing((source, context) => ctor(source));
    }
}
