using System;
using WellaLio.Core.Data.Queries;

namespace WellaLio;

/// <summary>
/// No registered receipt matches the request.
/// </summary>
public class ReceiptNotFoundException : Exception
{
    public ReceiptNotFoundException(string message) : base(message)
    { }

    public ReceiptNotFoundException(SingleReceiptRegistrationFilter filter) : this($"Dopytu {filter} nevyhovuje žiaden doklad.")
    { }
}
