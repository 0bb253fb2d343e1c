using CyroRex.WebSockets;
using Xunit;

namespace CyroRex.Devices.Tests;

public class WebSocketsTests
{
    [Fact]
    public void InvokeAsync_waits_for_every_subscriber_of_a_multicast_handler()
    {
        // The first subscriber's task stays pending until SetResult, so the combined task must not
        // finish earlier.
        var first = new TaskCompletionSource();
        AsyncEventHandler<int> handler = (s, a, ct) => first.Task;
        handler += (s, a, ct) => Task.CompletedTask;

        var task = handler.InvokeAsync(this, 1);

        Assert.False(task.IsCompleted);
        first.SetResult();
        // This check runs straight after SetResult, so it relies on continuations running inline,
        // which the default TaskCompletionSource options allow.
        Assert.True(task.IsCompletedSuccessfully);
    }

    [Fact]
    public void A_ping_text_message_is_a_ping()
    {
        Assert.True(new WebSocketMessage("ping").IsPing);
    }

    [Fact]
    public void An_infinite_policy_is_not_equal_to_the_none_policy()
    {
        // The cast makes the call go through the object Equals override.
        Assert.False(RetryPolicy.Infinite(TimeSpan.FromSeconds(5)).Equals((object)RetryPolicy.None()));
    }

    [Fact]
    public void A_policy_serialized_with_an_interval_format_reads_back()
    {
        // With this format, 1.5 seconds is written as "1.500". The backslash makes the dot
        // literal.
        var serializer = new RetryPolicySerializer(new RetryPolicySerializerOptions { IntervalFormat = @"s\.fff" });
        var policy = RetryPolicy.Infinite(TimeSpan.FromSeconds(1.5));

        Assert.True(serializer.TrySerialize(policy, out var text));
        Assert.Equal(policy, serializer.Deserialize(text!));
    }
}
