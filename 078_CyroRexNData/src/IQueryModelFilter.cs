using System;
using System.Collections.Generic;

namespace CyroRex.NData
{
    /// <summary>
    /// A filter of values: a value passes when every operation of the filter passes.
    /// </summary>
    public interface IQueryModelFilter
        : IEnumerable<IQueryModelFilterOperation>
        , IEquatable<IQueryModelFilter>
    {
        Type ValueType { get; }

        void AddOperation(IQueryModelFilterOperation operation);

        bool RemoveOperation(IQueryModelFilterOperation operation);

        void RemoveAllOperations();

        bool Passes(object value);
    }

    public interface IQueryModelFilter<TValue>
        : IQueryModelFilter
        , IEquatable<IQueryModelFilter<TValue>>
    {
        void AddOperation(IQueryModelFilterOperation<TValue> operation);

        bool RemoveOperation(IQueryModelFilterOperation<TValue> operation);

        bool Passes(TValue value);
    }

    /// <summary>
    /// A filter of the value of a model member, named by its member path (e.g. "Customer.Name").
    /// </summary>
    public interface IQueryModelMemberFilter
        : IQueryModelFilter
        , IEquatable<IQueryModelMemberFilter>
    {
        Type ModelType { get; }

        string MemberName { get; }

        bool IsMemberPath { get; }
    }

    public interface IQueryModelMemberFilter<TValue>
        : IQueryModelMemberFilter
        , IQueryModelFilter<TValue>
        , IEquatable<IQueryModelMemberFilter<TValue>>
    {
    }

    public interface IQueryModelMemberFilter<TModel, TValue>
        : IQueryModelMemberFilter<TValue>
    {
        bool Passes(TModel model);
    }

    /// <summary>
    /// One test of a value, named by its operation (e.g. "eq"), with its arguments.
    /// </summary>
    public interface IQueryModelFilterOperation : IEquatable<IQueryModelFilterOperation>
    {
        string OperationName { get; }

        Type ValueType { get; }

        IReadOnlyList<object> Args { get; }

        bool Passes(object value);
    }

    public interface IQueryModelFilterOperation<TValue>
        : IQueryModelFilterOperation
        , IEquatable<IQueryModelFilterOperation<TValue>>
    {
        bool Passes(TValue value);
    }

    /// <summary>
    /// Gives a value converted to the asked type.
    /// </summary>
    public interface IValueProvider
    {
        object GetValue(Type type);
    }

    /// <summary>
    /// An operation as it was read (e.g. from a query string): its name and its raw arguments.
    /// </summary>
    public interface IQueryModelFilterOperationDescription
    {
        string OperationName { get; }

        IQueryModelFilterOperationArgumentsDescription Args { get; }
    }

    public interface IQueryModelFilterOperationArgumentsDescription
        : IReadOnlyList<IQueryModelFilterOperationArgumentDescription>
    {
    }

    /// <summary>
    /// A raw argument, convertible to the type the operation takes, or read as an array of values.
    /// </summary>
    public interface IQueryModelFilterOperationArgumentDescription
    {
        string RawValue { get; }

        object ConvertTo(Type type);

        IEnumerable<IValueProvider> AsArray();
    }
}
