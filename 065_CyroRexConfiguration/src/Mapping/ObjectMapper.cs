/*
 * Base for AutoMapper type mappers. Subclasses choose the type pairs they handle in IsMatch and do
 * the work in Map, while MapExpression inserts a call to that Map into AutoMapper's generated
 * mapping code. The generated call boxes source and destination to object, passes their static
 * types and the resolution context, and converts the result back to object.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using AutoMapper;
using AutoMapper.Execution;
using AutoMapper.Internal;
using AutoMapper.Internal.Mappers;

namespace CyroRex.Configuration.Mapping
{
    /// <summary>
    /// A base impelmentation of <see cref="IObjectMapper"/>.
    /// </summary>
    public abstract class ObjectMapper : IObjectMapper
    {
        /// <summary>
        /// Looked up by name once per type. The lookup relies on ObjectMapper declaring only a
        /// single method named Map.
        /// </summary>
        private static readonly MethodInfo MapMethod = typeof(ObjectMapper).GetMethod(nameof(Map));

        /// <inheritdoc/>
        public abstract bool IsMatch(TypePair context);

        /// <inheritdoc/>
        public abstract object Map(object source, object destination, Type sourceType, Type destinationType, ResolutionContext context);

        /// <inheritdoc/>
        public Expression MapExpression(
            IGlobalConfiguration configurationProvider,
            ProfileMap profileMap,
            MemberMap memberMap,
            Expression sourceExpression,
            Expression destExpression)
        {
            return ExpressionBuilder.ToType(
                Expression.Call(
                    Expression.Constant(this),
                    MapMethod,
                    ExpressionBuilder.ToType(sourceExpression, typeof(object)),
                    ExpressionBuilder.ToType(destExpression, typeof(object)),
                    Expression.Constant(sourceExpression.Type),
                    Expression.Constant(destExpression.Type),
                    ExpressionBuilder.ContextParameter),
                typeof(object));
        }
    }
}
