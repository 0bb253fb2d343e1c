using CyroRex.mPOS.ApiClient.Models;

namespace CyroRex.mPOS.ApiClient.Exceptions
{
    /// <summary>
    /// The server answered with an error; <see cref="Response"/> is the error it sent.
    /// </summary>
    public class ApiResponseException : ApiException
    {
        public ApiResponseException(ApiError response) : base(response?.Message ?? "An error has occured during request execution.")
        {
            Response = response;
        }

        public ApiError Response { get; }

        public static ApiResponseException Create(ApiError apiError) => new ApiResponseException(apiError);
    }
}
