/*
 * Walks an expression tree and records each member access it meets in Path, throwing
 * ArgumentException for any member whose kind is not among the MemberTypes flags given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace CyroRex.Reflection.Internals;

internal class MemberVisitor : ExpressionVisitor
{
    private readonly MemberTypes types;

    public MemberVisitor(MemberTypes types)
    {
        this.types = types;
        Path = new List<MemberInfo>();
    }

    internal System.Collections.Generic.IList<MemberInfo> Path { get; }

    protected override Expression VisitMember(MemberExpression node)
    {
        if (types.HasFlag(node.Member.MemberType) is false)
        {
            throw new ArgumentException("Unsupported member type.", nameof(node));
        }

        // The member is added before base.VisitMember visits the inner expression, so for x =>
        // x.A.B Path holds B, then A.
        Path.Add(node.Member);

        return base.VisitMember(node);
    }
}
