using System;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
///   Represents result of the registration of the information about sales.
/// </summary>
public abstract class RegisterResult
{
    private readonly RegisterResultRequest request;
    /// <summary>
    /// Null while registration is pending; otherwise true means a response is present and false
    /// means an error is present, as the main constructor enforces.
    /// </summary>
    private readonly bool? isSuccessful;
    private readonly RegisterResultResponse? response;
    private readonly GarleLiaError? error;

    /// <summary>
    ///   Creates a result that has not yet finished yet.
    /// </summary>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="request" /> is <c>null</c>.
    /// </exception>
    protected RegisterResult(RegisterResultRequest request) : this(request, null, null, null)
    {
    }

    /// <summary>
    ///   Creates a successfully completed result.
    /// </summary>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="request" /> is <c>null</c>.<br />
    ///   -or-<br />
    ///   <paramref name="response" /> is <c>null</c>.
    /// </exception>
    protected RegisterResult(RegisterResultRequest request, RegisterResultResponse response) : this(request, response, null, true)
    {
    }

    /// <summary>
    ///   Creates a unsuccessfully completed result.
    /// </summary>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="request" /> is <c>null</c>.<br />
    ///   -or-<br />
    ///   <paramref name="error" /> is <c>null</c>.
    /// </exception>
    protected RegisterResult(RegisterResultRequest request, GarleLiaError error) : this(request, null, error, false)
    {
    }

    /// <summary>
    ///   Creates a completed result.
    /// </summary>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="request" /> is <c>null</c>.<br />
    ///   -or-<br />
    ///   <paramref name="isSuccessful" /> is true and <paramref name="response" /> is <c>null</c>.<br />
    ///   -or-<br />
    ///   <paramref name="isSuccessful" /> is false and <paramref name="error" /> is <c>null</c>.
    /// </exception>
    protected RegisterResult(RegisterResultRequest request, RegisterResultResponse? response, GarleLiaError? error, bool? isSuccessful)
    {
        // The request is checked first, so a missing request is reported even when the matching
        // payload is also missing.
        this.request = request ?? throw new ArgumentNullException(nameof(request));

        // Only the payload that matches the stated outcome is required. A pending result (null)
        // accepts any combination, including neither.
        if (isSuccessful == true && response == null)
        {
            throw new ArgumentNullException(nameof(response));
        }

        if (isSuccessful == false && error == null)
        {
            throw new ArgumentNullException(nameof(error));
        }

        // These are stored as given. The success constructor passes only a response, the failure
        // one only an error, and the pending one neither.
        this.response = response;
        this.error = error;
        this.isSuccessful = isSuccessful;
    }

    /// <summary>
    ///   Gets a request to register.
    /// </summary>
    public RegisterResultRequest Request => request;

    /// <summary>
    ///   Gets a value indicating whether registration is successful.
    /// </summary>
    /// 
    /// <value>
    ///   <para>
    ///     <c>null</c> if registration is not finished yet.
    ///   </para>
    ///   <para>
    ///     <c>true</c> if registration is successful.
    ///   </para>
    ///   <para>
    ///     <c>false</c> if registration is not successful.
    ///   </para>
    /// </value>
    public bool? IsSuccessful => isSuccessful;

    /// <summary>
    ///   Gets a response received from the server to which the request was sent or <c>null</c> if registration was not successful or is not completed yet.
    /// </summary>
    public RegisterResultResponse? Response => response;

    /// <summary>
    ///   Gets an error that occurred on attempt of sending the request or <c>null</c> if registration was successful or is not completed yet.
    /// </summary>
    public GarleLiaError? Error => error;
}
