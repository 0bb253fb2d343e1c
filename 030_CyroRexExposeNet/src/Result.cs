/*
 * Result types that hold a value, an error, or neither (void). Result offers the factory methods,
 * Result<TResult, TError> stores the state and decides what reading Value does, and
 * Result<TResult> fixes the error type to Exception. Reading Value on an error rethrows an
 * Exception error and wraps any other error in ResultException. Implicit conversions turn a value
 * into a result, a result into its value, and a result into a bool that is true unless it holds an
 * error.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net;

public abstract record Result {
    /// <summary>
    /// One shared instance built by the parameterless constructor, so Success() returns a void
    /// result whose IsVoid is true and whose Value is null.
    /// </summary>
    private static readonly Result _success = new Result<object?, Exception>();

    public static Result Success() {
        return _success;
    }

    public static Result<TResult> Success<TResult>(TResult value) {
        return new Result<TResult>(value);
    }

    public static Result<TResult> Failure<TResult>(Exception error) {
        return new Result<TResult>(error);
    }

    /// <summary>
    /// The value type is fixed to object?, so callers that need a specific value type use the
    /// two-type-argument overload.
    /// </summary>
    public static Result<object?, TError> Failure<TError>(TError error) {
        return new Result<object?, TError>(error);
    }

    public static Result<TResult, TError> Failure<TResult, TError>(TError error) {
        return new Result<TResult, TError>(error);
    }

    /// <summary>
    /// errorFactory runs only when value is null, so no exception is built on success.
    /// </summary>
    public static Result<T> IsNotNull<T>(T? value, Func<Exception> errorFactory) {
        return value is not null ? Success(value) : Failure<T>(errorFactory());
    }
}

public record Result<TResult, TError> : Result {
    private readonly TResult? _value;

    protected internal Result() {
        HasValue = false;
        HasError = false;
    }

    protected internal Result(TResult value) {
        _value = value;
        HasValue = true;
    }

    protected internal Result(TError error) {
        Error = error;
        HasError = true;
    }

    [MemberNotNullWhen(false, nameof(Error))]
    public bool HasValue { get; }

    public TResult Value {
        get {
            // A void result also takes this branch and returns default(TResult) instead of
            // throwing.
            if (!HasError) {
                return _value!;
            }

            if (Error is Exception exception) {
                // Throwing the stored instance again resets its stack trace to this point.
                throw exception;
            }

            // Errors that are not exceptions, including a null error, travel in
            // ResultException.Error.
            throw new ResultException(Error);
        }
    }

    [MemberNotNullWhen(true, nameof(Error))]
    public bool HasError { get; }

    public TError Error { get; }

    public static implicit operator Result<TResult, TError>(TResult value) {
        return new Result<TResult, TError>(value);
    }

    public static implicit operator TResult(Result<TResult, TError> result) {
        return result.Value;
    }

    /// <summary>
    /// Lets a result be tested directly in an if statement; a void result counts as successful.
    /// </summary>
    public static implicit operator bool(Result<TResult, TError> result) {
        return result.IsSuccessful();
    }

    public bool IsVoid() {
        return !HasValue && !HasError;
    }

    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccessful() {
        return !HasError;
    }

    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccessful(out TResult? value) {
        if (!HasError) {
            value = Value;
            return true;
        }

        value = default;
        return false;
    }
}

public record Result<TResult> : Result<TResult, Exception> {
    public Result(TResult value) : base(value) {
    }

    public Result(Exception error) : base(error) {
    }

    public static Result<TResult> Failure(Exception error) {
        return new Result<TResult>(error);
    }
}

public class ResultException : Exception {
    public ResultException() : this((object?)null) { }

    /// <summary>
    /// Uses the fixed message from GetMessage and keeps the error object for whoever catches the
    /// exception.
    /// </summary>
    public ResultException(object? error) : this(GetMessage(), error) { }

    public ResultException(string? message) : this(message, (object?)null) { }

    public ResultException(string? message, object? error) : this(message, error, null) { }

    public ResultException(string? message, Exception? innerException) : this(message, null, innerException) { }

    public ResultException(string? message, object? error, Exception? innerException) : base(message, innerException) {
        Error = error;
    }

    public object? Error { get; }

    private static string GetMessage() {
        return "Value can not be provided. Result is in error state.";
    }
}
