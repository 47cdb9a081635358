/*
 * Wraps a request's value together with a failure reason and an optional exception. An empty
 * reason means success, and the type converts implicitly to bool. Success and Fail are the
 * factories, and Fail copies the reason into a MayFail value.
 */
using System;
using System.Text.Json.Serialization;
using QuadaNia.Portal.Requests.Interfaces;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests;

public class RequestResult<T> : IExceptionStore
{
    [JsonIgnore]
    private readonly Exception StoredException;

    public string FailureReason { get; private set; } = string.Empty;

    private RequestResult(T value)
    {
        Value = value;
    }

    public RequestResult()
    {
        Value = default;
    }
    private RequestResult(T value, string failureReason, Exception ex)
    {
        // For a MayFail subclass with no value, a parameterless instance is created so the reason
        // can be copied into it. IsSubclassOf is false when T is MayFail itself, so in that case
        // Value stays null.
        if (value is null)
        {
            if (typeof(T).IsSubclassOf(typeof(MayFail)))
            {
                value = (T)Activator.CreateInstance(typeof(T))!;
            }
        }

        if(value is MayFail mayFail)
        {
            mayFail.FailureReason = failureReason;
        }

        Value = value;
        FailureReason = failureReason;
        StoredException = ex;
    }

    public Exception? ConsumeError()
    {
        return StoredException;
    }

    public T? Value { get; private set; }
    public bool IsSuccess
    {
        get
        {
            // Fail("", ex) therefore still counts as success.
            return string.IsNullOrEmpty(FailureReason);
        }
    }

    public static RequestResult<T> Success(T? value)
    {
        return new RequestResult<T>(value!);
    }

    public static RequestResult<T> Fail(string reason, Exception? ex)
    {
        return new RequestResult<T>(default!, reason, ex!);
    }


    /// <summary>
    /// Returns a boxed failed result with reason "Unknown error" and no exception.
    /// </summary>
    public object GetDefaultFailureObject()
    {
        return Fail("Unknown error", null!);
    }

    public static implicit operator bool(RequestResult<T> result)
    {
        return result.IsSuccess;
    }
}
