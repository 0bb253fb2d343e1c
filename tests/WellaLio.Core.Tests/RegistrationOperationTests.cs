/*
 * Checks a registration operation built by type name from a deposit request and a submit handler.
 * Register hands the request to the handler and leaves the operation Processing, while Cancel
 * before Register marks it Canceled and never calls the handler.
 */
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class RegistrationOperationTests
{
    [Fact]
    public async Task RegisterSubmitsTheRequestAndCancelCancelsIt()
    {
        // RunContinuationsAsynchronously keeps the awaiting test from resuming inside the
        // handler's call.
        var submitted = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        SubmitAsyncHandler handler = (request, cancellationToken) =>
        {
            submitted.TrySetResult(true);
            // This task never completes, so the operation is still Processing when State is read.
            return new TaskCompletionSource<RegistrationResult>().Task;
        };

        using var registered = (IDisposable)Internals.New("Registration.RegistrationOperation", Receipts.Request(Receipts.Deposit()), handler);
        Internals.Call(registered, "Register");
        await submitted.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(RegisterRequestState.Processing, registered.GetType().GetProperty("State")!.GetValue(registered));

        var calls = 0;
        SubmitAsyncHandler counting = (request, cancellationToken) => { calls++; return new TaskCompletionSource<RegistrationResult>().Task; };
        using var canceled = (IDisposable)Internals.New("Registration.RegistrationOperation", Receipts.Request(Receipts.Deposit()), counting);
        Internals.Call(canceled, "Cancel");
        Assert.Equal(RegisterRequestState.Canceled, canceled.GetType().GetProperty("State")!.GetValue(canceled));
        Assert.Equal(0, calls);
    }
}
