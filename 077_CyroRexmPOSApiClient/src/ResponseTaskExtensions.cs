/*
 * Awaits a response task and reduces it either to its data or to a success check, so API calls can
 * end in one awaited chain.
 */
namespace CyroRex.mPOS.ApiClient
{
    using System.Threading.Tasks;

    using CyroRex.mPOS.ApiClient.Models;

    internal static class ResponseTaskExtensions
    {
        #region Methods

        public static async Task<T> EnsureResponseDataAsync<T>(this Task<Response<T>> self)
        {
            Response<T> response = await self;
            // The untyped data result is cast back to T.
            return (T)await response.EnsureSuccessDataAsync(typeof(T));
        }

        public static async Task EnsureSuccessResponseAsync(this Task<Response> self)
        {
            Response response = await self;
            response.EnsureSuccessResponse();
        }

        #endregion
    }
}
