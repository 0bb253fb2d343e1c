/*
 * Pairs a receipt registration request with its print context.
 */
namespace WellaLio.API.Shopify;

public record RegisterReceiptContext(RegisterReceiptRequest RegisterReceiptRequest, RegisterReceiptPrintContext PrintContext);
