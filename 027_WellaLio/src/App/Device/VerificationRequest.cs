using System;
using System.Collections.Generic;

namespace App.Device;

/// <summary>
/// What a licence verification asks about: the storage device, the features wanted and the client
/// that asks.
/// </summary>
internal sealed class VerificationRequest
{
    public VerificationRequest(DateTime time, RequestContext storage, IReadOnlyList<FeatureRequest> features, ClientInfo? environment)
    {
        Time = time;
        Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        Features = features ?? throw new ArgumentNullException(nameof(features));
        Environment = environment;
    }

    public DateTime Time { get; }

    public RequestContext Storage { get; }

    public IReadOnlyList<FeatureRequest> Features { get; }

    public ClientInfo? Environment { get; }
}
