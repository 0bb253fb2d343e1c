/*
 * Empty response body that the cash transfer endpoint returns with both 200 and 202.
 */
namespace WellaLio.API.Shopify {
    public class ShopifyCashTransferResult {

        public ShopifyCashTransferResult() {
        }
    }
}
