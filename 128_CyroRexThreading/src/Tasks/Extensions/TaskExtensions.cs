/*
 * Attaches callbacks to a task that run once it reaches a chosen end state: ran to completion,
 * faulted, cancelled, or any of these. Each callback shape comes as four overloads. The three
 * shorter ones fill in CancellationToken.None and/or the scheduler returned by
 * TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault, then pass on to the
 * four-argument form, which is the only one that calls ContinueWith. The end state that fires is
 * set purely by the TaskContinuationOptions value given to ContinueWith. Action overloads return
 * the source task, so chained calls hang independent continuations off one source; Func overloads
 * return the continuation, so chained calls run in sequence.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Threading.Tasks.Helpers;

namespace CyroRex.Threading.Tasks.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Called with only a callback, this gets CancellationToken.None here and then the helper's
        /// scheduler one step further down, so every short overload ends in the four-argument form.
        /// </summary>
        public static Task OnSuccess(this Task task, Action action)
            => task.OnSuccess(action, CancellationToken.None);

        /// <summary>
        /// The helper runs when OnSuccess is called, not when the source finishes, so the scheduler
        /// is fixed at registration time.
        /// </summary>
        public static Task OnSuccess(this Task task, Action action, CancellationToken cancellationToken)
            => task.OnSuccess(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        /// <summary>
        /// An explicit scheduler such as TaskScheduler.Default bypasses the helper; passing null
        /// makes ContinueWith throw ArgumentNullException at registration.
        /// </summary>
        public static Task OnSuccess(this Task task, Action action, TaskScheduler taskScheduler)
            => task.OnSuccess(action, CancellationToken.None, taskScheduler);

        public static Task OnSuccess(this Task task, Action action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // The lambda wraps action, so a null action is not rejected here but fails with
            // NullReferenceException inside the continuation. If the source faults or is
            // cancelled, OnlyOnRanToCompletion cancels the continuation and action never runs; a
            // token cancelled before the continuation starts has the same effect.
            task.ContinueWith(t => action(), cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);
            // The continuation from ContinueWith is discarded. Awaiting the returned task waits
            // only for the source, not for action, and anything action throws stays on the
            // discarded continuation rather than on this task.
            return task;
        }

        /// <summary>
        /// A one-parameter lambda such as t =&gt; ... binds to these Action&lt;Task&gt; overloads,
        /// while a zero-parameter lambda binds to the Action overloads above.
        /// </summary>
        public static Task OnSuccess(this Task task, Action<Task> action)
            => task.OnSuccess(action, CancellationToken.None);

        public static Task OnSuccess(this Task task, Action<Task> action, CancellationToken cancellationToken)
            => task.OnSuccess(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnSuccess(this Task task, Action<Task> action, TaskScheduler taskScheduler)
            => task.OnSuccess(action, CancellationToken.None, taskScheduler);

        public static Task OnSuccess(this Task task, Action<Task> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // The delegate goes straight to ContinueWith, so a null action throws
            // ArgumentNullException here at registration, and action receives the finished source
            // task itself.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);
            return task;
        }

        /// <summary>
        /// Func&lt;Exception, bool&gt; is a per-exception handler, where returning true marks that
        /// exception as handled.
        /// </summary>
        public static Task OnError(this Task task, Func<Exception, bool> func)
            => task.OnError(func, CancellationToken.None);

        public static Task OnError(this Task task, Func<Exception, bool> func, CancellationToken cancellationToken)
            => task.OnError(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnError(this Task task, Func<Exception, bool> func, TaskScheduler taskScheduler)
            => task.OnError(func, CancellationToken.None, taskScheduler);

        public static Task OnError(this Task task, Func<Exception, bool> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // OnlyOnFaulted guarantees Exception is non-null, which the null-forgiving operator
            // relies on. Handle calls func once per inner exception without flattening; those for
            // which it returns false are rethrown together in a new AggregateException on the
            // discarded continuation. Example: with two inner exceptions, where func returns true
            // for the first and false for the second, only the second is rethrown. A cancelled
            // source never reaches this.
            task.ContinueWith(t => t.Exception!.Handle(func), cancellationToken, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
            return task;
        }

        public static Task OnError(this Task task, Action<Task> action)
            => task.OnError(action, CancellationToken.None);

        public static Task OnError(this Task task, Action<Task> action, CancellationToken cancellationToken)
            => task.OnError(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnError(this Task task, Action<Task> action, TaskScheduler taskScheduler)
            => task.OnError(action, CancellationToken.None, taskScheduler);

        public static Task OnError(this Task task, Action<Task> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // NotOnRanToCompletion runs action for cancelled as well as faulted sources, unlike
            // the OnlyOnFaulted form above. For a cancelled source t.Exception is null, so action
            // must check t.Status or t.IsFaulted before using it.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.NotOnRanToCompletion, taskScheduler);
            return task;
        }

        public static Task OnCancelled(this Task task, Action action)
            => task.OnCancelled(action, CancellationToken.None);

        public static Task OnCancelled(this Task task, Action action, CancellationToken cancellationToken)
            => task.OnCancelled(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnCancelled(this Task task, Action action, TaskScheduler taskScheduler)
            => task.OnCancelled(action, CancellationToken.None, taskScheduler);

        public static Task OnCancelled(this Task task, Action action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // OnlyOnCanceled skips both successful and faulted sources, so action fires only when
            // the source ends in the Canceled state.
            task.ContinueWith(t => action(), cancellationToken, TaskContinuationOptions.OnlyOnCanceled, taskScheduler);
            return task;
        }

        public static Task OnCancelled(this Task task, Action<Task> action)
            => task.OnCancelled(action, CancellationToken.None);

        public static Task OnCancelled(this Task task, Action<Task> action, CancellationToken cancellationToken)
            => task.OnCancelled(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnCancelled(this Task task, Action<Task> action, TaskScheduler taskScheduler)
            => task.OnCancelled(action, CancellationToken.None, taskScheduler);

        public static Task OnCancelled(this Task task, Action<Task> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Handing the source to action lets it read t.Status, which is Canceled whenever
            // action runs.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.OnlyOnCanceled, taskScheduler);
            return task;
        }

        /// <summary>
        /// Unlike OnError and OnCancelled, this also fires on success, so action runs once for
        /// every source that finishes, as long as the token allows it.
        /// </summary>
        public static Task OnCompleted(this Task task, Action action)
            => task.OnCompleted(action, CancellationToken.None);

        public static Task OnCompleted(this Task task, Action action, CancellationToken cancellationToken)
            => task.OnCompleted(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnCompleted(this Task task, Action action, TaskScheduler taskScheduler)
            => task.OnCompleted(action, CancellationToken.None, taskScheduler);

        public static Task OnCompleted(this Task task, Action action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // TaskContinuationOptions.None runs action for every end state unless the token has
            // cancelled the continuation first; since action takes no arguments, it cannot tell
            // which state occurred.
            task.ContinueWith(t => action(), cancellationToken, TaskContinuationOptions.None, taskScheduler);
            return task;
        }

        public static Task OnCompleted(this Task task, Action<Task> action)
            => task.OnCompleted(action, CancellationToken.None);

        public static Task OnCompleted(this Task task, Action<Task> action, CancellationToken cancellationToken)
            => task.OnCompleted(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task OnCompleted(this Task task, Action<Task> action, TaskScheduler taskScheduler)
            => task.OnCompleted(action, CancellationToken.None, taskScheduler);

        public static Task OnCompleted(this Task task, Action<Task> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Same firing rule as the parameterless form, but action gets the source and can
            // branch on t.Status or read t.Exception.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.None, taskScheduler);
            return task;
        }
        /// <summary>
        /// No Task&lt;TResult&gt; overload of OnSuccess takes a parameterless Action. A
        /// zero-argument lambda on a Task&lt;TResult&gt; therefore binds to the Task version above
        /// and returns a plain Task, losing TResult for later calls.
        /// </summary>
        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<TResult> action)
            => task.OnSuccess(action, CancellationToken.None);

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<TResult> action, CancellationToken cancellationToken)
            => task.OnSuccess(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<TResult> action, TaskScheduler taskScheduler)
            => task.OnSuccess(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<TResult> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Reads Result from the captured source, which is the same object as t. Under
            // OnlyOnRanToCompletion the value is already there, so reading it neither blocks nor
            // throws.
            task.ContinueWith(t => action(task.Result), cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);
            return task;
        }

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<Task<TResult>> action)
            => task.OnSuccess(action, CancellationToken.None);

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken)
            => task.OnSuccess(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<Task<TResult>> action, TaskScheduler taskScheduler)
            => task.OnSuccess(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnSuccess<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Action gets the whole Task<TResult>; the source is returned unchanged, so the next
            // call still sees TResult.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);
            return task;
        }

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Func<Exception, bool> func)
            => task.OnError(func, CancellationToken.None);

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Func<Exception, bool> func, CancellationToken cancellationToken)
            => task.OnError(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Func<Exception, bool> func, TaskScheduler taskScheduler)
            => task.OnError(func, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Func<Exception, bool> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Same Handle logic as the non-generic form; only the return type differs, which keeps
            // the source typed as Task<TResult> for further chaining.
            task.ContinueWith(t => t.Exception!.Handle(func), cancellationToken, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
            return task;
        }

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Action<Task<TResult>> action)
            => task.OnError(action, CancellationToken.None);

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken)
            => task.OnError(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Action<Task<TResult>> action, TaskScheduler taskScheduler)
            => task.OnError(action, CancellationToken.None, taskScheduler);

        /// <summary>
        /// Runs for cancelled as well as faulted sources. Reading Result inside action throws
        /// AggregateException in both cases.
        /// </summary>
        public static Task<TResult> OnError<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // As with the other Action forms, the continuation is dropped and the source returned,
            // so awaiting the result still yields the source's own exception or cancellation.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.NotOnRanToCompletion, taskScheduler);
            return task;
        }

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action action)
            => task.OnCancelled(action, CancellationToken.None);

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action action, CancellationToken cancellationToken)
            => task.OnCancelled(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action action, TaskScheduler taskScheduler)
            => task.OnCancelled(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Parameterless action for Task<TResult>; it fires only for a Canceled source, and the
            // returned value is the source itself.
            task.ContinueWith(t => action(), cancellationToken, TaskContinuationOptions.OnlyOnCanceled, taskScheduler);
            return task;
        }

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action<Task<TResult>> action)
            => task.OnCancelled(action, CancellationToken.None);

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken)
            => task.OnCancelled(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action<Task<TResult>> action, TaskScheduler taskScheduler)
            => task.OnCancelled(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnCancelled<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Reading t.Result inside action throws AggregateException, since the source is always
            // cancelled when action runs.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.OnlyOnCanceled, taskScheduler);
            return task;
        }

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action action)
            => task.OnCompleted(action, CancellationToken.None);

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action action, CancellationToken cancellationToken)
            => task.OnCompleted(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action action, TaskScheduler taskScheduler)
            => task.OnCompleted(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Runs after any end state. Because the source is returned, this can sit anywhere in a
            // chain of Action-based calls without changing what the caller awaits.
            task.ContinueWith(t => action(), cancellationToken, TaskContinuationOptions.None, taskScheduler);
            return task;
        }

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action<Task<TResult>> action)
            => task.OnCompleted(action, CancellationToken.None);

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken)
            => task.OnCompleted(action, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action<Task<TResult>> action, TaskScheduler taskScheduler)
            => task.OnCompleted(action, CancellationToken.None, taskScheduler);

        public static Task<TResult> OnCompleted<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            // Action must check t.Status before reading t.Result, which throws AggregateException
            // for faulted or cancelled sources.
            task.ContinueWith(action, cancellationToken, TaskContinuationOptions.None, taskScheduler);
            return task;
        }

        /// <summary>
        /// From here on the callbacks are Funcs, and each overload returns the continuation task
        /// carrying func's value instead of the source.
        /// </summary>
        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<TResult, TNewResult> func)
            => task.OnSuccess(func, CancellationToken.None);

        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<TResult, TNewResult> func, CancellationToken cancellationToken)
            => task.OnSuccess(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<TResult, TNewResult> func, TaskScheduler taskScheduler)
            => task.OnSuccess(func, CancellationToken.None, taskScheduler);


        /// <summary>
        /// Example: a source that finishes with 4 and func x =&gt; x * 2 give a task that finishes
        /// with 8. If the source faults or is cancelled, the returned task ends Canceled, not
        /// Faulted, so the source's exception does not reach whoever awaits it. If func throws, the
        /// returned task faults with that exception.
        /// </summary>
        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<TResult, TNewResult> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
            => task.ContinueWith(t => func(t.Result), cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);

        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func)
            => task.OnSuccess(func, CancellationToken.None);

        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken)
            => task.OnSuccess(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, TaskScheduler taskScheduler)
            => task.OnSuccess(func, CancellationToken.None, taskScheduler);

        /// <summary>
        /// Func receives the finished source instead of its Result; otherwise this is identical to
        /// the form above.
        /// </summary>
        public static Task<TNewResult> OnSuccess<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
            => task.ContinueWith(func, cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);

        public static Task<TNewResult> OnError<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func)
            => task.OnError(func, CancellationToken.None);

        public static Task<TNewResult> OnError<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken)
            => task.OnError(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TNewResult> OnError<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, TaskScheduler taskScheduler)
            => task.OnError(func, CancellationToken.None, taskScheduler);

        /// <summary>
        /// The returned task gets func's value when the source faulted or was cancelled, but ends
        /// Canceled when the source succeeded, so it cannot stand in for the source's own result on
        /// the success path.
        /// </summary>
        public static Task<TNewResult> OnError<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
            => task.ContinueWith(func, cancellationToken, TaskContinuationOptions.NotOnRanToCompletion, taskScheduler);

        public static Task<TNewResult> OnCancelled<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func)
            => task.OnCancelled(func, CancellationToken.None);

        public static Task<TNewResult> OnCancelled<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken)
            => task.OnCancelled(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TNewResult> OnCancelled<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, TaskScheduler taskScheduler)
            => task.OnCancelled(func, CancellationToken.None, taskScheduler);

        /// <summary>
        /// The returned task holds func's value only for a cancelled source; a successful or
        /// faulted source leaves it Canceled.
        /// </summary>
        public static Task<TNewResult> OnCancelled<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
            => task.ContinueWith(func, cancellationToken, TaskContinuationOptions.OnlyOnCanceled, taskScheduler);

        public static Task<TNewResult> OnCompleted<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func)
            => task.OnCompleted(func, CancellationToken.None);

        public static Task<TNewResult> OnCompleted<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken)
            => task.OnCompleted(func, cancellationToken, TaskSchedulerHelper.FromCurrentSynchronizationContextOrDefault());

        public static Task<TNewResult> OnCompleted<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, TaskScheduler taskScheduler)
            => task.OnCompleted(func, CancellationToken.None, taskScheduler);

        /// <summary>
        /// Func runs once the source ends in any state, unless the token cancels the continuation
        /// first, so the returned task finishes with func's value. Func must read t.Status before
        /// t.Result.
        /// </summary>
        public static Task<TNewResult> OnCompleted<TResult, TNewResult>(this Task<TResult> task, Func<Task<TResult>, TNewResult> func, CancellationToken cancellationToken, TaskScheduler taskScheduler)
            => task.ContinueWith(func, cancellationToken, TaskContinuationOptions.None, taskScheduler);
    }
}
