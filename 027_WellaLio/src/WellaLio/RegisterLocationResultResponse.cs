using System;

namespace WellaLio;

/// <summary>
///   Represents a response to a location registration request.
/// </summary>
public sealed class RegisterLocationResultResponse : RegisterResultResponse
{
    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="processDate">
    ///   <see cref="RegisterResultResponse.ProcessDate" />.
    /// </param>
    public RegisterLocationResultResponse(DateTimeOffset processDate) : base(processDate)
    {
    }
}
