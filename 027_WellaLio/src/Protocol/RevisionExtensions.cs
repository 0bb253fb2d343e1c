namespace Protocol
{

using System;

/// <summary>
///   Extensions for the <see cref="Channel" /> enum.
/// </summary>
internal static class RevisionExtensions
{
    /// <summary>
    ///   Returns the <see cref="BlockProfile" /> for the given channel.
    /// </summary>
    /// <param name="channel">The <see cref="Channel" />.</param>
    /// <returns>The <see cref="BlockProfile" />.</returns>
    public static BlockProfile ToChannelMode(this Channel channel)
    {
        // Only these three channels have a profile; any other value throws, so new Channel members
        // must be added here before this method is used for them.
        return channel switch
        {
            Channel.B => BlockProfile.A,
            Channel.a or Channel.b => BlockProfile.a,
            _ => throw new InvalidOperationException($"The {nameof(Channel)}.{channel} cannot be mapped to a {nameof(BlockProfile)}, because it is not a tax-exempt reason.")
        };
    }
}
}
