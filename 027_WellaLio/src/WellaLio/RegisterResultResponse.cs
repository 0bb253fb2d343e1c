using System;

namespace WellaLio;

/// <summary>
///   Represents a response to a request that was sent to register.
/// </summary>
public abstract class RegisterResultResponse
{
    /// <summary>
    /// This is the only value common to every response. A location response carries nothing besides
    /// it.
    /// </summary>
    private readonly DateTimeOffset processDate;

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="processDate">
    ///   <see cref="ProcessDate" />.
    /// </param>
    protected RegisterResultResponse(DateTimeOffset processDate)
    {
        this.processDate = processDate;
    }

    /// <summary>
    ///   Gets a date of processing.
    /// </summary>
    public DateTimeOffset ProcessDate => processDate;
}
