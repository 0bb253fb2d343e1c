/*
 * Request body for a cash transfer: an amount and an optional note, which the factory turns into a
 * printed text.
 */
namespace WellaLio.API.Shopify {
    public class ShopifyCashTransferCreateContextDto {
        public decimal Amount {
            get; set;
        }

        public string? Note {
            get; set;
        }
    }
}
